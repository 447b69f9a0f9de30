/*
 * Single-method contract for objects that support Reset.
 */
#pragma warning disable
internal interface IResettable
{
    void Reset();
}
#pragma warning restore
