/*
 * Adapts a raw window handle to the Windows Forms IWin32Window interface and returns it unchanged.
 */
using System;
using System.Windows.Forms;

internal sealed class WindowHandleWrapper : IWin32Window
{
    private readonly IntPtr handle;

    public WindowHandleWrapper(IntPtr handle)
    {
        this.handle = handle;
    }

    public IntPtr Handle => handle;
}
