/*
 * Win32 interop for SetThreadExecutionState, which sets the calling thread's execution-state flags
 * and returns the previous flags, or zero on failure.
 */
#pragma warning disable
internal static class PowerNative
{
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState", CharSet = global::System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    public static extern ExecutionStateFlags SetThreadExecutionState(ExecutionStateFlags flags);
}
#pragma warning restore
