/*
 * Win32 console interop: GetStdHandle returns a standard device handle, GetConsoleMode reads its
 * mode bits and SetConsoleMode writes them back. Reading the mode before changing bits keeps the
 * flags the caller does not touch.
 */
#pragma warning disable
internal static class ConsoleNative
{
    /// <summary>
    /// SetLastError lets callers read the Win32 error code through Marshal.GetLastWin32Error after
    /// a failed call.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetStdHandle", SetLastError = true)]
    public static extern global::System.IntPtr GetStdHandle(int handleId);

    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetConsoleMode", SetLastError = true)]
    public static extern bool GetConsoleMode(global::System.IntPtr handle, out uint mode);

    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetConsoleMode", SetLastError = true)]
    public static extern bool SetConsoleMode(global::System.IntPtr handle, uint mode);
}
#pragma warning restore
