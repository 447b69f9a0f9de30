/*
 * Records named numeric values by storing each as an option wrapped in a JsonValue with the given
 * flags. The value is stored only when the target also implements IOptionsStore. The overloads
 * differ only in numeric type, so the caller's value keeps its type when the matching JsonValue
 * constructor is chosen.
 */
using System;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class TelemetryExtensions
{
    public static void Record(this IRecordTarget target, string name, int value, RecordFlags flags)
    {
        // A target without IOptionsStore, or a null target, fails this type test, and the value is
        // dropped without error.
        if (target is IOptionsStore store)
        {
            store.SetOption(name, new JsonValue(value, flags));
        }
    }

    public static void Record(this IRecordTarget target, string name, long value, RecordFlags flags)
    {
        if (target is IOptionsStore store)
        {
            store.SetOption(name, new JsonValue(value, flags));
        }
    }

    /// <summary>
    /// ulong is not a CLS-compliant type, so this overload is marked as such.
    /// </summary>
    [CLSCompliant(false)]
    public static void Record(this IRecordTarget target, string name, ulong value, RecordFlags flags)
    {
        if (target is IOptionsStore store)
        {
            store.SetOption(name, new JsonValue(value, flags));
        }
    }

    public static void Record(this IRecordTarget target, string name, double value, RecordFlags flags)
    {
        if (target is IOptionsStore store)
        {
            store.SetOption(name, new JsonValue(value, flags));
        }
    }
}
