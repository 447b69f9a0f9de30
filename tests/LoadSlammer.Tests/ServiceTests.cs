using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SlamminGUI.Properties;
using Stubs.Backend;
using Xunit;

/// <summary>
/// The program's link to its backend, against the backend stand-in on this machine: the licence
/// check and activation, the proxy, the update check, the device and firmware calls, and sign-in
/// with no sign-in service.
/// </summary>
[Collection("program")]
public class ServiceTests : IDisposable
{
	private readonly string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
	private readonly BackendServer backend;

	public ServiceTests()
	{
		backend = new BackendServer(store, 0);
		UiSettingsStore.aead.BackendHost = "localhost";
		UiSettingsStore.aead.BackendPort = backend.Port;
		TestProgram.Run(() => DeviceSession.SetSettings(null));
	}

	public void Dispose()
	{
		TestProgram.Run(() => DeviceSession.SetSettings(null));
		backend.Dispose();
		UiSettingsStore.aead.Reset();
		Directory.Delete(store, true);
	}

	[Fact]
	public void LicenceCheckOpensActivationAndTheBackendRefusesIt()
	{
		TestProgram.Run(() => Assert.Equal(ReadingEventArgs.InvalidCredentials, ActivationAtStart()));
	}

	[Fact]
	public void WithNoBackendTheLicenceIsNotConfirmedNorActivated()
	{
		backend.Dispose();
		TestProgram.Run(() => Assert.Equal(ReadingEventArgs.NotConnected, ActivationAtStart()));
		Assert.False(DeviceSession.IsConnected());
	}

	/// <summary>
	/// Help ▸ Proxy settings stores a SOCKS5 proxy with credentials; as at the next start, the link
	/// is then made through it (MainForm.ApplyProxySettings, then Ping).
	/// </summary>
	[Fact]
	public void ProxySettingsAreStoredAndTheLinkGoesThroughTheProxy()
	{
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		string exchange = null;
		new Thread(() => exchange = Socks5(proxy)) { IsBackground = true }.Start();
		TestProgram.Run(() =>
		{
			using (ProxySettingsForm form = new ProxySettingsForm())
			{
				form.Show();
				Find<ComboBox>(form, "proxyComboBox").SelectedItem = ProxyConfig.HostWithCredentials;
				Find<TextBox>(form, "hostTextBox").Text = "localhost";
				Find<NumericUpDown>(form, "portNumericUpDown").Value = ((IPEndPoint)proxy.LocalEndpoint).Port;
				Find<TextBox>(form, "usernameTextBox").Text = "user";
				Find<TextBox>(form, "passwordTextBox").Text = "secret";
				Find<Button>(form, "okButton").PerformClick();
				Assert.True(form.SettingsChanged);
			}
			Settings stored = new Settings();
			Assert.Equal(ProxyConfig.HostWithCredentials, stored.Proxy);
			DeviceSession.SetSettings(new HostCredentialProxy(stored.Host, (int)stored.Port, stored.Username, stored.Password));
			DeviceSession.Ping();
			Assert.True(DeviceSession.IsConnected());
			Assert.Equal(ReadingEventArgs.InvalidCredentials, Activation(() => DeviceSession.Activate("account", "key")));
		});
		Assert.Equal("user:secret localhost:" + backend.Port, exchange);
		proxy.Stop();
	}

	/// <summary>
	/// Help ▸ Proxy settings ▸ OK at a first start (no settings file) saves the settings; read again
	/// as at the next start, they still lead to the backend.
	/// </summary>
	[Fact]
	public void TheBackendAddressSurvivesASettingsSave()
	{
		foreach (string file in Directory.GetFiles(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "user.config", SearchOption.AllDirectories))
		{
			File.Delete(file);
		}
		UiSettingsStore.aead.Reload();
		TestProgram.Run(() =>
		{
			using (ProxySettingsForm form = new ProxySettingsForm())
			{
				form.Show();
				Find<Button>(form, "okButton").PerformClick();
			}
		});
		UiSettingsStore.aead.Reload();
		Assert.Equal(("localhost", 47010), (UiSettingsStore.aead.BackendHost, UiSettingsStore.aead.BackendPort));
	}

	[Fact]
	public async Task SignInFailsWithNoServiceAndTheAccountStaysSignedOut()
	{
		Assert.False(await SignInService.InitializeAsync());
		TestProgram.Run(() => Assert.True(DeviceSession.Connect()));
		Assert.False(await SignInService.TrySignInAsync(IntPtr.Zero, true));
		Assert.False(SignInService.HasCachedResult());
		TestProgram.Run(() =>
		{
			using (TestWindow window = new TestWindow())
			{
				window.Show();
				Assert.True(window.Visible);
			}
		});
	}

	[Fact]
	public void UpdateDialogShowsTheBackendsRelease()
	{
		Directory.CreateDirectory(Path.Combine(store, "updates"));
		File.WriteAllBytes(Path.Combine(store, "updates", "1.2.0.0.pkg"), new byte[3072]);
		File.WriteAllText(Path.Combine(store, "updates", "1.2.0.0.rtf"), @"{\rtf1\ansi Faster sweeps.\par}");
		TestProgram.Run(() =>
		{
			using (UpdateProgressForm form = new UpdateProgressForm())
			{
				form.Show();
				TestProgram.Until(() => TestProgram.Controls(form).OfType<Label>().Any(label => label.Text == "1.2.0.0"));
				Assert.Contains("Faster sweeps.", TestProgram.Controls(form).OfType<RichTextBox>().Single().Text);
				form.Close();
			}
		});
	}

	/// <summary>
	/// The backend takes the device's registration and firmware request, and gives the checksum an
	/// image is flashed with; the flash ends on OperationCompleted.
	/// </summary>
	[Fact]
	public void DeviceCallsReachTheBackendAndAFlashCompletes()
	{
		DeviceRegistry.StartScanning(IntPtr.Zero);
		TestProgram.Until(() => DeviceRegistry.GetDevices().Values.Any(c => c.GetDevice() is SlammerDevice2));
		DeviceConnection connection = DeviceRegistry.GetDevices().Values.First(c => c.GetDevice() is SlammerDevice2);
		string image = Path.Combine(store, "image.bin");
		File.WriteAllBytes(image, Enumerable.Range(0, 700).Select(i => (byte)i).ToArray());
		TestProgram.Run(() =>
		{
			List<(LogLevel5, string)> log = DiagnosticsHost.Log2.Entries;
			int logged = log.Count;
			DeviceSession.SendDeviceConnected(connection);
			DeviceSession.SendRequestFirmware(connection);
			TestProgram.Until(() =>
			{
				lock (log)
				{
					return log.Skip(logged).Count(entry => entry.Item2.Contains(" registered: True") || entry.Item2.StartsWith("Newest firmware")) == 2;
				}
			});
			bool? flashed = null;
			EventHandler<bool> completed = (sender, success) => flashed = success;
			DeviceSession.AddOperationCompleted(completed);
			DeviceSession.FlashFirmware(connection, image);
			TestProgram.Until(() => flashed != null);
			DeviceSession.RemoveOperationCompleted(completed);
			Assert.True(flashed);
		});
	}

	/// <summary>
	/// The start's licence check, as in MainForm's constructor, then OK on the activation dialog it
	/// opens: the answer is shown in a message box and the dialog stays open.
	/// </summary>
	private static ReadingEventArgs ActivationAtStart()
	{
		DeviceSession.ValidateLicense();
		LoginForm login = null;
		TestProgram.Until(() => (login = OpenForms().OfType<LoginForm>().FirstOrDefault(form => !form.InvokeRequired)) != null);
		int messages = 0;
		ReadingEventArgs result = Activation(() => login.AcceptButton.PerformClick(), () => messages++);
		Assert.True(messages > 0 && login.Visible);
		login.Close();
		return result;
	}

	/// <summary>
	/// The answer DataReceived gives to activate. Activation dialogs open in this test process
	/// (MainForm's constructor opens one) show it in a message box, closed here as it opens.
	/// </summary>
	private static ReadingEventArgs Activation(Action activate, Action shown = null)
	{
		ReadingEventArgs? result = null;
		EventHandler<ReadingEventArgs> received = (sender, e) => result = e;
		DeviceSession.AddDataReceived(received);
		bool done = false;
		new Thread(() =>
		{
			for (; !done; Thread.Sleep(20))
			{
				foreach (Form box in OpenForms().Where(form => form.GetType().Name == "MessageBoxForm"))
				{
					try
					{
						box.BeginInvoke(new Action(box.AcceptButton.PerformClick));
						shown?.Invoke();
					}
					catch (InvalidOperationException)
					{
						// Closed meanwhile.
					}
				}
			}
		}) { IsBackground = true }.Start();
		activate();
		TestProgram.Until(() => result != null);
		done = true;
		DeviceSession.RemoveDataReceived(received);
		return result.Value;
	}

	/// <summary>
	/// The open forms of every thread, read again if another thread changes them meanwhile.
	/// </summary>
	private static List<Form> OpenForms()
	{
		try
		{
			return Application.OpenForms.Cast<Form>().ToList();
		}
		catch (InvalidOperationException)
		{
			return new List<Form>();
		}
	}

	/// <summary>
	/// A SOCKS5 proxy for one connection: takes the credentials and the CONNECT, then relays to the
	/// destination. Returns "user:password host:port".
	/// </summary>
	private static string Socks5(TcpListener listener)
	{
		NetworkStream client = listener.AcceptTcpClient().GetStream();
		byte[] buffer = new byte[512];
		client.Read(buffer, 0, 4);
		client.Write(new byte[] { 5, 2 }, 0, 2);
		client.Read(buffer, 0, buffer.Length);
		string credentials = Encoding.ASCII.GetString(buffer, 2, buffer[1]) + ":" + Encoding.ASCII.GetString(buffer, 3 + buffer[1], buffer[2 + buffer[1]]);
		client.Write(new byte[] { 1, 0 }, 0, 2);
		int count = client.Read(buffer, 0, buffer.Length);
		string host = Encoding.ASCII.GetString(buffer, 5, buffer[4]);
		int port = buffer[count - 2] << 8 | buffer[count - 1];
		client.Write(new byte[] { 5, 0, 0, 1, 0, 0, 0, 0, 0, 0 }, 0, 10);
		NetworkStream server = new TcpClient(host, port).GetStream();
		client.CopyToAsync(server);
		server.CopyToAsync(client);
		return credentials + " " + host + ":" + port;
	}

	private static T Find<T>(Control parent, string name) where T : Control
	{
		return (T)parent.Controls.Find(name, true).Single();
	}
}
