/// <summary>
/// Readable step that starts accumulation, tracking either a value or a name.
/// </summary>
internal interface ITracking<T, TValue> : IReadable<T>
{
    IAccumulating<T, TValue> Track(TValue value);
    IAccumulating<T, TValue> Track(string name);
}
