/*
 * Self-typed contract: an instance merges with another of the same kind T.
 */
#pragma warning disable
internal interface IMergeable<in T> : IValueReceiver where T : IMergeable<T>
{
    void Merge(T other);
}
#pragma warning restore
