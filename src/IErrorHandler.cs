/*
 * Receives an exception together with the ErrorTarget it concerns.
 */
#pragma warning disable
internal interface IErrorHandler
{
    void OnError(global::System.Exception exception, ErrorTarget target);
}
#pragma warning restore
