using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using LibSlammer;
using UnitsNet;
using Xunit;

/// <summary>
/// The device layer on the simulated instruments (an LSP-8A and an LSP-AD), through the program's
/// window, session and device classes.
/// </summary>
[Collection("program")]
public class DeviceTests
{
	private const string Lsp8A = "sim:lsp-8a0001", LspAd = "sim:lsp-ad0002";

	/// <summary>
	/// The connection at the path once its device runs its firmware; the program's window and
	/// session come first, and the bus is looked at.
	/// </summary>
	private static DeviceConnection Connection(string path)
	{
		if (MainForm.Current == null)
		{
			new MainForm();
			MainForm.Current.session.Initialize();
		}
		DeviceRegistry.hax(IntPtr.Zero);
		Until(() => DeviceRegistry.GetDevices().TryGetValue(path, out DeviceConnection found) && found.GetState() == ConnectionState.Firmware);
		return DeviceRegistry.GetDevices()[path];
	}

	private static void Until(Func<bool> done, int seconds = 30)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(50))
			Assert.True(DateTime.Now < end, "timed out");
	}

	[Fact]
	public void EachInstrumentIsListedWithItsIdentityVersionAndState()
	{
		DeviceConnection lsp = Connection(Lsp8A), ad = Connection(LspAd);
		Assert.Equal(("LSP-8A0001", 64, LSDeviceType.LSP_8, "LSP 3.1", "0001"), (lsp.modelCode, lsp.GetPointerWidth(), lsp.GetDeviceType(), lsp.GetDeviceVersion(), lsp.GetSerialNumber()));
		Assert.Equal("LSP-8A Jan-15-2025 12-00-00", lsp.GetDevicePath());
		Assert.Equal(("LSP-AD0002", 65, LSDeviceType.LSP_AD, LSDeviceType.LSP_AD), (ad.modelCode, ad.GetPointerWidth(), ad.GetDeviceType(), ad.GetDevice().GetDeviceType()));
	}

	/// <summary>
	/// Opening the LSP-8A sets its type on the session and the ranges of its model on the tests; an
	/// instrument of another type is then refused.
	/// </summary>
	[Fact]
	public void ActivatingAnInstrumentGivesTheTestsItsRangesAndRefusesAnotherType()
	{
		DeviceConnection lsp = Connection(Lsp8A), ad = Connection(LspAd);
		TestSession session = MainForm.Current.session;
		session.UnregisterDevice(lsp);
		SlamTestSession test = session.AddTest("transient", TestMode.Transient);
		session.RegisterDevice(lsp);
		session.RegisterDevice(ad);
		SweepController settings = (SweepController)test.GetCurrentDevice();
		Assert.Equal((LSDeviceType.LSP_8, 64), (session.GetDeviceType(), settings.GetPort()));
		Assert.Equal(ElectricCurrent.FromAmperes(8), settings.CurrentSweep().GetMaximum());
		Assert.Same(lsp, session.GetActiveDevice());
		Assert.False(session.HasDevice(ad.modelCode));
		session.RemoveTest(test);
	}

	/// <summary>
	/// A 5 A step on 1 A for 2 ms: the simulated load is 1 V behind 4 mΩ and 2 mΩ parallel to
	/// 8 mF, so the voltage rests at 0.994 V and settles at 0.964 V. The capture, 32768 samples,
	/// comes in more than one transfer.
	/// </summary>
	[Fact]
	public void TheVoltageUnderAKnownCurrentFollowsTheLoad()
	{
		SlammerDevice3 device = (SlammerDevice3)Connection(Lsp8A).GetDevice();
		SweepController settings = new SweepController();
		settings.Send(64, LSDeviceType.LSP_8, 1, null);
		settings.CurrentBaseline().SetValue(ElectricCurrent.FromAmperes(1));
		settings.CurrentSweep().SetValue(ElectricCurrent.FromAmperes(5));
		settings.GetDelayTime().SetValue(Duration.FromMilliseconds(2));
		settings.GetPulseDurationSweep().SetValue(Duration.FromNanoseconds(200));
		ActionRequest capture = null;
		EventHandler<ActionRequest> captured = (sender, request) => capture = request;
		device.AddConfigChangedHandler(captured);
		device.SetLink(settings);
		Assert.True(device.SetOperationMode(OperationMode.Actual));
		Until(() => capture != null);
		device.RemoveConfigChangedHandler(captured);
		DataSeries2[] series = capture.mou(new IBulkProcessor[0]);
		Assert.Equal(32768, capture.mor());
		Assert.InRange(series[1][0], 0.9935, 0.9945);
		Assert.InRange(series[0][15000], 5.99, 6.01);
		Assert.InRange(series[1][15000], 0.9635, 0.9645);
	}

	/// <summary>
	/// The LSP-8A restarts into its bootloader; an image whose checksum is wrong is refused after
	/// its last block and the bootloader stays, a right one completes and the firmware runs again.
	/// </summary>
	[Fact]
	public void FirmwareGoesToTheBootloaderBlockByBlockAndTheInstrumentComesBack()
	{
		DeviceConnection connection = Connection(Lsp8A);
		byte[] image = Enumerable.Range(0, 1300).Select(i => (byte)i).ToArray();
		foreach (byte[] checksum in new[] { new byte[32], SHA256.Create().ComputeHash(image) })
		{
			bool connecting = false;
			EventHandler<ConnectionState> onConnecting = (sender, state) => connecting = true;
			DeviceConnection.AddConnecting(onConnecting);
			Assert.True(connection.TryConnect());
			Until(() => connecting);
			DeviceConnection.RemoveConnecting(onConnecting);
			SlammerDevice bootloader = (SlammerDevice)connection.GetDevice();
			bool? flashed = null;
			bootloader.AddCompletedListener((sender, success) => flashed = success);
			bootloader.UploadFirmware(checksum, image);
			Until(() => flashed != null);
			Assert.Equal(checksum.SequenceEqual(SHA256.Create().ComputeHash(image)), flashed);
		}
		Assert.Equal(ConnectionState.Firmware, Connection(Lsp8A).GetState());
	}

	/// <summary>
	/// The LSP-8A is pulled out while a run waits on it: the run ends and the session lets the
	/// instrument go; plugged in again, it comes back as a new connection.
	/// </summary>
	[Fact]
	public void AnInstrumentThatGoesAwayEndsTheRunOnItAndLeavesTheSession()
	{
		DeviceConnection connection = Connection(Lsp8A);
		TestSession session = MainForm.Current.session;
		session.RegisterDevice(connection);
		SlamTestSession waiting = session.AddTest("delay", TestMode.Delay);
		waiting.ApplyDeviceInfo(connection);
		((DelayTest)waiting.GetCurrentDevice()).GetSeries().SetValue(Duration.FromHours(1));
		session.RunTest(waiting);
		Until(() => session.IsLocked());
		SimulatedInstrument.SetPresent(Lsp8A, false);
		Until(() => !session.IsLocked() && session.GetCurrentTest() == null && !session.HasDevice(connection.modelCode));
		SimulatedInstrument.SetPresent(Lsp8A, true);
		Assert.NotSame(connection, Connection(Lsp8A));
		session.RemoveTest(waiting);
	}
}
