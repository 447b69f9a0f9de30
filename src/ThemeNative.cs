/*
 * Interop for the uxtheme function SetWindowTheme, which applies a visual theme to a window and
 * returns an HRESULT that is zero on success.
 */
#pragma warning disable
internal static class ThemeNative
{
    /// <summary>
    /// CharSet.Unicode passes both strings as UTF-16 wide strings.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
    public static extern int SetWindowTheme(global::System.IntPtr windowHandle, string appName, string idList);
}
#pragma warning restore
