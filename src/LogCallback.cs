/*
 * Logging callback that receives the sender, a message and extra data.
 */
#pragma warning disable
internal delegate void LogCallback(object sender, string message, object data);
#pragma warning restore
