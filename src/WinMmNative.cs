/*
 * P/Invoke bindings to Windows MCI functions in winmm.dll, so they run only on Windows.
 */
using System.Runtime.InteropServices;
using System.Text;

internal static class WinMmNative
{
	/// <summary>
	/// Returns zero on success; nonzero codes can be turned into text with MciGetErrorString.
	/// </summary>
	[DllImport("winmm.dll", EntryPoint = "mciSendString")]
	public static extern int MciSendString(string command, StringBuilder returnBuffer, int returnLength, int callback);

	[DllImport("winmm.dll", EntryPoint = "mciGetErrorString")]
	public static extern uint MciGetErrorString(int errorCode, StringBuilder buffer, uint length);

	[DllImport("winmm.dll", EntryPoint = "mciExecute")]
	public static extern int MciExecute(string command);
}
