using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using SlamminGUI.Slamming;
using UnitsNet;
using Xunit;

/// <summary>
/// The main window as a user works it: its buttons and menus, its panels and their layout, and
/// the session file it saves and opens.
/// </summary>
[Collection("program")]
public class ShellTests
{
	private static MainForm Main => MainForm.Current;

	/// <summary>
	/// Clicks the item's button or menu entry in the window.
	/// </summary>
	private static void Click(string item)
	{
		BarItem bar = TestProgram.Field<BarItem>(Main, item);
		((List<ToolStripItem>)typeof(BarItem).GetField("views", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bar)).First().PerformClick();
	}

	[Fact]
	public void TheWindowOpensWithItsPanelsAndTheLogViewerOpensFromTheViewMenu()
	{
		TestProgram.Run(() =>
		{
			Assert.True(Main.Visible);
			Assert.NotNull(ScenarioPanel.Instance);
			Assert.NotNull(SequencePanel.Instance);
			LogViewerControl.Current()?.Panel.Close();
			Click("logViewerButton");
			Assert.True(LogViewerControl.Current().Visible);
		});
	}

	[Fact]
	public void AddTestPutsATestInTheListAndTheTestsMenuAndStartAndStopRunTheSession()
	{
		TestProgram.Run(() =>
		{
			TestSession session = RunTests.Session();
			BarSubItem menu = TestProgram.Field<BarSubItem>(Main, "testMenu");
			int items = menu.ItemLinks.Count;
			Click("addTestButton");
			Assert.Equal(items + 1, menu.ItemLinks.Count);
			Assert.Same(session.GetTests().Single(), menu.ItemLinks.Last().Item.Tag);
			// A mode chosen in the test's window makes its Tests menu item one to run.
			TestProgram.Controls(session.GetTests().Single().TestForm).OfType<ComboBoxEdit>().Single().EditValue = TestMode.Delay;
			Assert.True(menu.ItemLinks.Last().Item.Enabled);
			session.GetTests().Clear();

			SlamTestSession waiting = RunTests.Add(session, TestMode.Delay);
			((DelayTest)waiting.GetCurrentDevice()).GetSeries().SetValue(Duration.FromHours(1));
			Click("startButton");
			TestProgram.Until(session.IsLocked, 10);
			Click("stopButton");
			TestProgram.Until(() => !session.IsLocked(), 10);
			session.GetTests().Clear();
		});
	}

	[Fact]
	public void AboutShowsTheProgramsTitleAndVersion()
	{
		TestProgram.Run(() =>
		{
			string title = null, version = null;
			TestProgram.Answer(dialog =>
			{
				title = dialog.Text;
				version = TestProgram.Field<Control>(dialog, "labelVersion").Text;
				dialog.Close();
			});
			Click("aboutButton");
			AssemblyName program = typeof(MainForm).Assembly.GetName();
			Assert.Equal("About " + program.Name, title);
			Assert.Equal("Version " + program.Version, version);
		});
	}

	/// <summary>
	/// The panel layout is written to the data folder as the window closes and read back at the
	/// next start: a closed log viewer comes back from it.
	/// </summary>
	[Fact]
	public void TheLayoutWrittenOnCloseBringsItsPanelsBack()
	{
		TestProgram.Run(() =>
		{
			if (LogViewerControl.Current() == null)
				Click("logViewerButton");
			TestProgram.Call(Main, "MainFormClosing");
			string file = Directory.GetFiles(DeviceSession.GetDataFolder()).OrderBy(File.GetLastWriteTime).Last();
			LogViewerControl.Current().Panel.Close();
			Assert.Null(LogViewerControl.Current());

			WorkspaceManager workspaces = TestProgram.Field<WorkspaceManager>(Main, "workspaceManager");
			workspaces.LoadWorkspaces(file);
			workspaces.ApplyWorkspace(StringResolver.GetString(-1079627466));
			Assert.NotNull(LogViewerControl.Current());
		});
	}

	/// <summary>
	/// A session with a run is saved (compressed, as File ▸ Save As's first file type, or not),
	/// then opened back after File ▸ New: its test, its result and its name come back.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ASavedSessionOpensBackWithItsTestsResultsAndName(bool compressed)
	{
		TestProgram.Run(() =>
		{
			string file = Save(compressed);
			Assert.Equal(compressed ? 1 : 0, File.ReadAllBytes(file)[0]);
			ActionRequest saved = Main.session.GetTests().Single().GetCaptureGroups().Values.Single().Single().Value.Single();

			Open(file);
			SlamTestSession test = Main.session.GetTests().Single();
			Assert.Equal(TestMode.Transient, test.GetTestMode());
			// Its window, opened before the instrument is opened again, shows its saved settings.
			test.ShowForm();
			Assert.Equal(1, ((SweepController)test.GetCurrentDevice()).GetHoldTime().GetValue().Milliseconds, 6);
			ActionRequest opened = test.GetCaptureGroups().Values.Single().Single().Value.Single();
			Assert.Equal(saved.Samples[1], opened.Samples[1]);
			Assert.Equal(Path.GetFileNameWithoutExtension(file), Main.Text);
			File.Delete(file);
		});
	}

	[Fact]
	public void ATruncatedSessionFileIsRefusedWithAnErrorAndLeavesAnEmptySession()
	{
		TestProgram.Run(() =>
		{
			string file = Save(false);
			Open(file);
			byte[] whole = File.ReadAllBytes(file);
			File.WriteAllBytes(file, whole.Take(whole.Length / 2).ToArray());
			int logged = DiagnosticsHost.Log2.Entries.Count;

			Open(file);
			Assert.Empty(Main.session.GetTests());
			// The tests of the session opened before are gone from the list and the Tests menu.
			Assert.Empty(TestProgram.Field<TreeList>(ScenarioPanel.Instance, "testTreeList").Nodes);
			Assert.Empty(TestProgram.Field<BarSubItem>(Main, "testMenu").ItemLinks);
			Assert.Contains(DiagnosticsHost.Log2.Entries.Skip(logged), entry => entry.Item1 == LogLevel5.Error);
			File.Delete(file);

			// A save that fails, here into a missing folder, leaves the session marked modified.
			Main.MarkModified();
			Main.session.Description = Path.Combine(file, "session.lss");
			Click("saveButton");
			WaitIdle();
			Assert.True(TestProgram.Field<bool>(Main, "modified"));
		});
	}

	/// <summary>
	/// A test given its mode before any instrument has no device test yet; it is saved and opened
	/// back with its mode.
	/// </summary>
	[Fact]
	public void ATestWithNoInstrumentYetOpensBack()
	{
		TestProgram.Run(() =>
		{
			RunTests.Session().AddTest("new", TestMode.Impedance);
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lss");
			Main.session.Description = file;
			Main.MarkModified();
			Click("saveButton");
			TestProgram.Until(() => !TestProgram.Field<bool>(Main, "modified"));
			Open(file);
			Assert.Equal(TestMode.Impedance, Main.session.GetTests().Single().GetTestMode());
			File.Delete(file);
		});
	}

	/// <summary>
	/// A one-capture transient run on the simulated instrument, saved with File ▸ Save to the
	/// session's file.
	/// </summary>
	private static string Save(bool compressed)
	{
		TestSession session = RunTests.Session();
		SlamTestSession test = RunTests.Add(session, TestMode.Transient);
		((SweepController)test.GetCurrentDevice()).GetSampleCount().SetValue(1);
		((SweepController)test.GetCurrentDevice()).GetHoldTime().SetValue(Duration.FromMilliseconds(1));
		RunTests.Run(session, session.StartRun);
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lss");
		session.Description = file;
		typeof(MainForm).GetField("compressSession", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Main, compressed);
		typeof(MainForm).GetField("saveFullData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Main, true);
		Click("saveButton");
		TestProgram.Until(() => !TestProgram.Field<bool>(Main, "modified"));
		return file;
	}

	/// <summary>
	/// Waits until the session file's job has ended: the window is enabled and the busy indicator closed.
	/// </summary>
	private static void WaitIdle() => TestProgram.Until(() => Main.Enabled && typeof(BusyIndicator).GetField("window", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) == null);

	/// <summary>
	/// File ▸ Open on the file, once it is read.
	/// </summary>
	private static void Open(string file)
	{
		TestProgram.Answer(dialog => TestProgram.AnswerFileDialog(dialog, file));
		Click("openButton");
		WaitIdle();
	}
}
