using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using SlamminGUI.Slamming;
using UnitsNet;
using Xunit;

/// <summary>
/// A test's tab (MainForm2) and its views, opened and filled through the program's own classes on
/// the simulated instrument.
/// </summary>
[Collection("program")]
public class ViewTests
{
	private static ChartControl Chart(object view, string name = null) => TestProgram.Controls((Control)view).OfType<ChartControl>().First(chart => name == null || chart.Name == name);

	/// <summary>
	/// A test of the mode on the simulated instrument, with its tab open.
	/// </summary>
	private static SlamTestSession Open(TestMode mode)
	{
		SlamTestSession test = RunTests.Add(RunTests.Session(), mode);
		test.EnsureForm();
		return test;
	}

	/// <summary>
	/// The test is run to its end; the queued rows are then flushed.
	/// </summary>
	private static SlamTestSession RunWithTab(TestMode mode, Action<IDeviceConnection> settings)
	{
		SlamTestSession test = Open(mode);
		settings(test.GetCurrentDevice());
		RunTests.Run(MainForm.Current.session, MainForm.Current.session.StartRun);
		test.TestForm.RunPending();
		return test;
	}

	private static void OneFrequency(IDeviceConnection settings) => ((SweepChannel)settings).GetFrequency().SetActive(false);

	private static void TwoFrequencies(IDeviceConnection settings)
	{
		((SweepChannel)settings).GetFrequency().SetUpperBound(Frequency.FromKilohertz(10));
		((SweepChannel)settings).GetFrequency().SetStep(1);
	}

	[Fact]
	public void AnAddedTestOpensOnTheModeSelectorAndAChosenModeShowsItsViews()
	{
		TestProgram.Run(() =>
		{
			TestSession session = RunTests.Session();
			(ScenarioPanel.Instance ?? ScenarioPanel.CreateDocked()).RequestAdd();
			SlamTestSession test = session.GetTests().Last();
			MainForm2 form = test.TestForm;
			Assert.False(form.TopLevel);
			Assert.Null(form.activeView);

			TestProgram.Controls(form).OfType<ComboBoxEdit>().Single().EditValue = TestMode.Transient;
			form.RunPending();
			Assert.True(test.IsActive());
			Assert.IsType<SweepController>(test.GetCurrentDevice());
			Assert.NotEmpty(Chart(Assert.IsType<ChartPanel>(form.ActivePanel)).Series.SelectMany(series => series.Points));
			Assert.IsType<ElectricPotentialChart>(form.detailView);
		});
	}

	[Fact]
	public void ATransientRunFillsItsTab()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Transient, settings => ((SweepController)settings).GetSampleCount().SetValue(2));
			MainForm2 form = test.TestForm;
			TreeList rows = TestProgram.Controls(form).OfType<TreeList>().Single();
			Assert.Equal(test.GetCaptureGroups().Keys.Single(), rows.Nodes.Single().Tag);
			Assert.Equal(2, rows.FindNodes(node => node.Tag is ActionRequest).Length);
			ChartControl chart = Chart(form.detailView);
			Assert.True(chart.Series["myldps"].Points.Count > 10 && chart.Series["loadCur"].Points.Count > 10);
			Assert.Equal(2, ((XYDiagram)chart.Diagram).SecondaryAxesY[0].ConstantLines.Count);
		});
	}

	[Fact]
	public void AnImpedanceRunListsItsCapturesAndPlotsMagnitudeAgainstFrequency()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Impedance, TwoFrequencies);
			MainForm2 form = test.TestForm;
			List<ActionRequest> captures = test.GetCaptureGroups().Values.Single().Select(step => step.Value.Single()).ToList();
			Assert.Equal(captures.Count, TestProgram.Controls(form).OfType<ImpedanceTreeView>().Single().NodeCount);
			Assert.Equal(captures.Select(capture => ((SampleSet)capture.Result).GetFrequency().Hertz), Chart(form.activeView, "chartFrequencyResponse").Series["Series 1"].Points.Select(point => point.NumericalArgument));
			Assert.NotEmpty(Chart(form.detailView, "chartDynamicResponse").Series["Voltage"].Points);
			// A magnitude above 1 Ω raises the Y maximum to the decade above it.
			DevExpress.XtraCharts.Range range = ((XYDiagram)Chart(form.activeView, "chartFrequencyResponse").Diagram).AxisY.WholeRange;
			foreach ((double ohms, double maximum) in new[] { (5.0, 10.0), (500.0, 1000.0) })
			{
				((MeasurementChartView)form.activeView).HandleReadingUpdated(new ActionRequest { Result = new SampleSet(Frequency.FromKilohertz(1), ohms, true) });
				Assert.Equal(maximum, Convert.ToDouble(range.MaxValue));
			}
		});
	}

	/// <summary>
	/// An impedance run at offset 1.5 A and amplitude 3 A peak to peak: the dynamic-response chart
	/// shows about ten periods of the capture, the current from 0 to 3 A and the voltage following
	/// the load; "add to plot" adds the capture's pair of series and removing it takes them away.
	/// </summary>
	[Fact]
	public void AnImpedanceCaptureShowsTenPeriodsOfItsLevelsAndIsAddedToThePlot()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Impedance, settings =>
			{
				SweepChannel channel = (SweepChannel)settings;
				channel.GetHighCurrent().SetValue(ElectricCurrent.FromAmperes(1.5));
				channel.GetLowCurrent().SetValue(ElectricCurrent.FromAmperes(3));
				channel.GetFrequency().SetValue(Frequency.FromKilohertz(200));
				OneFrequency(settings);
			});
			ChartControl chart = Chart(test.TestForm.detailView, "chartDynamicResponse");
			double[] voltage = chart.Series["Voltage"].Points.Select(point => point.Values[0]).ToArray();
			double[] current = chart.Series["Current"].Points.Select(point => point.Values[0]).ToArray();
			// Ten periods of 200 kHz at 10 MHz.
			Assert.InRange(voltage.Length, 490, 510);
			Assert.InRange(current.Min(), -0.1, 0.1);
			Assert.InRange(current.Max(), 2.9, 3.1);
			// AC-coupled, the voltage swings 0.12 V, lowest where the most current is drawn.
			Assert.InRange(voltage.Max() - voltage.Min(), 0.1, 0.15);
			Assert.True(voltage[Array.IndexOf(current, current.Max())] < voltage[Array.IndexOf(current, current.Min())]);

			int series = chart.Series.Count;
			ActionRequest capture = test.GetCaptureGroups().Values.Single().Single().Value.Single();
			test.TestForm.ForwardEntryAdded(capture);
			Assert.Equal(series + 2, chart.Series.Count);
			test.TestForm.ForwardEntryRemoved(capture);
			Assert.Equal(series, chart.Series.Count);
		});
	}

	/// <summary>
	/// At 2 kHz the instrument samples more slowly than at 200 kHz: the dynamic-response chart's
	/// time axis, for the selected capture and for "add to plot", spans the ten periods, 5 ms.
	/// </summary>
	[Fact]
	public void ALowFrequencyCaptureIsPlacedByItsOwnSampleInterval()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Impedance, settings =>
			{
				((SweepChannel)settings).GetFrequency().SetValue(Frequency.FromKilohertz(2));
				OneFrequency(settings);
			});
			ChartControl chart = Chart(test.TestForm.detailView, "chartDynamicResponse");
			Assert.InRange(Convert.ToDouble(((XYDiagram)chart.Diagram).AxisX.VisualRange.MaxValue), 0.0049, 0.0051);
			Assert.InRange(chart.Series["Voltage"].Points.Last().NumericalArgument, 0.0049, 0.0051);
			test.TestForm.ForwardEntryAdded(test.GetCaptureGroups().Values.Single().Single().Value.Single());
			Assert.InRange(chart.Series.Last().Points.Last().NumericalArgument, 0.0049, 0.0051);
		});
	}

	/// <summary>
	/// After a Start of two Transient tests at different currents, the first test's voltage axis
	/// still spans its own curve, which lies below the voltage limits.
	/// </summary>
	[Fact]
	public void AfterAStartOfTwoTransientTestsTheFirstStillShowsItsCurve()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession first = Open(TestMode.Transient);
			((SweepController)first.GetCurrentDevice()).CurrentSweep().SetValue(ElectricCurrent.FromAmperes(6));
			RunTests.Add(MainForm.Current.session, TestMode.Transient).EnsureForm();
			RunTests.Run(MainForm.Current.session, MainForm.Current.session.StartRun);
			first.TestForm.RunPending();
			ChartControl chart = Chart(first.TestForm.detailView);
			double lowest = chart.Series["loadCur"].Points.Min(point => point.Values[0]);
			Assert.InRange(lowest, Convert.ToDouble(((XYDiagram)chart.Diagram).SecondaryAxesY[0].VisualRange.MinValue), 0.85);
		});
	}

	[Fact]
	public void DoubleClickingACaptureDocksItsChart()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Impedance, OneFrequency);
			TreeList list = TestProgram.Controls(TestProgram.Controls(test.TestForm).OfType<ImpedanceTreeView>().Single()).OfType<TreeList>().Single();
			System.Drawing.Point row = Enumerable.Range(0, 200).Select(y => new System.Drawing.Point(20, y)).First(point => list.CalcHitInfo(point)?.Node != null);
			typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 2, row.X, row.Y, 0) });
			ChartForm chart = Application.OpenForms.Cast<Form>().SelectMany(form => TestProgram.Controls(form).OfType<ChartForm>()).Last();
			ActionRequest capture = test.GetCaptureGroups().Values.Single().Single().Value.Single();
			Assert.Equal(2 * capture.GetLength(), Chart(chart).Series.Sum(series => series.Points.Count));
		});
	}

	[Fact]
	public void TheExportWritesOneRowPerCapture()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = RunWithTab(TestMode.Impedance, TwoFrequencies);
			var group = test.GetCaptureGroups().Values.Single();
			string file = Path.GetTempFileName();
			TestProgram.Controls(test.TestForm).OfType<ImpedanceTreeView>().Single().WriteReport(file, group);
			string[][] rows = File.ReadAllLines(file).Skip(1).Select(line => line.Split(CultureInfo.CurrentCulture.TextInfo.ListSeparator[0])).ToArray();
			Assert.Equal(group.Values.Select(step => ((SampleSet)step.Single().Result).GetMagnitude()), rows.Select(row => double.Parse(row[1], CultureInfo.CurrentCulture)));
		});
	}

	[Fact]
	public void ClosingTheTabClosesTheFormAndOpenMakesANewOne()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = Open(TestMode.Transient);
			MainForm2 form = test.TestForm;
			Assert.NotEqual(IntPtr.Zero, form.Handle);
			form.Close();
			Assert.Null(test.TestForm);
			Assert.True(form.IsDisposed);
			test.EnsureForm();
			Assert.NotSame(form, test.TestForm);
		});
	}

	[Fact]
	public void BrowsingAnOlderRunKeepsItShownWhileNewRunsArrive()
	{
		TestProgram.Run(() =>
		{
			SlamTestSession test = Open(TestMode.Transient);
			MainForm2 form = test.TestForm;
			form.AddHeaderRow(new object[] { "first" }, "first");
			form.RunPending();
			Assert.Equal("first", form.selectedKey);
			form.AddHeaderRow(new object[] { "second" }, "second");
			form.RunPending();
			Assert.Equal("second", form.selectedKey);

			TestProgram.Controls(form).OfType<TreeList>().Single().FocusedNode = TestProgram.Controls(form).OfType<TreeList>().Single().Nodes[0];
			form.AddHeaderRow(new object[] { "third" }, "third");
			form.RunPending();
			Assert.Equal("first", form.selectedKey);
			Assert.False(form.IsOverviewDown());
		});
	}
}
