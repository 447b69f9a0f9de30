using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class BftExtensions
{
    public static bool IsReady(this ILevelThreshold threshold)
    {
        return threshold.GetStatus().IsReady();
    }

    public static void SetLabels(this ILevelThreshold threshold, IEnumerable<string> labels)
    {
        // Reuses the sequence when it already is a read-only list, otherwise enumerates it once
        // into an array.
        IReadOnlyList<string> lines = labels as IReadOnlyList<string> ?? labels.ToArray();
        threshold.ApplyLabels(lines);
    }

    /// <summary>
    /// An array overload binds ahead of the IEnumerable one and passes the array straight through.
    /// </summary>
    public static void SetLabels(this ILevelThreshold threshold, string[] labels)
    {
        threshold.ApplyLabels(labels);
    }
}
