using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using LibSlammer;
using SlamminGUI.Slamming;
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
	/// The connection at the path once its device runs its firmware, once the bus is looked at.
	/// </summary>
	private static DeviceConnection Connection(string path)
	{
		DeviceRegistry.StartScanning(IntPtr.Zero);
		TestProgram.Until(() => DeviceRegistry.GetDevices().TryGetValue(path, out DeviceConnection found) && found.GetState() == ConnectionState.Firmware);
		return DeviceRegistry.GetDevices()[path];
	}

	/// <summary>
	/// The device list in the session's dock shows the LSP-8A by its name and model code, running
	/// its firmware (state image 3); the connections read the identity the instruments report.
	/// </summary>
	[Fact]
	public void TheDeviceListShowsEachInstrumentWithItsIdentifierVersionAndState()
	{
		TestProgram.Run(() =>
		{
			DeviceConnection lsp = Connection(Lsp8A), ad = Connection(LspAd);
			TreeList list = TestProgram.Controls(TestProgram.Controls(SequencePanel.Instance).OfType<DeviceTreeView>().Single()).OfType<TreeList>().Single();
			TreeListNode row = list.FindNodes(node => Equals(node["Version"], "LSP-8A0001")).Single();
			Assert.Equal(("Simulated LSP-8A", 3), (row["Identifier"], row.StateImageIndex));
			Assert.Equal((64, LSDeviceType.LSP_8, "LSP 3.1", "0001"), (lsp.GetPointerWidth(), lsp.GetDeviceType(), lsp.GetDeviceVersion(), lsp.GetSerialNumber()));
			Assert.Equal("LSP-8A Jan-15-2025 12-00-00", lsp.GetDevicePath());
			Assert.Equal((65, LSDeviceType.LSP_AD, LSDeviceType.LSP_AD), (ad.GetPointerWidth(), ad.GetDeviceType(), ad.GetDevice().GetDeviceType()));
		});
	}

	/// <summary>
	/// Opening the LSP-8A sets its type on the session and the ranges of its model on the tests; an
	/// instrument of another type is then refused.
	/// </summary>
	[Fact]
	public void ActivatingAnInstrumentGivesTheTestsItsRangesAndRefusesAnotherType()
	{
		TestProgram.Run(() =>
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
		});
	}

	/// <summary>
	/// A 5 A step on 1 A for 2 ms: the simulated load is 1 V behind 40 mΩ and 20 mΩ parallel to
	/// 0.8 mF, so the voltage rests at 0.94 V and settles at 0.64 V. The capture, 32768 samples,
	/// comes in more than one transfer.
	/// </summary>
	[Fact]
	public void TheVoltageUnderAKnownCurrentFollowsTheLoad()
	{
		TestProgram.Run(() =>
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
			TestProgram.Until(() => capture != null);
			device.RemoveConfigChangedHandler(captured);
			DataSeries2[] series = capture.GetSeries(new IBulkProcessor[0]);
			Assert.Equal(32768, capture.GetLength());
			Assert.InRange(series[1][0], 0.9395, 0.9405);
			Assert.InRange(series[0][15000], 5.99, 6.01);
			Assert.InRange(series[1][15000], 0.6395, 0.6405);
		});
	}

	/// <summary>
	/// A channel of the session (a pack of 4.2 V to 3 V, one cell) gets a tab whose CellLimitsPanel
	/// lists the pack's readings and the cell's, and takes voltage limits: a minimum above the
	/// nominal is refused, one below it is kept.
	/// </summary>
	[Fact]
	public void AChannelsTabShowsItsReadingsAndEditsItsVoltageLimits()
	{
		TestProgram.Run(() =>
		{
			Connection(Lsp8A);
			TestSession session = MainForm.Current.session;
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write((byte)1);
			writer.Write("Pack");
			Array.ForEach(new[] { 4200.0, 3000.0, 8000.0, 0, 0 }, writer.Write);
			writer.Write(0u);
			writer.Write(1);
			Array.ForEach(new uint[] { 0, 1500, 4000, 3900 }, writer.Write);
			writer.Write((ushort)0);
			writer.Write(new byte[] { 30, 35 });
			writer.Write(25u);
			writer.Write(20000u);
			Array.ForEach(new[] { 3.0, 3.6, 4.2 }, writer.Write);
			stream.Position = 0;
			PowerModuleReading channel = new PowerModuleReading();
			channel.Read(new BinaryReader(stream), 4);
			session.GetChannels().Add(channel);
			SequencePanel.Instance.QueueRefresh();
			CellLimitsPanel limits = session.GetChannelBindings().Last();
			TreeList readings = TestProgram.Controls(limits).OfType<TreeList>().Single();
			Assert.Equal((6, 7), (readings.Nodes.Count, readings.Nodes[5].Nodes.Count));
			TextEdit minimum = TestProgram.Controls(limits).OfType<TextEdit>().ElementAt(1);
			minimum.Text = "4 V";
			// The handler's exception reaches the exception dialog, however the validation started.
			Exception shown = null;
			ThreadExceptionEventHandler show = (sender, e) => shown = e.Exception;
			Application.ThreadException += show;
			Assert.False(limits.ValidateChildren());
			TestProgram.Until(() => shown != null, 5);
			Application.ThreadException -= show;
			Assert.IsType<ArgumentException>(shown);
			Assert.Equal(ElectricPotential.FromVolts(3), channel.Tail.GetMinimum());
			minimum.Text = "3.3 V";
			Assert.True(limits.ValidateChildren());
			Assert.Equal(ElectricPotential.FromVolts(3.3), channel.Tail.GetMinimum());
			session.UnsubscribeChannels();
			session.GetChannels().Clear();
		});
	}

	/// <summary>
	/// The LSP-8A restarts into its bootloader; an image whose checksum is wrong is refused after
	/// its last block and the bootloader stays, a right one completes and the firmware runs again.
	/// </summary>
	[Fact]
	public void FirmwareGoesToTheBootloaderBlockByBlockAndTheInstrumentComesBack()
	{
		TestProgram.Run(() =>
		{
			DeviceConnection connection = Connection(Lsp8A);
			byte[] image = Enumerable.Range(0, 1300).Select(i => (byte)i).ToArray();
			foreach (byte[] checksum in new[] { new byte[32], SHA256.Create().ComputeHash(image) })
			{
				bool connecting = false;
				EventHandler<ConnectionState> onConnecting = (sender, state) => connecting = true;
				DeviceConnection.AddConnecting(onConnecting);
				Assert.True(connection.TryConnect());
				TestProgram.Until(() => connecting);
				DeviceConnection.RemoveConnecting(onConnecting);
				SlammerDevice bootloader = (SlammerDevice)connection.GetDevice();
				bool? flashed = null;
				bootloader.AddCompletedListener((sender, success) => flashed = success);
				bootloader.UploadFirmware(checksum, image);
				TestProgram.Until(() => flashed != null);
				Assert.Equal(checksum.SequenceEqual(SHA256.Create().ComputeHash(image)), flashed);
			}
			Assert.Equal(ConnectionState.Firmware, Connection(Lsp8A).GetState());
		});
	}

	/// <summary>
	/// The LSP-8A is pulled out while a run waits on it: the run ends and the session lets the
	/// instrument go; plugged in again, it comes back as a new connection.
	/// </summary>
	[Fact]
	public void AnInstrumentThatGoesAwayEndsTheRunOnItAndLeavesTheSession()
	{
		TestProgram.Run(() =>
		{
			DeviceConnection connection = Connection(Lsp8A);
			TestSession session = MainForm.Current.session;
			session.RegisterDevice(connection);
			SlamTestSession waiting = session.AddTest("delay", TestMode.Delay);
			waiting.ApplyDeviceInfo(connection);
			((DelayTest)waiting.GetCurrentDevice()).GetSeries().SetValue(Duration.FromHours(1));
			MainForm.Current.AddTestMenuItem(waiting);
			BarItem item = MainForm.Current.testMenu.ItemLinks.Last().Item;
			Assert.True(item.Enabled);
			session.RunTest(waiting);
			TestProgram.Until(() => session.IsLocked());
			SimulatedInstrument.SetPresent(Lsp8A, false);
			// Its Tests menu item has no instrument to run on any more.
			TestProgram.Until(() => !session.IsLocked() && session.GetCurrentTest() == null && !session.HasDevice(connection.modelCode) && !item.Enabled);
			SimulatedInstrument.SetPresent(Lsp8A, true);
			Assert.NotSame(connection, Connection(Lsp8A));
			session.RemoveTest(waiting);
			MainForm.Current.RebuildTestMenu();
		});
	}
}
