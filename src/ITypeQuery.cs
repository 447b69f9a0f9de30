/*
 * Returns SweepSettings and reports the Type of its result.
 */
#pragma warning disable
public interface ITypeQuery
{
    SweepSettings Query();

    global::System.Type ResultType();
}
#pragma warning restore
