using System;
using System.Drawing;
using System.IO;
using SlamminGUI.Properties;

/// <summary>
/// The program's settings (Settings.Default) and the date of the running build.
/// </summary>
internal static class UiSettingsStore
{
	public static Settings aead => Settings.Default;

	public static Color? ForegroundColor => Settings.Default.ForegroundColor;

	/// <summary>
	/// When the program file was last written, which is the date of the running version.
	/// </summary>
	public static DateTime LastModified => File.GetLastWriteTime(typeof(UiSettingsStore).Assembly.Location);
}
