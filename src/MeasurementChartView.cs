/*
 * Plots impedance measurements on two charts: a log-log frequency-response chart and a time-domain
 * voltage/current chart. Readings arrive through the IEventRouter handlers, and AddPoint turns
 * each result into a frequency/magnitude point while widening the shared Y range kept in curMin
 * and curMax. Per-reading waveform series are added and removed by names built from the reading's
 * frequency, and ShowReadings refills the two fixed waveform series. ApplyDisplayMode picks which
 * chart's panel is visible, and BindDataSource clears the charts on the UI thread before a new
 * run.
 */
using System;
using System.Linq;
using System.Numerics;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using UnitsNet;
using UnitsNet.Units;

public sealed partial class MeasurementChartView : XtraUserControl, IEventRouter {

    /// <summary>
    /// Running minimum and maximum of every magnitude plotted since the last ResetCharts, across
    /// all frequency-chart series. They start at the opposite extremes so the first point sets both
    /// bounds: a first magnitude of 500 gives a minimum of 100 and a maximum of 1000, and a later
    /// 50 lowers the minimum to 10.
    /// </summary>
    double curMin = double.MaxValue;
    double curMax = double.MinValue;
    private MainForm2 program;      
    private SlamTestSession activeCharacterization;       
    public SeriesViewBase PrimarySeriesView;

    public MeasurementChartView(MainForm2 program) {
        this.program = program;
        // The session is stored once here and used by UpdateTitle and HandleSourceChanged, while
        // ShowReadings reads program.session each time it runs.
        this.activeCharacterization = program.session;

        InitializeComponent();

        this.Dock = DockStyle.Fill;

        // config x,y axis for formatting
        XYDiagram xyDiagram1 = (XYDiagram)chartFrequencyResponse.Diagram;
        // These Tag values are the units that ChartDynamicResponse_CustomDrawAxisLabel formats
        // with. Each axis whose labels it draws needs an enum in its Tag, or the cast and format
        // step there has nothing to use.
        xyDiagram1.AxisX.Tag = FrequencyUnit.Hertz;
        xyDiagram1.AxisY.Tag = ElectricResistanceUnit.Ohm;

        // config x,y axis for formatting
        XYDiagram xyDiagram2 = (XYDiagram)chartDynamicResponse.Diagram;
        xyDiagram2.AxisX.Tag = DurationUnit.Second;
        xyDiagram2.AxisY.Tag = ElectricPotentialUnit.Volt;
        xyDiagram2.SecondaryAxesY[0].Tag = ElectricCurrentUnit.Ampere;

        // Exposes the view of the designer's "Series 1" on the frequency chart.
        PrimarySeriesView = chartFrequencyResponse.Series[0].View;
        chartFrequencyResponse.LegendItemChecked += ChartControl_LegendItemChecked;

        chartDynamicResponse.CustomDrawAxisLabel += ChartDynamicResponse_CustomDrawAxisLabel;

    }

    public void HandleVoltage(Measurement<ElectricPotential> message) { }

    public void HandleReadingUpdated(ActionRequest sender) {

        // The update may come from a non-UI thread, so the point is added inside the UI-thread
        // callback and the chart is then invalidated to redraw.
        ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MeasurementChartView>(view => {
            AddPoint(chartFrequencyResponse.Series["Series 1"], sender);

            this.chartFrequencyResponse.Invalidate();

        }));
    }

    /// <summary>
    /// Takes the X value from ratio.Weight for a ComplexRatio result and from the frequency in
    /// hertz for a SampleSet result. Y is the impedance magnitude in both cases. Results of any
    /// other type add nothing.
    /// </summary>
    private void AddPoint(Series series, ActionRequest sender) {
        XYDiagram diagram = (XYDiagram)chartFrequencyResponse.Diagram;
        ComplexRatio ratio = sender.Result as ComplexRatio;
        if (ratio != null) {                    
            // update the magnitude plot min and max
            Complex impedance = ratio.Evaluate();
            if (curMin > impedance.Magnitude) {
                curMin = impedance.Magnitude;
                diagram.AxisY.WholeRange.MinValue = NextDecade(curMin);
            }
            if (curMax < impedance.Magnitude) {
                curMax = impedance.Magnitude;
                // The maximum is one decade above NextDecade, so a magnitude of 500 sets the
                // maximum to 1000.
                diagram.AxisY.WholeRange.MaxValue = NextDecade(curMax) * 10;

            }
            series.Points.Add(new SeriesPoint(ratio.Weight, impedance.Magnitude) );
        }
        else if (sender.Result is SampleSet) {
            SampleSet sampleSet = (SampleSet)sender.Result;
            if (curMin > sampleSet.GetImpedance()) {
                curMin = sampleSet.GetImpedance();
                diagram.AxisY.WholeRange.MinValue = NextDecade(curMin);
            }
            if (curMax < sampleSet.GetImpedance()) {
                curMax = sampleSet.GetImpedance();
                diagram.AxisY.WholeRange.MaxValue = NextDecade(curMax) * 10;
            }
            series.Points.Add(new SeriesPoint(sampleSet.GetFrequency().Hertz, sampleSet.GetImpedance()));
        }
    }

    public void BindDataSource() {
        // ResetCharts touches chart series, so it runs through the same UI-thread helper as point
        // updates.
        ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MeasurementChartView>(ResetCharts));
    }

    /// <summary>
    /// Returns a power-of-ten bound used for the logarithmic Y range. Above 1 it returns the largest
    /// decade, from 1 upward, that the value exceeds, so 500 gives 100 and 5 gives 1. At or below 1
    /// it returns the first of 0.1, 0.01 and so on that the value exceeds, so 0.05 gives 0.01.
    /// </summary>
    private double NextDecade(double value) {
        if (value > 1) {
            for (int i = 100000000; i >= 1; i = i / 10) {
                if (value > i) {
                    return i;
                }
            }
        } else {
            for (int i = 10; i < 1000000000; i = i * 10) {
                double scaledValue = 1d / i;
                if (value > scaledValue) {
                    return scaledValue;
                }
            }

        }
        // Reached only at or below 1e-8, or for values that fail every comparison such as NaN.
        // Values above 1 always return at least 1 because they exceed the last step of the upper
        // loop.
        return 0;
    }

    void ChartDynamicResponse_CustomDrawAxisLabel(object sender, CustomDrawAxisLabelEventArgs e)
    {
        // Shared by both charts. The designer attaches it to the frequency chart and the
        // constructor attaches it to the dynamic chart. The default label text is parsed back to a
        // number and reformatted to four significant digits in the unit stored in the axis Tag.
        e.Item.Text = UnitHelpers.FormatQuantity((Enum)e.Item.Axis.Tag, Convert.ToDouble(e.Item.Text), 4);
    }

    /// <summary>
    /// Checking or unchecking the legend entry of the series at position 29 gives every series
    /// before it the same visibility. The loop returns on reaching that position, so that series
    /// and any later ones keep their own state.
    /// </summary>
    private void ChartControl_LegendItemChecked(object sender, LegendItemCheckedEventArgs e)
    {
        Series s = e.CheckedElement as Series;
        if (s != null && chartFrequencyResponse.Series.IndexOf(s) == 29)
        {
            for (int i = 0; i < chartFrequencyResponse.Series.Count; i++)
            {
                if (i >= 29)
                    return;
                chartFrequencyResponse.Series[i].Visible = e.NewCheckState;
            }
        }
    }        

    public void ApplyDisplayMode(DisplayMode state)
    {
        switch (state)
        {
            // Values other than these two leave the current panel visibility unchanged.
            case DisplayMode.Simulation:
                splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel1;
                break;
            case DisplayMode.Actual:
                splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel2;
                break;
        }
    }

    public void UpdateTitle(MeasurementController controller) {
        if (controller == null)
            return;
        ((Title)chartFrequencyResponse.Titles[0]).Text = String.Empty;

        CaptureGroup<IDateStamped, ActionRequest> calculations;
        if (program.selectedKey == null || !this.activeCharacterization.GetCaptureGroups().TryGetValue(program.selectedKey, out calculations))
            return;

        // Only the first request of the first captured entry in the selected group supplies the
        // phase, resistance and reactance shown in the title.
        var iterationValues = calculations.Values.FirstOrDefault()?.FirstOrDefault();

        if (iterationValues != null) {
            if (iterationValues.Source is ImpedanceEntry calculated) {
                ((Title)chartFrequencyResponse.Titles[0]).Text = StringResolver.GetString(-1079654250) + program.selectedKey +
                    StringResolver.GetString(-1079654236) + calculated.GetTargetPhase() +
                    StringResolver.GetString(-1079756343) + string.Format(StringResolver.GetString(-1079654322), calculated.GetResistance(), calculated.GetReactance());
            }
        }
    }

    public void HandleReadingAdded(ActionRequest sample) {
        XYDiagram diagram = (XYDiagram)chartDynamicResponse.Diagram;
        // Index 0 of the returned series holds voltage and index 1 holds current.
        DataSeries2[] state = sample.GetSeries(Array.Empty<IBulkProcessor>());
        DataSeries2 Voltage = state[0];
        DataSeries2 Current = state[1];

        ComplexRatio ratio = sample.Result as ComplexRatio;
        if (ratio == null)
            return;
        if (!(sample.Source is ImpedanceEntry entry))
            return;

        // The sample count covers ten periods at PeriodCount samples per second, plus 2. For
        // example, 1 kHz at 10,000,000 samples per second gives 0.001 * 1e7 * 10 + 2 = 100,002
        // samples. The count is capped at the captured length.
        double timePerSample = 1d / entry.GetFrequency().Hertz * sample.PeriodCount * 10d + 2d;
        int numSamples = (int)Math.Min(timePerSample, sample.Samples[0].Length);

        // HandleReadingRemoved rebuilds these exact names to find the pair again, so both name
        // formats must stay identical.
        Series seriesVoltage = new Series("Voltage @ " + UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, ratio.Weight, 4), ViewType.Line);
        Series seriesCurrent = new Series("Current @ " + UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, ratio.Weight, 4), ViewType.Line);

        LineSeriesView voltageView = seriesVoltage.View as LineSeriesView;
        if (voltageView != null)
        {
            // Voltage is drawn in the first pane. Current uses the secondary Y axis, which is
            // tagged in amperes in the constructor.
            voltageView.Pane = diagram.Panes[0];
        }
        LineSeriesView currentView = seriesCurrent.View as LineSeriesView;
        if (currentView != null)
        {
            currentView.AxisY = diagram.SecondaryAxesY[0];
        }

        SeriesPoint[] VoltagePts = new SeriesPoint[numSamples];
        SeriesPoint[] CurrentPts = new SeriesPoint[numSamples];
        // Points are placed the capture's sample interval (Settings.SampleInterval, in µs) apart on
        // the X axis, which is tagged in seconds.
        double interval = sample.Settings.SampleInterval * 1e-06;
        for (int i = 0; i < numSamples; i++)
        {
            VoltagePts[i] = new SeriesPoint(i * interval, Voltage[i]);
            CurrentPts[i] = new SeriesPoint(i * interval, Current[i]);
        }
        seriesVoltage.Points.AddRange(VoltagePts);
        seriesCurrent.Points.AddRange(CurrentPts);
        chartDynamicResponse.Series.AddRange(new Series[] { seriesVoltage, seriesCurrent });
    }

    public void HandleSourceChanged(string batch)
    {
        CaptureGroup<IDateStamped, ActionRequest> group;
        if (!this.activeCharacterization.GetCaptureGroups().TryGetValue(batch, out group))
            return;

        Series series = new Series(batch, ViewType.Line);
        LineSeriesView view = series.View as LineSeriesView;
        if (view != null)
        {
            view.LineMarkerOptions.Kind = DevExpress.XtraCharts.MarkerKind.Diamond;
            view.LineMarkerOptions.Size = 5;
            view.MarkerVisibility = DevExpress.Utils.DefaultBoolean.True;
        }
        // Each entry contributes one point from its first request. The points go through AddPoint,
        // so a batch added here also widens curMin and curMax.
        foreach (var item in group)
        {
            AddPoint(series, item.Value.First());
        }
        chartFrequencyResponse.Series.Add(series);
    }

    public void HandleReadingRemoved(ActionRequest sample)
    {
        ComplexRatio ratio = sample.Result as ComplexRatio;
        if (ratio == null)
            return;

        string voltageName = "Voltage @ " + UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, ratio.Weight, 4);
        string currentName = "Current @ " + UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, ratio.Weight, 4);
        Series seriesVoltage = chartDynamicResponse.Series[voltageName];
        Series seriesCurrent = chartDynamicResponse.Series[currentName];
        if (seriesVoltage == null || seriesCurrent == null)
            return;

        chartDynamicResponse.Series.Remove(seriesVoltage);
        chartDynamicResponse.Series.Remove(seriesCurrent);
    }

    public void HandleSourceRemoved(string batch)
    {
        // Series are looked up by name, so this relies on HandleSourceChanged having named the
        // series after the same batch string.
        Series series = chartFrequencyResponse.Series[batch];
        if (series != null)
        {
            chartFrequencyResponse.Series.Remove(series);
        }
    }

    public void ShowSourceName(string batch)
    {
    }

    public void ShowReadings(ActionRequest sample, int index = -1)
    {
        // The fixed series are cleared before the checks, so a null sample or a device that is not
        // a SweepChannel leaves both series empty.
        chartDynamicResponse.Series["Voltage"].Points.Clear();
        chartDynamicResponse.Series["Current"].Points.Clear();
        if (sample == null || !(program.session?.GetCurrentDevice() is SweepChannel))
            return;

        XYDiagram diagram = (XYDiagram)chartDynamicResponse.Diagram;
        DataSeries2[] state = sample.GetSeries(Array.Empty<IBulkProcessor>());
        DataSeries2 Voltage = state[0];
        DataSeries2 Current = state[1];

        if (sample.Source is ImpedanceEntry entry)
        {
            int numSamples = (int)Math.Min(1d / entry.GetFrequency().Hertz * sample.PeriodCount * 10d + 2d, sample.Samples[0].Length);
            // The visible X range is fitted to the plotted span, so numSamples points end at
            // numSamples sample intervals.
            double interval = sample.Settings.SampleInterval * 1e-06;
            // For example, 100,002 samples at 1e-7 s per sample end the visible range at about
            // 0.01 s.
            diagram.AxisX.VisualRange.MaxValue = numSamples * interval;

            SeriesPoint[] VoltagePts = new SeriesPoint[numSamples];
            SeriesPoint[] CurrentPts = new SeriesPoint[numSamples];
            for (int i = 0; i < numSamples; i++)
            {
                VoltagePts[i] = new SeriesPoint(i * interval, Voltage[i]);
                CurrentPts[i] = new SeriesPoint(i * interval, Current[i]);
            }
            chartDynamicResponse.Series["Voltage"].Points.AddRange(VoltagePts);
            chartDynamicResponse.Series["Current"].Points.AddRange(CurrentPts);
        }
    }

    private void ResetCharts(MeasurementChartView view)
    {
        // Only the designer's first frequency series and the two fixed waveform series are
        // cleared. Series added by HandleSourceChanged or HandleReadingAdded stay in place until
        // their remove handlers run.
        curMin = double.MaxValue;
        curMax = double.MinValue;
        chartFrequencyResponse.Series[0].Points.Clear();
        chartDynamicResponse.Series["Voltage"].Points.Clear();
        chartDynamicResponse.Series["Current"].Points.Clear();
    }
}
