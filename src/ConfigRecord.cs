/*
 * Holds a flat set of optional string, integer and boolean settings and moves them between three
 * forms: copies, layered merges and JSON. Copy and ReadJson each build a new instance, while Merge
 * fills only the fields still null on the receiving instance. WriteJson and ReadJson use the same
 * StringResolver key for each field, so a written record reads back with the same values. Every
 * field is nullable, and null means "not set" throughout.
 */
using System.Text.Json;

internal sealed class ConfigRecord : RecordBase, IValueSupplier<ConfigRecord>, IMergeable<ConfigRecord>, IValueReceiver
{
    /// <summary>
    /// Each property stays null until assigned; Merge relies on that null to decide which values
    /// can still be filled from another record.
    /// </summary>
    public string? Is { get; set; }

    public int? On { get; set; }

    public string? Or { get; set; }

    public string? Add { get; set; }

    public int? And { get; set; }

    public string? For { get; set; }

    public bool? Get { get; set; }

    public string? Int { get; set; }

    public string? Let { get; set; }

    public int? New { get; set; }

    public string? Not { get; set; }

    public bool? Out { get; set; }

    public bool? Ref { get; set; }

    public bool? Set { get; set; }

    public bool? Try { get; set; }

    /// <summary>
    /// Gives a new, independent instance: every field is either an immutable string or a nullable
    /// value type, so copying each member is enough.
    /// </summary>
    internal ConfigRecord Copy()
    {
        return ((IValueSupplier<ConfigRecord>)this).Get();
    }

    /// <summary>
    /// Implemented explicitly, so callers outside the interface reach it through Copy; a public
    /// member of the same name could not be declared anyway, because the class already has a
    /// property called Get.
    /// </summary>
    ConfigRecord IValueSupplier<ConfigRecord>.Get()
    {
        return new ConfigRecord
        {
            Is = Is,
            On = On,
            Or = Or,
            Add = Add,
            And = And,
            For = For,
            Get = Get,
            Int = Int,
            Let = Let,
            New = New,
            Not = Not,
            Out = Out,
            Ref = Ref,
            Set = Set,
            Try = Try
        };
    }

    internal void MergeFrom(ConfigRecord other)
    {
        ((IMergeable<ConfigRecord>)this).Merge(other);
    }

    /// <summary>
    /// Untyped entry point: any value that is not a ConfigRecord, null included, is ignored and
    /// leaves this record unchanged.
    /// </summary>
    void IValueReceiver.Merge(object value)
    {
        if (value is ConfigRecord other)
        {
            ((IMergeable<ConfigRecord>)this).Merge(other);
        }
    }

    /// <summary>
    /// The first value set wins. For example, if this.On is 3 and other.On is 5, On stays 3; if
    /// this.On is null, it becomes 5. Merge sources in order of highest priority first. A null
    /// other throws NullReferenceException.
    /// </summary>
    void IMergeable<ConfigRecord>.Merge(ConfigRecord other)
    {
        Is ??= other.Is;
        On ??= other.On;
        Or ??= other.Or;
        Add ??= other.Add;
        And ??= other.And;
        For ??= other.For;
        Get ??= other.Get;
        Int ??= other.Int;
        Let ??= other.Let;
        New ??= other.New;
        Not ??= other.Not;
        Out ??= other.Out;
        Ref ??= other.Ref;
        Set ??= other.Set;
        Try ??= other.Try;
    }

    /// <summary>
    /// Writes one JSON object with a fixed leading pair followed by all fifteen fields, in the same
    /// order as the properties.
    /// </summary>
    public void WriteJson(Utf8JsonWriter writer, ILogWriter? logger)
    {
        writer.WriteStartObject();
        // This constant pair is written on every call, but ReadJson never reads it back.
        writer.WriteString(StringResolver.GetString(-1079703060), StringResolver.GetString(-1079657586));
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079702869), Is);
        JsonHelpers.WriteNullableInt(writer, StringResolver.GetString(-1079675025), On);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079642724), Or);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079642708), Add);
        JsonHelpers.WriteNullableInt(writer, StringResolver.GetString(-1079643466), And);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079642694), For);
        JsonHelpers.WriteNullableBool(writer, StringResolver.GetString(-1079642805), Get);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079669029), Int);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079642772), Let);
        JsonHelpers.WriteNullableInt(writer, StringResolver.GetString(-1079642759), New);
        JsonHelpers.WriteNullableString(writer, StringResolver.GetString(-1079642878), Not);
        JsonHelpers.WriteNullableBool(writer, StringResolver.GetString(-1079642842), Out);
        JsonHelpers.WriteNullableBool(writer, StringResolver.GetString(-1079642942), Ref);
        JsonHelpers.WriteNullableBool(writer, StringResolver.GetString(-1079642905), Set);
        JsonHelpers.WriteNullableBool(writer, StringResolver.GetString(-1079643000), Try);
        writer.WriteEndObject();
    }

    /// <summary>
    /// Reads each property separately, so a property missing from the object leaves only its own
    /// field null.
    /// </summary>
    public static ConfigRecord ReadJson(JsonElement element)
    {
        // JSON null gives a null string here. A value of the wrong JSON kind makes GetString,
        // GetInt32 or GetBoolean throw, which aborts the whole read.
        string? isValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079702869))?.GetString();
        int? onValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079675025))?.GetInt32();
        string? orValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642724))?.GetString();
        string? addValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642708))?.GetString();
        int? andValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079643466))?.GetInt32();
        string? forValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642694))?.GetString();
        bool? getValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642805))?.GetBoolean();
        string? intValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079669029))?.GetString();
        string? letValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642772))?.GetString();
        int? newValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642759))?.GetInt32();
        string? notValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642878))?.GetString();
        bool? outValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642842))?.GetBoolean();
        bool? refValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642942))?.GetBoolean();
        bool? setValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079642905))?.GetBoolean();
        bool? tryValue = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079643000))?.GetBoolean();

        // All locals are read before construction, so any failure above means no partly filled
        // record is returned.
        return new ConfigRecord
        {
            Is = isValue,
            On = onValue,
            Or = orValue,
            Add = addValue,
            And = andValue,
            For = forValue,
            Get = getValue,
            Int = intValue,
            Let = letValue,
            New = newValue,
            Not = notValue,
            Out = outValue,
            Ref = refValue,
            Set = setValue,
            Try = tryValue
        };
    }
}
