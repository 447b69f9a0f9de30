/*
 * Plots sampled load current and supply voltage against time on a DevExpress chart, with red
 * constant lines marking the session's minimum and maximum voltage on a secondary Y axis.
 * ShowReadings redraws the two main series for one reading, rebuilds a stepped reference current
 * with BuildCurve, rescales the voltage axis and labels two voltage points. HandleReadingAdded and
 * HandleReadingRemoved add and drop per-reading overlay series. Axis Tags hold unit enums that the
 * label handler uses to format tick text. The constructor must finish before other methods run,
 * since it creates the chart, its named series and the limit lines.
 */
using DevExpress.XtraCharts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using UnitsNet;
using UnitsNet.Units;
public sealed class ElectricPotentialChart : DevExpress.XtraEditors.XtraUserControl, IEventRouter {
    /// <summary>
    /// Source of the session that supplies voltage limits, the current device, the device handle
    /// and the run state.
    /// </summary>
    readonly MainForm2 gui;

    /// <summary>
    /// Upper voltage limit
    /// </summary>
    public ConstantLine MaxLine;
    /// <summary>
    /// Lower voltage limit
    /// </summary>
    public ConstantLine MinLine;
    public ElectricPotentialChart(MainForm2 g) {
        gui = g;
        InitializeComponent();
        Dock = DockStyle.Fill;

        // The label handler reads these Tags as the unit of each axis: seconds on X, amperes on
        // the primary Y and volts on the secondary Y.
        GetDiagram().AxisX.Tag = DurationUnit.Second;
        GetDiagram().AxisY.Tag = ElectricCurrentUnit.Ampere;
        GetDiagram().SecondaryAxesY[0].Tag = ElectricPotentialUnit.Volt;


        ElectricPotential mima = gui.session.GetVoltageLevels().GetMinimum();
        double min = mima.Volts;
        mima = gui.session.GetVoltageLevels().GetMaximum();
        double max = mima.Volts;
        // Both lines start at the session's limits; UpdateVoltageLimits below sets them again and
        // also sets the axis range.
        MinLine = new ConstantLine("", min);
        MaxLine = new ConstantLine("", max);
        MinLine.ShowBehind = false;
        MinLine.ShowInLegend = true;
        MinLine.Color = System.Drawing.Color.Red;
        MaxLine.ShowBehind = false;
        MaxLine.ShowInLegend = true;
        MaxLine.Color = System.Drawing.Color.Red;

        // Attached to the secondary axis, so their values are in volts.
        GetDiagram().SecondaryAxesY[0].ConstantLines.AddRange(new[] { MinLine, MaxLine });

        UpdateVoltageLimits(gui.session.GetVoltageLevels());
    }

    /// <summary>
    /// First hold step of BuildCurve, and also part of the window length computed in ShowReadings
    /// and HandleReadingAdded.
    /// </summary>
    public readonly static UnitsNet.Duration BaseDuration = UnitsNet.Duration.Parse("200ns", CultureInfo.InvariantCulture);

    public XYDiagram GetDiagram()
         => plotLoad.Diagram as XYDiagram;

    /// <summary>
    /// Ignores its argument and reads the limits from the session, padding by 20% of their span on
    /// each side: min 3 V and max 5 V give a range of 2.6 V to 5.4 V.
    /// </summary>
    public void UpdateVoltageLimits(Measurement<ElectricPotential> x) {
        double max = gui.session.GetVoltageLevels().GetMaximum().Volts;
        double min = gui.session.GetVoltageLevels().GetMinimum().Volts;
        double wd = max - min;
        MaxLine.AxisValue = max;
        MinLine.AxisValue = min;
        double b1 = (min - wd * 0.2);
        double b2 = max + wd * 0.2;
        GetDiagram().SecondaryAxesY[0].VisualRange.SetMinMaxValues(b1, b2);
        GetDiagram().SecondaryAxesY[0].WholeRange.SetMinMaxValues(b1, b2);
    }
    public void HandleVoltage(Measurement<ElectricPotential> x) => UpdateVoltageLimits(x);
    /// <summary>
    /// Clears only the two measured series, on the UI thread; overlays and loadCurCopy stay.
    /// </summary>
    public void BindDataSource() {
        ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ElectricPotentialChart>(ClearSeries));
    }
    public void Clear() => BindDataSource();
    void plotLoad_CustomDrawAxisLabel(Object sender, CustomDrawAxisLabelEventArgs e) {
        // Parses the default label text as a number and re-renders it with the axis's unit enum.
        e.Item.Text = UnitHelpers.FormatQuantity((Enum)e.Item.Axis.Tag, Convert.ToDouble(e.Item.Text), 4);
    }
    /// <summary>
    /// Each ChartSample holds a time step and a current change, and the loop sums both. With min 1
    /// A, max 2 A, shoot 0.5 A, x1 100 ns and x2 1 µs, the points are (0, 3 A), (200 ns, 3 A), (300
    /// ns, 3.5 A), (1.3 µs, 3.5 A), (1.4 µs, 3 A), then a hold for the default off time.
    /// </summary>
    public void BuildCurve(UnitsNet.ElectricCurrent min, UnitsNet.ElectricCurrent max, Duration x1, ElectricCurrent shoot, Duration x2) {
        // Without this clear, each call would append a second curve.
        plotLoad.Series["loadCurCopy"].Points.Clear();
        var li = new List<ChartSample>();

        var sample = new ChartSample();
        sample.SetDuration(Duration.Zero);
        sample.SetCurrent(min + max);
        li.Add(sample);

        sample = new ChartSample();
        sample.SetDuration(BaseDuration);
        sample.SetCurrent(ElectricCurrent.Zero);
        li.Add(sample);

        sample = new ChartSample();
        sample.SetDuration(x1);
        sample.SetCurrent(shoot);
        li.Add(sample);

        sample = new ChartSample();
        sample.SetDuration(x2);
        sample.SetCurrent(ElectricCurrent.Zero);
        li.Add(sample);

        sample = new ChartSample();
        sample.SetDuration(x1);
        sample.SetCurrent(-shoot);
        li.Add(sample);

        sample = new ChartSample();
        sample.SetDuration(SlamTestSession.DefaultOffDuration);
        sample.SetCurrent(ElectricCurrent.Zero);
        li.Add(sample);

        Duration w = new Duration();
        ElectricCurrent iaa = new ElectricCurrent();
        for (int j = 0; j < li.Count; j++) {
            w += li[j].GetDuration();
            iaa += li[j].GetCurrent();
            plotLoad.Series["loadCurCopy"].Points.Add(new DevExpress.XtraCharts.SeriesPoint(w.Seconds, iaa.Amperes));
        }
    }
    public void HandleReadingUpdated(ActionRequest x) { }
    public void ApplyDisplayMode(DisplayMode mode) { }
    public void ShowSourceName(string _slamType) { }
    /// <summary>
    /// A null part only clears the chart. Readings are drawn only while the current device is a
    /// SweepController.
    /// </summary>
    public void ShowReadings(ActionRequest part, int index = -1) {
        if (part == null) {
            BindDataSource();
            return;
        }
        if (!(gui.session?.GetCurrentDevice() is SweepController)) {
            return;
        }

        var diagr = plotLoad.Diagram as XYDiagram;
        // waves[0] goes to myldps in the current pane, and waves[1] goes to loadCur on the volt
        // axis.
        DataSeries2[] waves = part.GetSeries(new IBulkProcessor[] { gui.session.GetRunState() });
        DataSeries2 yc = waves[0];
        DataSeries2 yv = waves[1];
        // Cleared before the type checks, so a reading without a CurveResult or SignalReading
        // leaves both series empty.
        plotLoad.Series["myldps"].Points.Clear();
        plotLoad.Series["loadCur"].Points.Clear();

        if (!(part.Result is CurveResult curve)) {
            return;
        }
        if (!(part.Stamp is SignalReading reading)) {
            return;
        }

        var walkthrough = reading.GetFirstDuration();
        var diaob = reading.GetThirdDuration();

        // The window time in nanoseconds is divided by 100 because samples are 100 ns apart, and 2
        // is added. A 10,000 ns window gives 102 points, capped at the sample count.
        var pnts3 = (int)Math.Min((decimal)(BaseDuration + diaob + walkthrough + diaob + SlamTestSession.DefaultOffDuration).Nanoseconds / 100m + 2m, part.Samples[0].Length);
        // Sets the X limit in seconds, 1e-7 s per sample, to match the X axis Tag.
        diagr.AxisX.VisualRange.MaxValue = pnts3 * 0.0000001d;
        var demo = new SeriesPoint[pnts3];
        var demo2 = new SeriesPoint[pnts3];
        for (var ja = 0; ja < pnts3; ja++) {
            demo[ja] = new SeriesPoint(ja * 0.0000001, yc[ja]);
            demo2[ja] = new SeriesPoint(ja * 0.0000001, yv[ja]);
        }

        plotLoad.Series["myldps"].Points.AddRange(demo);
        plotLoad.Series["loadCur"].Points.AddRange(demo2);
        // Uses 1 A unless the device handle is a CurrentProvider.
        ElectricCurrent mx = ElectricCurrent.FromAmperes(1);
        if (gui.session.GetDeviceHandle() is CurrentProvider lea) {
            mx = lea.GetLowCurrent();
        }
        BuildCurve(mx, reading.GetSecondCurrent(), diaob, reading.GetFirstCurrent(), walkthrough);

        var maxv = gui.session.GetVoltageLevels().GetMaximum().Volts;
        var minv = gui.session.GetVoltageLevels().GetMinimum().Volts;
        var wd = maxv - minv;

        MaxLine.AxisValue = maxv;
        MinLine.AxisValue = minv;

        // The range covers both the measured voltage bounds and the limits, padded by 20% of the
        // limit span.
        var b1 = Math.Min((double)yv.LowerBound, minv) - wd * 0.2d;
        var b2 = Math.Max((double)yv.UpperBound, maxv) + wd * 0.2d;

        diagr.SecondaryAxesY[0].VisualRange.SetMinMaxValues(b1, b2);
        diagr.SecondaryAxesY[0].WholeRange.SetMinMaxValues(b1, b2);
        // unm gives two sample indices and uni the voltages written beside them; earlier labels
        // are cleared first.
        var (s, l) = curve.unm;

        var (sminv, smaxv) = curve.uni;


        plotLoad.Annotations.Clear();
        // Indices must lie in 1..pnts3-1, because they index the pnts3 points just added to
        // loadCur.
        if (s > 0 && pnts3 > s) {
            plotLoad_paintPositon(s, sminv, true);
        } else {
            Logger.LogError("Skipped plotting a tick at index(0)...", string.Empty);
        }
        if (l > 0 && pnts3 > l) {
            plotLoad_paintPositon(l, smaxv, false);
        } else {
            Logger.LogError("Skipped plotting a tick at index(2)...", string.Empty);
        }
    }

    /// <summary>
    /// Anchors a text label to point "at" of loadCur; labels with head false use a -225 angle.
    /// </summary>
    void plotLoad_paintPositon(int at, ElectricPotential valupos, bool head) {
        var anno = new RelativePosition();
        var nw = plotLoad.Series["loadCur"].Points[at];
        var ww = plotLoad.Annotations.AddTextAnnotation();
        if (!head)
            anno.Angle = -225;

        ww.Text = UnitHelpers.FormatQuantity(ElectricPotentialUnit.Volt, valupos.Volts, 4);
        ww.AnchorPoint = new SeriesPointAnchorPoint(nw);
        ww.ShapePosition = anno;
        ww.Visible = true;
    }

    /// <summary>
    /// Unlike ShowReadings, passes no bulk processor and checks neither device nor Result before
    /// adding one current and one voltage overlay.
    /// </summary>
    public void HandleReadingAdded(ActionRequest x) {
        var diagr = plotLoad.Diagram as XYDiagram;
        DataSeries2[] waves = x.GetSeries(Array.Empty<IBulkProcessor>());
        DataSeries2 yc = waves[0];
        DataSeries2 yv = waves[1];
        if (!(x.Stamp is SignalReading reading)) {
            return;
        }
        var walkthrough = reading.GetFirstDuration();
        var diaob = reading.GetThirdDuration();
        var pnts3 = (int)Math.Min((decimal)(BaseDuration + diaob + walkthrough + diaob + SlamTestSession.DefaultOffDuration).Nanoseconds / 100m + 2m, x.Samples[0].Length);

        // Overlay series are named by the reading's Key, and HandleReadingRemoved builds the same
        // names to find them again, so both must change together.
        var dat1 = new Series("loadCur@" + x.Key, ViewType.Line);
        var dat2 = new Series("VofPsu@Load" + x.Key, ViewType.Line);
        if (dat1.View is LineSeriesView view1) {
            view1.Pane = diagr.Panes[0];
        }
        if (dat2.View is LineSeriesView view2) {
            view2.AxisY = diagr.SecondaryAxesY[0];
        }
        var demo = new SeriesPoint[pnts3];
        var demo2 = new SeriesPoint[pnts3];
        for (var ja = 0; ja < pnts3; ja++) {
            demo[ja] = new SeriesPoint(ja * 0.0000001, yc[ja]);
            demo2[ja] = new SeriesPoint(ja * 0.0000001, yv[ja]);
        }
        dat1.Points.AddRange(demo);
        dat2.Points.AddRange(demo2);
        plotLoad.Series.AddRange(new Series[] { dat1, dat2 });
    }
    public void HandleSourceChanged(string loadtype) { }
    /// <summary>
    /// If either name lookup gives null, neither series is removed.
    /// </summary>
    public void HandleReadingRemoved(ActionRequest part) {
        var con1 = "loadCur@" + part.Key;
        var con2 = "VofPsu@Load" + part.Key;

        var ds1 = plotLoad.Series[con1];
        var ds2 = plotLoad.Series[con2];
        if (null == ds1 || null == ds2) {
            return;
        }
        plotLoad.Series.Remove(ds1);
        plotLoad.Series.Remove(ds2);
    }
    public void HandleSourceRemoved(string fIOA_OscilloscopeCoSlLoadSelectedIndexChanged) { }
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Takes the control only to fit the ControlAction delegate; it clears the same series as
    /// ShowReadings.
    /// </summary>
    void ClearSeries(ElectricPotentialChart s) {
        plotLoad.Series["myldps"].Points.Clear();
        plotLoad.Series["loadCur"].Points.Clear();
    }

    /// <summary>
    /// Each assigned site is also passed to SiteHelper.Register.
    /// </summary>
    public override ISite Site { set { base.Site = value; SiteHelper.Register(value); } get { return base.Site; } }

    /// <summary>
    /// One step of BuildCurve: a duration and current change added to running totals, not an
    /// absolute point.
    /// </summary>
    private struct ChartSample {
        private Duration duration;
        private ElectricCurrent current;

        public Duration GetDuration() => duration;

        public void SetDuration(Duration value) {
            duration = value;
        }

        public ElectricCurrent GetCurrent() => current;

        public void SetCurrent(ElectricCurrent value) {
            current = value;
        }
    }

    #region Component Designer handling routeness
    private IContainer components = null;

    private DevExpress.XtraCharts.ChartControl plotLoad;
    /// <summary>
    /// Creates the pane ldCurr, the axis secAxis and the series myldps, loadCur and loadCurCopy,
    /// which other methods find by name, so renaming any of them breaks those lookups.
    /// </summary>
    void InitializeComponent() {
        DevExpress.XtraCharts.TextAnnotation textAnnotation1 = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint3 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition3 = new DevExpress.XtraCharts.FreePosition();
        DevExpress.XtraCharts.TextAnnotation textAnnotation2 = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint4 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition4 = new DevExpress.XtraCharts.FreePosition();
        DevExpress.XtraCharts.XYDiagram xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
        DevExpress.XtraCharts.XYDiagramPane xyDiagramPane1 = new DevExpress.XtraCharts.XYDiagramPane();
        DevExpress.XtraCharts.SecondaryAxisY secondaryAxisY1 = new DevExpress.XtraCharts.SecondaryAxisY();
        DevExpress.XtraCharts.Series series6 = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesView2 = new DevExpress.XtraCharts.LineSeriesView();
        DevExpress.XtraCharts.Series series7 = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesView3 = new DevExpress.XtraCharts.LineSeriesView();
        DevExpress.XtraCharts.Series series8 = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesView4 = new DevExpress.XtraCharts.LineSeriesView();
        plotLoad = new DevExpress.XtraCharts.ChartControl();
        ((System.ComponentModel.ISupportInitialize)(plotLoad)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series6)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series7)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series8)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView4)).BeginInit();
        SuspendLayout();
        // 
        // plotLoad
        // 
        chartAnchorPoint3.X = 482;
        chartAnchorPoint3.Y = 296;
        textAnnotation1.AnchorPoint = chartAnchorPoint3;
        textAnnotation1.AutoHeight = true;
        textAnnotation1.AutoWidth = true;
        textAnnotation1.Name = "plotLoad_coSlblErr";
        freePosition3.InnerIndents.Left = 443;
        freePosition3.InnerIndents.Top = 238;
        textAnnotation1.ShapePosition = freePosition3;
        textAnnotation1.Visible = false;
        chartAnchorPoint4.X = 342;
        chartAnchorPoint4.Y = 256;
        textAnnotation2.AnchorPoint = chartAnchorPoint4;
        textAnnotation2.AutoHeight = false;
        textAnnotation2.AutoSize = false;
        textAnnotation2.AutoWidth = false;
        textAnnotation2.Height = 26;
        textAnnotation2.Name = "plotLoad_saul1PrbvoltLbl";
        freePosition4.InnerIndents.Left = 300;
        freePosition4.InnerIndents.Top = 202;
        textAnnotation2.ShapePosition = freePosition4;
        textAnnotation2.Visible = false;
        textAnnotation2.Width = 86;
        this.plotLoad.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[] {
            textAnnotation1,
            textAnnotation2});
        this.plotLoad.AutoLayout = false;
        this.plotLoad.CacheToMemory = true;
        this.plotLoad.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;
        xyDiagram1.AxisX.GridLines.Visible = true;
        xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
        xyDiagram1.AxisX.VisualRange.Auto = false;
        xyDiagram1.AxisX.VisualRange.AutoSideMargins = false;
        xyDiagram1.AxisX.VisualRange.EndSideMargin = 0D;
        xyDiagram1.AxisX.VisualRange.MaxValueSerializable = "8000";
        xyDiagram1.AxisX.VisualRange.MinValueSerializable = "-200";
        xyDiagram1.AxisX.VisualRange.StartSideMargin = 0D;
        xyDiagram1.AxisY.VisibleInPanesSerializable = "-200";
        xyDiagram1.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagramPane1.Name = "ldCurr";
        xyDiagramPane1.PaneID = 0;
        xyDiagram1.Panes.AddRange(new DevExpress.XtraCharts.XYDiagramPane[] {
            xyDiagramPane1});
        secondaryAxisY1.Alignment = DevExpress.XtraCharts.AxisAlignment.Near;
        secondaryAxisY1.AxisID = 0;
        secondaryAxisY1.Name = "secAxis";
        secondaryAxisY1.VisibleInPanesSerializable = "-150";
        secondaryAxisY1.VisualRange.Auto = false;
        secondaryAxisY1.VisualRange.MaxValueSerializable = "8.0";
        secondaryAxisY1.VisualRange.MinValueSerializable = "0.0";
        secondaryAxisY1.WholeRange.AlwaysShowZeroLevel = false;
        secondaryAxisY1.WholeRange.Auto = false;
        secondaryAxisY1.WholeRange.MaxValueSerializable = "8.0";
        secondaryAxisY1.WholeRange.MinValueSerializable = "0.0";
        xyDiagram1.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] {
            secondaryAxisY1});
        this.plotLoad.Diagram = xyDiagram1;
        this.plotLoad.Dock = System.Windows.Forms.DockStyle.Fill;
        this.plotLoad.Legend.Name = "mylgnd";
        this.plotLoad.Location = new System.Drawing.Point(0, 0);
        this.plotLoad.Name = "plotLoad";
        series6.AllowResample = false;
        series6.Name = "myldps";
        lineSeriesView2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(80)))), ((int)(((byte)(77)))));
        lineSeriesView2.PaneName = "ldCurr";
        series6.View = lineSeriesView2;
        series7.AllowResample = false;
        series7.Name = "loadCur";
        lineSeriesView3.AxisYName = "secAxis";
        lineSeriesView3.Color = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(187)))), ((int)(((byte)(89)))));
        series7.View = lineSeriesView3;
        series8.Name = "loadCurCopy";
        lineSeriesView4.Color = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(129)))), ((int)(((byte)(189)))));
        lineSeriesView4.PaneName = "ldCurr";
        series8.View = lineSeriesView4;
        this.plotLoad.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series6,
        series7,
        series8};
        this.plotLoad.Size = new System.Drawing.Size(565, 166);
        this.plotLoad.TabIndex = 1;
        this.plotLoad.CustomDrawAxisLabel += new DevExpress.XtraCharts.CustomDrawAxisLabelEventHandler(this.plotLoad_CustomDrawAxisLabel);
        // 
        // ElectricPotentialChart
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.plotLoad);
        this.Name = "Tab_Psu";
        this.Size = new System.Drawing.Size(565, 166);
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series6)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series7)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView4)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series8)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.plotLoad)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
}
