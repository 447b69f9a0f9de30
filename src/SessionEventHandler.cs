/*
 * Handler signature for session events, taking a sender and SessionEventArgs.
 */
#pragma warning disable
internal delegate void SessionEventHandler(object sender, SessionEventArgs e);
#pragma warning restore
