using System.Runtime.InteropServices;

/// <summary>
/// Native Windows API.
/// </summary>
internal static class NativeMethods2
{
    /// <summary>
    /// Sends a message to a window. Blocks.
    /// </summary>
    /// <param name="hWnd">HWND</param>
    /// <param name="msg">MSG</param>
    /// <param name="wParam">WPARAM</param>
    /// <param name="lParam">LPARAM</param>
    /// <returns>Function result.</returns>
    [DllImport("user32.dll")]
    public static extern nint SendMessage(nint hWnd, int msg, nint wParam, nint lParam);

    /// <summary>
    /// Posts a message to a window. Does not block.
    /// </summary>
    /// <param name="hWnd">HWND</param>
    /// <param name="msg">MSG</param>
    /// <param name="wParam">WPARAM</param>
    /// <param name="lParam">LPARAM</param>
    /// <returns>Function result.</returns>
    [DllImport("user32")]
    public static extern bool PostMessage(nint hWnd, int msg, nint wParam, nint lParam);

    /// <summary>
    /// Registers a special message.
    /// </summary>
    /// <param name="msg">Message text.</param>
    /// <returns>Message Id.</returns>
    [DllImport("user32")]
    public static extern int RegisterWindowMessage(string msg);

    /// <summary>
    /// Registered message for messaging between host windows.
    /// </summary>
    public static readonly int RegisteredMessageId = System.Environment.OSVersion.Platform == System.PlatformID.Win32NT ? RegisterWindowMessage("MibezoDC-HOST-MESSAGE") : -1;
}
