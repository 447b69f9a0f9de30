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
[Collection("MainForm")]
public class SettingsTests
{
	private const string Header = "Name,Device,Mode,Offset,Amplitude,OnTime,OffTime,EdgeTime,Frequency,Duty,CaptureCount";

	[Fact]
	public void EditorEditsARowSavesTheGridAndAppliesTheRowsOpenedBack()
	{
		TestSession session = NewSession();
		session.AddTest("Step", TestMode.Transient);
		session.AddTest("Pulses", TestMode.PulseTrain);
		session.AddTest("Sine", TestMode.Impedance);
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
		string shown = null;
		using (TestSettingsForm form = new TestSettingsForm())
		{
			GridView view = Field<GridView>(form, "gridView1");
			Assert.Equal(3, view.RowCount);
			Assert.All(form.settingsList, row => Assert.Equal(LSDeviceType.LSP_RS, row.Device));

			// The first row's delay is typed in the edit form, shown back in its unit and confirmed.
			Answer(dialog =>
			{
				ContainerControl editor = (ContainerControl)form.FindEditorFor(form.settingsList[0].OnTime);
				TextEdit text = Field<TextEdit>(editor, "txtMinValue");
				text.Text = "2000 µs";
				editor.ValidateChildren();
				shown = text.Text;
				dialog.AcceptButton.PerformClick();
			});
			view.ShowEditForm(0);
			Assert.Equal("2 ms", shown);
			Assert.Equal("2 ms", view.GetRowCellValue(0, "OnTime").ToString());

			Answer(dialog => AnswerFileDialog(dialog, file));
			Call(form, "barButtonItem_Save_ItemClick");
			string[] lines = File.ReadAllLines(file);
			Assert.Equal(Header, lines[0]);
			Assert.Equal(new[] { "Step,LSP_RS,Transient", "Pulses,LSP_RS,PulseTrain", "Sine,LSP_RS,Impedance" }, lines.Skip(1).Select(l => string.Join(",", l.Split(',').Take(3))));

			Answer(dialog => AnswerFileDialog(dialog, file));
			Call(form, "barButtonItem_Open_ItemClick");
			Assert.Equal(3, view.RowCount);
			form.ConfirmSettings();
		}
		File.Delete(file);

		// Rows read from a file have no ID, so they replace the old tests as new ones.
		Assert.Equal(new[] { "Step", "Pulses", "Sine" }, session.GetTests().Select(t => t.GetSessionName()));
		SweepController step = (SweepController)session.GetTests()[0].GetOrCreateDeviceTest(TestMode.Transient, LSDeviceType.LSP_RS);
		Assert.Equal(2, step.GetDelayTime().GetValue().Milliseconds, 6);
	}

	[Fact]
	public void ImportedCsvBuildsTheTestsItLists()
	{
		TestSession session = NewSession();
		ImportCsv(
			"Step,LSP_8,Transient,0.5 A,5 A,1 ms,1.5 ms,2 µs,,,100",
			"Pulses,LSP_40,PulseTrain,1 A,2 A,2.4 ms,,,10 kHz,50 %,20",
			"Sine,LSP_8,Impedance,1.5 A,2 A,,,,1 kHz,,");

		Assert.Equal(new[] { TestMode.Transient, TestMode.PulseTrain, TestMode.Impedance }, session.GetTests().Select(t => t.GetTestMode()));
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
	}

	[Theory]
	[InlineData("Bad,LSP_8,Sweep,,,,,,,,")]
	[InlineData("Bad,LSP_99,Delay,,,1 ms,,,,,")]
	public void ImportedCsvReportsAnUnknownModeOrDeviceAndKeepsTheRowsBefore(string row)
	{
		TestSession session = NewSession();
		int logged = DiagnosticsHost.Log2.Entries.Count;
		ImportCsv("Wait,LSP_8,Delay,,,1 ms,,,,,", row);

		Assert.Equal(new[] { "Wait" }, session.GetTests().Select(t => t.GetSessionName()));
		Assert.Contains(DiagnosticsHost.Log2.Entries.Skip(logged), entry => entry.Item2.Contains("Test #3"));
	}

	/// <summary>
	/// The hidden XPath selects no rows of the table, so the rows are appended the way
	/// LoadMeasurements appends them before one is chosen.
	/// </summary>
	[Fact]
	public void ImportedXmlTableRowBecomesATransientTestWithItsCurrents()
	{
		NewSession();
		MainForm main = MainForm.Current;
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		File.WriteAllText(file, "<Table><Row/><Row/></Table>");
		ResistorBalanceForm balance = null;
		Answer(dialog => AnswerFileDialog(dialog, file), dialog =>
		{
			balance = (ResistorBalanceForm)dialog;
			TreeList rows = Field<TreeList>(balance, "gridTypes");
			Assert.Equal(0, rows.Nodes.Count);
			rows.AppendNode(new object[] { "" }, null, Reading(12, total: 2.5, phaseC: 0.5, output: 1));
			rows.AppendNode(new object[] { "" }, null, Reading(12, total: 4, phaseC: 1, output: 0));
			rows.Nodes[0].Checked = true;
			Call(balance, "btnAccept_Click");
		});
		Call(main, "ImportClick");
		File.Delete(file);

		Assert.Equal(2, balance.SumDifferenceCurrent.Amperes, 6);
		Assert.Equal(0.5, balance.SumInputCurrent.Amperes, 6);
		// 2 A at the table's 100 A/µs gives 20 ns.
		Assert.Equal(20, balance.aiab.Nanoseconds, 6);
		Assert.Equal(12, main.session.GetChannels().Single().Tail.GetNominal().Volts, 6);
		SlamTestSession test = main.session.GetTests().Single();
		Assert.Equal(TestMode.Transient, test.GetTestMode());
		SweepController transient = (SweepController)test.GetOrCreateDeviceTest(TestMode.Transient, LSDeviceType.LSP_200);
		Assert.Equal(2, transient.CurrentSweep().GetValue().Amperes, 6);
		Assert.Equal(0.5, transient.CurrentBaseline().GetValue().Amperes, 6);
		Assert.Equal(20, transient.GetPulseDurationSweep().GetValue().Nanoseconds, 6);
	}

	private static ElectricalReading Reading(double volts, double total, double phaseC, double output)
	{
		return new ElectricalReading
		{
			Designation = string.Empty,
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

	private static TestSession NewSession()
	{
		MainForm main = MainForm.Current ?? new MainForm();
		main.session = new TestSession(false);
		return main.session;
	}

	/// <summary>
	/// Answers the modal dialogs opened next, in order, once each is open.
	/// </summary>
	private static void Answer(params Action<Form>[] answers)
	{
		Queue<Action<Form>> pending = new Queue<Action<Form>>(answers);
		HashSet<Form> answered = new HashSet<Form>();
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (sender, e) =>
		{
			Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
			if (dialog == null || !answered.Add(dialog))
			{
				return;
			}
			pending.Dequeue()(dialog);
			if (pending.Count == 0)
			{
				timer.Dispose();
			}
		};
		timer.Start();
	}

	/// <summary>
	/// Types the path into the file dialog's name box and presses its Open or Save button.
	/// </summary>
	private static void AnswerFileDialog(Form dialog, string path)
	{
		dialog.Controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
		dialog.AcceptButton.PerformClick();
	}

	private static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	private static void Call(object target, string name)
	{
		target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, null });
	}
}
