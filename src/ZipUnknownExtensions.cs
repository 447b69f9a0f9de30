/// <summary>
/// Immutable pairing of a name with a record set, both set at construction.
/// </summary>
internal readonly struct NamedValue
{
    public readonly string name;
    public readonly IRecordSet recordSet;

    public NamedValue(string name, IRecordSet recordSet)
    {
        this.name = name;
        this.recordSet = recordSet;
    }
}
