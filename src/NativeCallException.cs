using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// A failed Windows call (WinUSB, SetupAPI, CreateFile), with its error code.
/// </summary>
internal sealed class NativeCallException : Win32Exception
{
	public NativeCallException(string message) : base(message)
	{
	}

	private NativeCallException(string message, int errorCode) : base(errorCode, message + " (" + errorCode + ")")
	{
	}

	public static NativeCallException FromLastError(string message) => FromErrorCode(message, Marshal.GetLastWin32Error());

	public static NativeCallException FromErrorCode(string message, int errorCode) => new NativeCallException(message, errorCode);
}
