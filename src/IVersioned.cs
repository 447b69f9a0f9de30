/*
 * Reports an integer version number.
 */
#pragma warning disable
internal interface IVersioned
{
    int Version();
}
#pragma warning restore
