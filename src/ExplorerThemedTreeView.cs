using System;
using System.Windows.Forms;

/// <summary>
/// TreeView that enables native double buffering and applies the Explorer visual theme
/// when running on Windows Vista or higher.
/// </summary>
internal sealed class ExplorerThemedTreeView : TreeView
{
    private const int TvmSetExtendedStyle = 0x112C;

    protected override void OnHandleCreated(EventArgs e)
    {
        if (!DesignMode && Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            // Sets the double-buffer extended style before the base handler runs; wParam is the
            // mask and lParam the value, so only that bit changes.
            NativeMethods2.SendMessage(Handle, TvmSetExtendedStyle, (IntPtr)4, (IntPtr)4);
        }
        
        base.OnHandleCreated(e);

        if (!DesignMode)
        {
            // The Explorer theme is applied only on NT major version 6 or later; older systems
            // keep the default look.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
            {
                ThemeNative.SetWindowTheme(Handle, "Explorer", null);
            }
        }
    }
}
