/*
 * Selects whether the crash happens on the calling managed thread or on a background thread.
 */
#pragma warning disable
/// <summary>
/// The Obsolete attribute makes any use of the enum produce a compiler warning.
/// </summary>
[global::System.Obsolete("WARNING: This method deliberately causes a crash, and should not be used in a real application.")]
internal enum ThreadCrashMode
{
    Managed = 0,
    ManagedBackgroundThread = 1
}
#pragma warning restore
