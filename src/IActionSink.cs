/*
 * Single-method sink that receives a MemberAttributeBuilder to act on.
 */
#pragma warning disable
internal interface IActionSink
{
    void Handle(MemberAttributeBuilder builder);
}
#pragma warning restore
