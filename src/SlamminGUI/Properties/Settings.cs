using System.Configuration;
using System.Drawing;

namespace SlamminGUI.Properties
{
	/// <summary>
	/// The program's settings: where the backend is (application-scoped, so a save keeps its default)
	/// and, kept by .NET in the user's settings file, the proxy it is reached through (Help ▸ Proxy
	/// settings), the licence last activated, and the colour of the account image.
	/// </summary>
	internal sealed partial class Settings
	{
		[ApplicationScopedSetting, DefaultSettingValue("localhost")]
		public string BackendHost { get => (string)this[nameof(BackendHost)]; set => this[nameof(BackendHost)] = value; }

		[ApplicationScopedSetting, DefaultSettingValue("47010")]
		public int BackendPort { get => (int)this[nameof(BackendPort)]; set => this[nameof(BackendPort)] = value; }

		[UserScopedSetting, DefaultSettingValue("None")]
		public ProxyConfig Proxy { get => (ProxyConfig)this[nameof(Proxy)]; set => this[nameof(Proxy)] = value; }

		[UserScopedSetting, DefaultSettingValue("")]
		public string Host { get => (string)this[nameof(Host)]; set => this[nameof(Host)] = value; }

		[UserScopedSetting, DefaultSettingValue("1080")]
		public decimal Port { get => (decimal)this[nameof(Port)]; set => this[nameof(Port)] = value; }

		[UserScopedSetting, DefaultSettingValue("")]
		public string Username { get => (string)this[nameof(Username)]; set => this[nameof(Username)] = value; }

		[UserScopedSetting, DefaultSettingValue("")]
		public string Password { get => (string)this[nameof(Password)]; set => this[nameof(Password)] = value; }

		[UserScopedSetting, DefaultSettingValue("")]
		public string LicenseAccount { get => (string)this[nameof(LicenseAccount)]; set => this[nameof(LicenseAccount)] = value; }

		[UserScopedSetting, DefaultSettingValue("")]
		public string LicenseKey { get => (string)this[nameof(LicenseKey)]; set => this[nameof(LicenseKey)] = value; }

		[UserScopedSetting]
		public Color? ForegroundColor { get => (Color?)this[nameof(ForegroundColor)]; set => this[nameof(ForegroundColor)] = value; }
	}
}
