/*
 * Accepts a MethodCallBuilder for processing.
 */
#pragma warning disable
internal interface IRequestSink
{
    void Accept(MethodCallBuilder builder);
}
#pragma warning restore
