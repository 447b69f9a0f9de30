using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using LibSlammer;
using SlamminGUI.Slamming;
using UnitsNet;
using Xunit;

/// <summary>
/// Tests ▸ Test settings and File ▸ Import, driven as a user would: dialogs are answered while they
/// are open.
/// </summary>
[Collection("program")]
public class SettingsTests
{
	private const string Header = "Name,Device,Mode,Offset,Amplitude,OnTime,OffTime,EdgeTime,Frequency,Duty,CaptureCount";

	[Fact]
	public void EditorEditsARowSavesTheGridAndAppliesTheRowsOpenedBack()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			session.AddTest("Step", TestMode.Transient);
			session.AddTest("Pulses", TestMode.PulseTrain);
			session.AddTest("Sine", TestMode.Impedance);
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
			string shown = null;
			// Every row takes the device type chosen above the grid: the session's, else LSP_RS.
			LSDeviceType device = session.GetPreferedLSDeviceType() == LSDeviceType.Invalid ? LSDeviceType.LSP_RS : session.GetPreferedLSDeviceType();
			using (TestSettingsForm form = new TestSettingsForm())
			{
				GridView view = TestProgram.Field<GridView>(form, "gridView1");
				Assert.Equal(3, view.RowCount);
				Assert.All(form.settingsList, row => Assert.Equal(device, row.Device));
				// The device list above the grid offers no Invalid type to give the rows.
				Assert.DoesNotContain(nameof(LSDeviceType.Invalid), TestProgram.Field<DevExpress.XtraEditors.Repository.RepositoryItemComboBox>(form, "BoolRepo_DeviceEdit").Items.Cast<object>());

				// The first row's delay is typed in the edit form, shown back in its unit and confirmed.
				TestProgram.Answer(dialog =>
				{
					ContainerControl editor = (ContainerControl)form.FindEditorFor(form.settingsList[0].OnTime);
					TextEdit text = TestProgram.Field<TextEdit>(editor, "txtMinValue");
					// A press halfway along its slider picks a delay in the delay's range, shown in the box.
					SliderControl slider = TestProgram.Field<SliderControl>(editor, "logSlider");
					typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 1, slider.Width / 2, slider.Height / 2, 0) });
					BoundedValue<Duration> pressed = new BoundedValue<Duration>();
					Assert.True(pressed.TryParseText(text.Text));
					Assert.InRange(pressed.GetValue(), form.settingsList[0].OnTime.GetMinimum(), form.settingsList[0].OnTime.GetMaximum());
					text.Text = "2000 µs";
					editor.ValidateChildren();
					shown = text.Text;
					dialog.AcceptButton.PerformClick();
				});
				view.ShowEditForm(0);
				Assert.Equal("2 ms", shown);
				Assert.Equal("2 ms", view.GetRowCellValue(0, "OnTime").ToString());

				TestProgram.Answer(dialog => TestProgram.AnswerFileDialog(dialog, file));
				TestProgram.Call(form, "barButtonItem_Save_ItemClick");
				string[] lines = File.ReadAllLines(file);
				Assert.Equal(Header, lines[0]);
				Assert.Equal(new[] { $"Step,{device},Transient", $"Pulses,{device},PulseTrain", $"Sine,{device},Impedance" }, lines.Skip(1).Select(l => string.Join(",", l.Split(',').Take(3))));

				TestProgram.Answer(dialog => TestProgram.AnswerFileDialog(dialog, file));
				TestProgram.Call(form, "barButtonItem_Open_ItemClick");
				Assert.Equal(3, view.RowCount);
				form.ConfirmSettings();
			}
			File.Delete(file);

			// Rows read from a file have no ID, so they replace the old tests as new ones.
			Assert.Equal(new[] { "Step", "Pulses", "Sine" }, session.GetTests().Select(t => t.GetSessionName()));
			SweepController step = (SweepController)session.GetTests()[0].GetOrCreateDeviceTest(TestMode.Transient, device);
			Assert.Equal(2, step.GetDelayTime().GetValue().Milliseconds, 6);
		});
	}

	/// <summary>
	/// Tests ▸ Test settings, its rows emptied, OK: the dropped test's window goes once the table has
	/// closed.
	/// </summary>
	[Fact]
	public void ATestTheSettingsTableDropsLosesItsWindow()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = Session().AddTest("Step", TestMode.Transient);
			test.EnsureForm();
			Form window = (Form)test.TestForm;
			TestProgram.Answer(table =>
			{
				((TestSettingsForm)table).settingsList.Clear();
				TestProgram.Call(table, "btn_AcceptEdits_Click");
			});
			TestProgram.Call(MainForm.Current, "TestSettingsClick");
			TestProgram.Until(() => window.IsDisposed, 5);
		});
	}

	[Fact]
	public void ImportedCsvBuildsTheTestsItLists()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			ImportCsv(
				"Step,LSP_8,Transient,0.5 A,5 A,1 ms,1.5 ms,2 µs,,,100",
				"Pulses,LSP_40,PulseTrain,1 A,2 A,2.4 ms,,,10 kHz,50 %,20",
				"Sine,LSP_8,Impedance,1.5 A,2 A,,,,1 kHz,,");

			Assert.Equal(new[] { TestMode.Transient, TestMode.PulseTrain, TestMode.Impedance }, session.GetTests().Select(t => t.GetTestMode()).ToArray());
			SweepController step = (SweepController)session.GetTests()[0].GetOrCreateDeviceTest(TestMode.Transient, LSDeviceType.LSP_8);
			Assert.Equal(5, step.CurrentSweep().GetValue().Amperes, 6);
			Assert.Equal(0.5, step.CurrentBaseline().GetValue().Amperes, 6);
			Assert.Equal(1.5, step.GetHoldTime().GetValue().Milliseconds, 6);
			Assert.Equal(2, step.GetPulseDurationSweep().GetValue().Microseconds, 6);
			Assert.Equal(100, step.GetSampleCount().GetValue());
			SweepSettings2 pulses = (SweepSettings2)session.GetTests()[1].GetOrCreateDeviceTest(TestMode.PulseTrain, LSDeviceType.LSP_40);
			Assert.Equal(10, pulses.GetFrequencySweep().GetValue().Kilohertz, 6);
			Assert.Equal(50, pulses.GetRatioSweep().GetValue().Percent, 6);
			SweepChannel sine = (SweepChannel)session.GetTests()[2].GetOrCreateDeviceTest(TestMode.Impedance, LSDeviceType.LSP_8);
			Assert.Equal(1.5, sine.GetHighCurrent().GetValue().Amperes, 6);
		});
	}

	/// <summary>
	/// A test made by the settings table and its copy in the Load Tests list both run on the
	/// instrument, as a test added there does.
	/// </summary>
	[Fact]
	public void ImportedAndCopiedTestsRunOnTheInstrument()
	{
		TestProgram.Run(() =>
		{
			TestSession session = RunTests.Session();
			ImportCsv("Step,LSP_8,Transient,0.5 A,2 A,1 ms,1.5 ms,2 µs,,,1");
			SlamTestSession imported = session.GetTests().Single(), copy = session.CloneTest(imported);
			RunTests.Run(session, session.StartRun);
			Assert.All(new[] { imported, copy }, test => Assert.Single(test.GetCaptureGroups()));
		});
	}

	[Theory]
	[InlineData("Bad,LSP_8,Sweep,,,,,,,,")]
	[InlineData("Bad,LSP_99,Delay,,,1 ms,,,,,")]
	public void ImportedCsvReportsAnUnknownModeOrDeviceAndKeepsTheRowsBefore(string row)
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			int logged = DiagnosticsHost.Log2.Entries.Count;
			ImportCsv("Wait,LSP_8,Delay,,,1 ms,,,,,", row);

			Assert.Equal(new[] { "Wait" }, session.GetTests().Select(t => t.GetSessionName()));
			Assert.Contains(DiagnosticsHost.Log2.Entries.Skip(logged), entry => entry.Item2.Contains("Test #3"));
		});
	}

	/// <summary>
	/// The hidden XPath selects no row of the table, so the rows are appended the way
	/// LoadMeasurements appends them (the reading as the node's tag) before one is chosen. The
	/// parameter table behind the brush period and the voltage limits is keyed by hidden
	/// designations, so only the currents come through.
	/// </summary>
	[Fact]
	public void ImportedXmlTableRowBecomesATransientTestWithItsCurrents()
	{
		TestProgram.Run(() =>
		{
			Session();
			MainForm main = MainForm.Current;
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			File.WriteAllText(file, "<Table><Row/><Row/></Table>");
			TestProgram.Answer(dialog => TestProgram.AnswerFileDialog(dialog, file), dialog =>
			{
				TreeList rows = TestProgram.Field<TreeList>(dialog, "gridTypes");
				Assert.Equal(0, rows.Nodes.Count);
				rows.AppendNode(new object[] { "R1" }, null, Reading("R1", 12, total: 2.5, phaseC: 0.5, output: 1));
				rows.AppendNode(new object[] { "R2" }, null, Reading("R2", 12, total: 4, phaseC: 1, output: 0));
				rows.Nodes[0].Checked = true;
				TestProgram.Call(dialog, "btnAccept_Click");
			});
			TestProgram.Call(main, "ImportClick");
			File.Delete(file);

			Assert.Single(main.session.GetChannels());
			SlamTestSession test = main.session.GetTests().Single();
			Assert.Equal("R1", test.GetSessionName());
			Assert.Equal(TestMode.Transient, test.GetTestMode());
			// 2 A with 0.5 A input fits the 8 A module's range but not the 200 A one's (2 A to 200 A).
			Assert.False(test.TryGetDeviceTest(LSDeviceType.LSP_200, out _));
			Assert.True(test.TryGetDeviceTest(LSDeviceType.LSP_8, out IDeviceConnection device));
			SweepController transient = (SweepController)device;
			Assert.Equal(2, transient.CurrentSweep().GetValue().Amperes, 6);
			Assert.Equal(0.5, transient.CurrentBaseline().GetValue().Amperes, 6);
		});
	}

	private static ElectricalReading Reading(string designation, double volts, double total, double phaseC, double output)
	{
		return new ElectricalReading
		{
			Designation = designation,
			VoltageDrop = ElectricPotential.FromVolts(volts),
			TotalCurrent = ElectricCurrent.FromAmperes(total),
			CurrentPhaseC = ElectricCurrent.FromAmperes(phaseC),
			OutputCurrent = ElectricCurrent.FromAmperes(output),
			DifferenceCurrent = ElectricCurrent.FromAmperes(total - phaseC)
		};
	}

	/// <summary>
	/// File ▸ Import's settings branch: the file is read into the editor and accepted unseen.
	/// </summary>
	private static void ImportCsv(params string[] rows)
	{
		string file = Path.GetTempFileName();
		File.WriteAllLines(file, new[] { Header }.Concat(rows));
		using (TestSettingsForm form = new TestSettingsForm())
		{
			form.LoadSettingsFile(file);
			form.ConfirmSettings();
		}
		File.Delete(file);
	}

	/// <summary>
	/// The main window's session, with no tests.
	/// </summary>
	private static TestSession Session()
	{
		MainForm.Current.session.GetTests().Clear();
		return MainForm.Current.session;
	}
}
