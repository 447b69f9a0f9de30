/*
 * Shows voltage-sweep data in two views: a surface view hosted in an ElementHost takes one point
 * per reading, and a DevExpress line chart shows the rising and falling traces of a single
 * reading. Start and target levels are read from the owner's session each time they are needed.
 * They place two constant lines and set the range of the secondary Y axis. The two radio groups
 * choose the aggregate mode and the channel, and changing either one calls RedrawSource, which
 * replots the owner's selected capture group through PlotReading. ApplyDisplayMode picks which
 * split panels are visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ChartViews;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;

public sealed class VoltageChartControl : DevExpress.XtraEditors.XtraUserControl, IEventRouter
{
    /// <summary>
    /// Created in the constructor on the secondary Y axis; UpdateVoltageLevels and ShowReadings
    /// move them through AxisValue, so both must exist before those run.
    /// </summary>
    public ConstantLine MinLine;
    public ConstantLine MaxLine;

    /// <summary>
    /// Supplies session and selectedKey; both are read on every use rather than cached here.
    /// </summary>
    MainForm2 owner;

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.SplitContainerControl splitContainerControl5;
    private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
    private DevExpress.XtraCharts.ChartControl chartControl;
    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
    private DevExpress.XtraTab.XtraTabPage thresholdsPg;
    private DevExpress.XtraEditors.GroupControl channelGroup;
    private DevExpress.XtraEditors.RadioGroup channelRadioGroup;
    private DevExpress.XtraEditors.GroupControl distanceUnitGroup;
    private DevExpress.XtraEditors.RadioGroup distanceUnitsComboBoxEdit;
    private System.Windows.Forms.Integration.ElementHost elementHost1;
    private SurfaceChartView chartDataProxy;

    /// <summary>
    /// InitializeComponent must run first, because the diagram, axes and chartDataProxy it creates
    /// are used by the rest of this constructor.
    /// </summary>
    public VoltageChartControl(MainForm2 mainForm)
    {
        this.owner = mainForm;
        InitializeComponent();
        this.Dock = System.Windows.Forms.DockStyle.Fill;
        this.chartControl.CustomDrawAxisLabel += new CustomDrawAxisLabelEventHandler(OnCustomDrawAxisLabel);

        // Each axis Tag holds a unit enum that OnCustomDrawAxisLabel casts to Enum, so any axis
        // drawn without a Tag would fail there.
        XYDiagram xyDiagram = this.chartControl.Diagram as XYDiagram;
        xyDiagram.AxisX.Tag = UnitsNet.Units.DurationUnit.Second;
        xyDiagram.AxisY.Tag = UnitsNet.Units.ElectricCurrentUnit.Ampere;
        xyDiagram.SecondaryAxesY[0].Tag = UnitsNet.Units.ElectricPotentialUnit.Volt;

        UnitsNet.ElectricPotential startingValue = this.owner.session.GetVoltageLevels().GetStartLevel();
        double startValueValue = startingValue.Volts;
        UnitsNet.ElectricPotential percent80 = this.owner.session.GetVoltageLevels().GetTargetLevel();
        double percent80value = percent80.Volts;

        MinLine = new ConstantLine(StringResolver.GetString(-1079652354), startValueValue);
        MaxLine = new ConstantLine(StringResolver.GetString(-1079652364), percent80value);
        MinLine.ShowBehind = false;
        MinLine.ShowInLegend = true;
        MinLine.Color = System.Drawing.Color.Red;
        MaxLine.ShowBehind = false;
        MaxLine.ShowInLegend = true;
        MaxLine.Color = System.Drawing.Color.Red;
        xyDiagram.SecondaryAxesY[0].ConstantLines.AddRange(new ConstantLine[] { MinLine, MaxLine });

        // Runs after MinLine and MaxLine exist, because it sets their AxisValue.
        UpdateVoltageLevels(this.owner.session.GetVoltageLevels());
        distanceUnitsComboBoxEdit.SelectedIndex = 0;
        channelRadioGroup.SelectedIndex = 0;
        // Starts with the options panel collapsed, so only the chart side shows.
        splitContainerControl5.Collapsed = true;
        splitContainerControl5.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
    }

    /// <summary>
    /// The levels argument is not read; start, zero and target come again from the session.
    /// Example: start 2 V, target 10 V gives range 8, and the secondary axis spans 2 - 1.6 = 0.4 V
    /// to 10 + 1.6 = 11.6 V.
    /// </summary>
    public void UpdateVoltageLevels(Measurement<UnitsNet.ElectricPotential> levels)
    {
        XYDiagram xyDiagram = this.chartControl.Diagram as XYDiagram;
        UnitsNet.ElectricPotential percent80 = this.owner.session.GetVoltageLevels().GetTargetLevel();
        double percent80value = percent80.Volts;

        UnitsNet.ElectricPotential zeroLevel = this.owner.session.GetVoltageLevels().GetZeroLevel();

        UnitsNet.ElectricPotential startingValue = this.owner.session.GetVoltageLevels().GetStartLevel();
        double startValueValue = startingValue.Volts;

        double zeroLevelValue = zeroLevel.Volts;
        double range = percent80value - startValueValue;

        MaxLine.AxisValue = percent80value;
        MinLine.AxisValue = startValueValue;

        double startlevel = startValueValue - range * 0.2;
        double endLevel = percent80value + range * 0.2;

        xyDiagram.SecondaryAxesY[0].VisualRange.SetMinMaxValues(startlevel, endLevel);
        xyDiagram.SecondaryAxesY[0].WholeRange.SetMinMaxValues(startlevel, endLevel);

        chartDataProxy.ApplyGradient(startValueValue, zeroLevelValue, percent80value);
    }

    /// <summary>
    /// The label text is parsed back to a double with the current culture, then reformatted in the
    /// unit stored in the axis Tag.
    /// </summary>
    void OnCustomDrawAxisLabel(object sender, CustomDrawAxisLabelEventArgs e)
    {
        e.Item.Text =
            UnitHelpers.FormatQuantity((Enum)e.Item.Axis.Tag, Convert.ToDouble(e.Item.Text), 4);
    }

    /// <summary>
    /// Readings without a BatchItem sample or SerializedSignal metrics are skipped. The radio
    /// indices are cast directly to AggregateMode and ChannelB, so item order in each group must
    /// match those enum values.
    /// </summary>
    public void PlotReading(ActionRequest reading)
    {
        if (reading.Sample is BatchItem sample)
        {
            if (reading.Metrics is SerializedSignal metrics)
            {
                chartDataProxy.AddPoint(sample.GetSampleRate().Hertz, sample.GetLoadPercentage().Percent, metrics.Aggregate((AggregateMode)distanceUnitsComboBoxEdit.SelectedIndex, (ChannelB)channelRadioGroup.SelectedIndex));
            }
        }
    }

    /// <summary>
    /// Clearing is marshalled to the UI thread, so this can be called from another thread.
    /// </summary>
    public void BindDataSource()
    {
        ControlExtensions.InvokeOnUiThread<VoltageChartControl>(this, new ControlExtensions.ControlAction<VoltageChartControl>(ClearSeries));
    }

    /// <summary>
    /// Anchors a voltage label to the point at index in the series that ShowReadings fills with
    /// falling points. An angle of -20 places the label for a rising point, and -225 places it for
    /// a falling one. Callers keep index inside the series.
    /// </summary>
    private void addPointAnnotations(int index, UnitsNet.ElectricPotential level, bool isAbove)
    {
        RelativePosition pos = new RelativePosition();

        SeriesPoint sp = chartControl.Series[StringResolver.GetString(-1079648858)]
             .Points[index];
        var ann = chartControl.Annotations.AddTextAnnotation();
        if (!isAbove)
            pos.Angle = -225;
        else
            pos.Angle = -20;

        ann.Text = UnitHelpers.FormatQuantity(UnitsNet.Units.ElectricPotentialUnit.Volt, level.Volts, 4);
        ann.AnchorPoint = new SeriesPointAnchorPoint(sp);
        ann.ShapePosition = pos;
        ann.Visible = true;
    }
    private void addCurrentCoordinates(UnitsNet.ElectricCurrent disruptionCurrentcurrent,
        UnitsNet.Duration disruptionCurrenttime,
        UnitsNet.ElectricCurrent setCurrent,
        UnitsNet.Duration setCurrenttime)
    {
    }

    /// <summary>
    /// Panel1 of splitContainerControl1 hosts the surface view and Panel2 hosts the line chart.
    /// "on" shows the line chart alone with no options panel. Every other mode shows the surface
    /// view with the options panel.
    /// </summary>
    public void ApplyDisplayMode(DisplayMode mode)
    {
        if (mode == DisplayMode.on)
        {
            splitContainerControl5.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel2;
            return;
        }
        if (mode == (DisplayMode.autoReset))
        {
            splitContainerControl5.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
            splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
            return;
        }
        splitContainerControl5.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Both;
        splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel1;
    }

    /// <summary>
    /// A null source clears both views; any other source replots that capture group.
    /// </summary>
    public void ShowSourceName(string source)
    {
        if (source == null)
            BindDataSource();
        else
            RedrawSource(source);
    }
    /// <summary>
    /// Returns early unless the current device is SweepSettings2 and reading is non-null. Process
    /// returns the rising trace at index 0 and the falling trace at index 1.
    /// </summary>
    public void ShowReadings(ActionRequest reading, int i = -1)
    {
        if (!(owner.session?.GetCurrentDevice() is SweepSettings2)) return;
        if (reading == null) return;

        XYDiagram xy = this.chartControl.Diagram as XYDiagram;
        var rv = reading.Process(new IBulkProcessor[] { owner.session.GetRunState() });
        var risingPoints = rv[0];
        var fallingPoints = rv[1];
        // Both series are emptied before the type check, so a reading without matching metrics
        // leaves the chart blank.
        this.chartControl.Series[StringResolver.GetString(-1079653649)].Points.Clear();
        this.chartControl.Series[StringResolver.GetString(-1079648858)].Points.Clear();

        if (reading.Metrics is SerializedSignal metrics && reading.Sample is BatchItem sample) {
        #region create time domain

        double Ncorrect = 1f;
        UnitsNet.Frequency sampleRateForChart = sample.GetSampleRate();
        UnitsNet.Duration diruptioncoorindatesminimumupperclamptime = UnitsNet.Duration.FromSeconds(Ncorrect / sampleRateForChart.Hertz); 

        UnitsNet.Duration hysteresisTime = SlamTestSession.DefaultOnDuration + diruptioncoorindatesminimumupperclamptime + SlamTestSession.DefaultOffDuration;

        // Points are 100 ns apart. Example: a 10 µs window is 10000 ns / 100 + 2 = 102 points,
        // capped at the length of channel 0, and the X axis ends at 10.2 µs.
        var rangecount = (int)Math.Min((decimal)hysteresisTime.Nanoseconds / 100 + 2, (decimal)reading.Channels[0].Length);
        
        xy.AxisX.VisualRange.MaxValue = rangecount * 100e-9;

        var risingpoints = new SeriesPoint[rangecount];
        var fallingpoints = new SeriesPoint[rangecount];

        for (int _ = 0; _ < rangecount; _++)
        {
            risingpoints[_] = new SeriesPoint(_ * 100e-9, new double[] { risingPoints[_ ] });
            fallingpoints[_] = new SeriesPoint(_ * 100e-9, new double[] { fallingPoints[_] });
        }

        this.chartControl.Series[StringResolver.GetString(-1079653649)].Points.AddRange(risingpoints.ToArray());
        this.chartControl.Series[StringResolver.GetString(-1079648858)].Points.AddRange(fallingpoints.ToArray());

        addCurrentCoordinates(sample.GetDisruptionCurrent(),
                    UnitsNet.Duration.Parse(StringResolver.GetString(-1079652470), CultureInfo.InvariantCulture),
                    sample.GetSetCurrent(), diruptioncoorindatesminimumupperclamptime);

        #endregion 

        UnitsNet.ElectricPotential targetLevel = this.owner.session.GetVoltageLevels().GetTargetLevel();
        var percent80value = targetLevel.Volts;
        var startingValue = this.owner.session.GetVoltageLevels().GetStartLevel().Volts;

        // Despite its name, this holds the span between target and start, and it sets the 20%
        // margin. Example: start 2 V, target 10 V, falling data from 1 V to 11 V gives an axis
        // from -0.6 V to 12.6 V.
        double percent95 = percent80value - startingValue;
        MaxLine.AxisValue = percent80value;
        MinLine.AxisValue = startingValue;

        double minrange = Math.Min(fallingPoints.Minimum, startingValue);
        double maxrange = Math.Max(fallingPoints.Maximum, percent80value);

        double startlevel = minrange - percent95 * 0.2;
        double endLevel = maxrange + percent95 * 0.2;
        xy.SecondaryAxesY[0].VisualRange.SetMinMaxValues(startlevel, endLevel);
        xy.SecondaryAxesY[0].WholeRange.SetMinMaxValues(startlevel, endLevel);

        //segment graph 
        if (i == -1)
            i = 0;
        // An i of -1 selects the first pair. With no pairs, old annotations are cleared and
        // nothing is marked; otherwise i must index both IndexPairs and VoltageSamples.
        if (metrics.IndexPairs.Length == 0) { this.chartControl.Annotations.Clear(); return; }
        var (actualRisingPts, actualFallingPts) = metrics.IndexPairs[i];
        var (risingCoordinate, fallingCoordinate) = metrics.VoltageSamples[i];

        this.chartControl.Annotations.Clear();

        // The index must lie strictly between 0 and rangecount to fall on a plotted point;
        // otherwise an error is logged and no label is drawn.
        if (actualRisingPts > 0 && rangecount > actualRisingPts)
            this.addPointAnnotations(actualRisingPts, risingCoordinate, true);
        else { Logger.LogError(StringResolver.GetString(-1079652451), string.Empty); }

        if (actualFallingPts > 0 && rangecount > actualFallingPts)
            this.addPointAnnotations(actualFallingPts, fallingCoordinate, false);
        else { Logger.LogError(StringResolver.GetString(-1079652422), string.Empty); }
    }
    }
    void OnAggregateModeChanged(object sender, EventArgs e)
    {
        RedrawSource(owner.selectedKey);
    }

    /// <summary>
    /// A null key or a key missing from the capture groups leaves the view unchanged. Otherwise
    /// points are reset, the log scale is set from the first group key cast to BatchItem, and every
    /// reading is plotted. An exception ends the loop and keeps the points plotted so far.
    /// </summary>
    private void RedrawSource(string key)
    {
        if (key == null) return;
        if (owner.session.GetCaptureGroups().TryGetValue(key, out var dt)) {
            chartDataProxy.ResetPoints();
            chartDataProxy.ApplyLogScale((BatchItem)dt.ElementAt(0).Key);
            try
            {
                foreach (IReadOnlyCollection<ActionRequest> child in dt.Values)
                {
                    for (int redrawChartsIndex = 0; redrawChartsIndex < child.Count; redrawChartsIndex++)
                    {
                        PlotReading(child.ElementAt(redrawChartsIndex));
                    }
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// These IEventRouter members do nothing here; this control draws only through its public
    /// methods such as ShowReadings, PlotReading and ShowSourceName.
    /// </summary>
    public void HandleReadingAdded(ActionRequest reading) { }
    public void HandleSourceChanged(string source) { }
    public void HandleReadingRemoved(ActionRequest reading) { }

    public void HandleSourceRemoved(string source) { }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Acts on this instance and ignores the control argument. It clears the surface view and the
    /// rising and falling series; the third series is left as it is.
    /// </summary>
    void ClearSeries(VoltageChartControl control)
    {
        chartDataProxy.ResetPoints();
        this.chartControl.Series[StringResolver.GetString(-1079653649)].Points.Clear();
        this.chartControl.Series[StringResolver.GetString(-1079648858)].Points.Clear();
    }

    /// <summary>
    /// Besides storing the site, the setter registers it with SiteHelper.
    /// </summary>
    public override ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.RegisterSite(value);
        }
        get
        {
            return base.Site;
        }
    }
    /// <summary>
    /// Builds the layout. splitContainerControl5 holds a vertical split of surface host and chart
    /// in Panel1, and the options tab in the fixed, collapsible Panel2. There are three line
    /// series, and the falling one is bound to the secondary axis. Both radio groups redraw the
    /// selected source when their selection changes.
    /// </summary>
    void InitializeComponent()
    {
        var annotation1 = new TextAnnotation();
        var chartAnchorPoint1 = new ChartAnchorPoint();
        var freePosition1 = new FreePosition();
        var annotation2 = new TextAnnotation();
        var chartAnchorPoint2 = new ChartAnchorPoint();
        var freePosition2 = new FreePosition();
        var diagram1 = new XYDiagram();
        var xyDiagramPane1 = new XYDiagramPane();
        var secondaryAxisY1 = new SecondaryAxisY();
        var series1 = new Series();
        var lineSeriesView1 = new LineSeriesView();
        var series2 = new Series();
        var lineSeriesView2 = new LineSeriesView();
        var series3 = new Series();
        var lineSeriesView3 = new LineSeriesView();
        this.splitContainerControl5 = new DevExpress.XtraEditors.SplitContainerControl();
        this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
        this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
        this.chartDataProxy = new SurfaceChartView();
        this.chartControl = new DevExpress.XtraCharts.ChartControl();
        this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
        this.thresholdsPg = new DevExpress.XtraTab.XtraTabPage();
        this.channelGroup = new DevExpress.XtraEditors.GroupControl();
        this.channelRadioGroup = new DevExpress.XtraEditors.RadioGroup();
        this.distanceUnitGroup = new DevExpress.XtraEditors.GroupControl();
        this.distanceUnitsComboBoxEdit = new DevExpress.XtraEditors.RadioGroup();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5.Panel1)).BeginInit();
        this.splitContainerControl5.Panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5.Panel2)).BeginInit();
        this.splitContainerControl5.Panel2.SuspendLayout();
        this.splitContainerControl5.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
        this.splitContainerControl1.Panel1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
        this.splitContainerControl1.Panel2.SuspendLayout();
        this.splitContainerControl1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.chartControl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(annotation1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(annotation2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(diagram1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
        this.xtraTabControl1.SuspendLayout();
        this.thresholdsPg.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.channelGroup)).BeginInit();
        this.channelGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.channelRadioGroup.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.distanceUnitGroup)).BeginInit();
        this.distanceUnitGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.distanceUnitsComboBoxEdit.Properties)).BeginInit();
        this.SuspendLayout();
        #region splitContainerControl5 
        this.splitContainerControl5.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
        this.splitContainerControl5.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
        splitContainerControl5.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainerControl5.Location = new System.Drawing.Point(0, 0);
        this.splitContainerControl5.Name = StringResolver.GetString(-1079652522);
        // 
        // splitContainerControl5.Panel1
        // 
        this.splitContainerControl5.Panel1.Controls.Add(this.splitContainerControl1);
        this.splitContainerControl5.Panel1.Text = StringResolver.GetString(-1079654542);
        // 
        // splitContainerControl5.Panel2
        // 
        this.splitContainerControl5.Panel2.Controls.Add(this.xtraTabControl1);
        this.splitContainerControl5.Panel2.Text = StringResolver.GetString(-1079654651);
        this.splitContainerControl5.Size = new System.Drawing.Size(565, 203);
        this.splitContainerControl5.SplitterPosition = 184;
        this.splitContainerControl5.TabIndex = 3;
        #endregion
        #region splitContainerControl1
        this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainerControl1.Horizontal = false;
        this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
        this.splitContainerControl1.Name = StringResolver.GetString(-1079652487);
        // 
        // splitContainerControl1.Panel1
        // 
        this.splitContainerControl1.Panel1.Controls.Add(this.elementHost1);
        this.splitContainerControl1.Panel1.Text = StringResolver.GetString(-1079654542);
        // 
        // splitContainerControl1.Panel2
        // 
        this.splitContainerControl1.Panel2.Controls.Add(this.chartControl);
        this.splitContainerControl1.Panel2.Text = StringResolver.GetString(-1079654651);
        this.splitContainerControl1.PanelVisibility = DevExpress.XtraEditors.SplitPanelVisibility.Panel2;
        this.splitContainerControl1.Size = new System.Drawing.Size(371, 203);
        this.splitContainerControl1.SplitterPosition = 0;
        this.splitContainerControl1.TabIndex = 1;
        #endregion
        #region elementHost1 User Control Area
        // 
        // elementHost1
        // 
        this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.elementHost1.Location = new System.Drawing.Point(0, 0);
        this.elementHost1.Name = StringResolver.GetString(-1079652580);
        this.elementHost1.Size = new System.Drawing.Size(0, 0);
        this.elementHost1.TabIndex = 0;
        this.elementHost1.Text = StringResolver.GetString(-1079652580);
        this.elementHost1.Child = this.chartDataProxy;
        #endregion
        #region chartControl 
        // 
        // annotation1
        // 
        chartAnchorPoint1.X = 482;
        chartAnchorPoint1.Y = 296;
        annotation1.AnchorPoint = chartAnchorPoint1;
        annotation1.AutoHeight = true;
        annotation1.AutoWidth = true;
        annotation1.Name = StringResolver.GetString(-1079653663);
        freePosition1.InnerIndents.Left = 443;
        freePosition1.InnerIndents.Top = 238;
        annotation1.ShapePosition = freePosition1;
        annotation1.Visible = false;
        // 
        // annotation2
        // 
        chartAnchorPoint2.X = 342;
        chartAnchorPoint2.Y = 256;
        annotation2.AnchorPoint = chartAnchorPoint2;
        annotation2.AutoHeight = false;
        annotation2.AutoSize = false;
        annotation2.AutoWidth = false;
        annotation2.Height = 26;
        annotation2.Name = StringResolver.GetString(-1079653746);
        freePosition2.InnerIndents.Left = 300;
        freePosition2.InnerIndents.Top = 202;
        annotation2.ShapePosition = freePosition2;
        annotation2.Visible = false;
        annotation2.Width = 86;
        // 
        // chartControl
        // 
        this.chartControl.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[] {
        annotation1,
        annotation2});
        this.chartControl.AutoLayout = false;
        this.chartControl.CacheToMemory = true;
        this.chartControl.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;
        // 
        // Diagram
        // 
        diagram1.AxisX.GridLines.Visible = true;
        diagram1.AxisX.VisibleInPanesSerializable = StringResolver.GetString(-1079653733);
        diagram1.AxisX.VisualRange.Auto = false;
        diagram1.AxisX.VisualRange.AutoSideMargins = false;
        diagram1.AxisX.VisualRange.EndSideMargin = 0D;
        diagram1.AxisX.VisualRange.MaxValueSerializable = StringResolver.GetString(-1079653744);
        diagram1.AxisX.VisualRange.MinValueSerializable = StringResolver.GetString(-1079770220);
        diagram1.AxisX.VisualRange.StartSideMargin = 0D;
        diagram1.AxisY.VisibleInPanesSerializable = StringResolver.GetString(-1079770220);
        diagram1.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagramPane1.Name = StringResolver.GetString(-1079653720);
        xyDiagramPane1.PaneID = 0;
        diagram1.Panes.AddRange(new DevExpress.XtraCharts.XYDiagramPane[] {
        xyDiagramPane1});
        secondaryAxisY1.Alignment = DevExpress.XtraCharts.AxisAlignment.Near;
        secondaryAxisY1.AxisID = 0;
        secondaryAxisY1.Name = StringResolver.GetString(-1079653701);
        secondaryAxisY1.VisibleInPanesSerializable = StringResolver.GetString(-1079653821);
        secondaryAxisY1.VisualRange.Auto = false;
        secondaryAxisY1.VisualRange.MaxValueSerializable = StringResolver.GetString(-1079653798);
        secondaryAxisY1.VisualRange.MinValueSerializable = StringResolver.GetString(-1079764531);
        secondaryAxisY1.WholeRange.AlwaysShowZeroLevel = false;
        secondaryAxisY1.WholeRange.Auto = false;
        secondaryAxisY1.WholeRange.MaxValueSerializable = StringResolver.GetString(-1079653798);
        secondaryAxisY1.WholeRange.MinValueSerializable = StringResolver.GetString(-1079764531);
        diagram1.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] {
        secondaryAxisY1});
        this.chartControl.Diagram = diagram1;
        this.chartControl.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // Legend
        // 
        this.chartControl.Legend.Name = StringResolver.GetString(-1079653808);
        this.chartControl.Location = new System.Drawing.Point(0, 0);
        this.chartControl.Name = StringResolver.GetString(-1079653765);
        // 
        // series1
        // 
        series1.Name = StringResolver.GetString(-1079653649);
        lineSeriesView1.Color = System.Drawing.Color.FromArgb(192, 80, 77);
        lineSeriesView1.PaneName = StringResolver.GetString(-1079653720);
        series1.View = lineSeriesView1;
        // 
        // series2
        // 
        series2.Name = StringResolver.GetString(-1079648858);
        lineSeriesView2.AxisYName = StringResolver.GetString(-1079653701);
        lineSeriesView2.Color = System.Drawing.Color.FromArgb(155, 187, 89);
        series2.View = lineSeriesView2;
        // 
        // series3
        // 
        series3.Name = StringResolver.GetString(-1079653667);
        lineSeriesView3.Color = System.Drawing.Color.FromArgb(79, 129, 189);
        lineSeriesView3.PaneName = StringResolver.GetString(-1079653720);
        series3.View = lineSeriesView3;
        this.chartControl.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series1,
        series2,
        series3};
        this.chartControl.Size = new System.Drawing.Size(371, 203);
        this.chartControl.TabIndex = 0;
        #endregion
        #region XtraTabControl1
        // 
        // xtraTabControl1
        // 
        this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
        this.xtraTabControl1.Name = StringResolver.GetString(-1079652567);
        this.xtraTabControl1.SelectedTabPage = this.thresholdsPg;
        this.xtraTabControl1.Size = new System.Drawing.Size(184, 203);
        this.xtraTabControl1.TabIndex = 1;
        this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
        this.thresholdsPg});
        // 
        // thresholdsPg
        // 
        this.thresholdsPg.AutoScroll = true;
        this.thresholdsPg.Controls.Add(this.channelGroup);
        this.thresholdsPg.Controls.Add(this.distanceUnitGroup);
        this.thresholdsPg.Name = StringResolver.GetString(-1079652557);
        this.thresholdsPg.Size = new System.Drawing.Size(182, 180);
        this.thresholdsPg.Text = StringResolver.GetString(-1079648831);
        #endregion
        #region channelGroup 
        //
        // channelGroup
        //
        this.channelGroup.Controls.Add(this.channelRadioGroup);
        this.channelGroup.Dock = System.Windows.Forms.DockStyle.Top;
        this.channelGroup.Location = new System.Drawing.Point(0, 83);
        this.channelGroup.Name = StringResolver.GetString(-1079652666);
        this.channelGroup.Size = new System.Drawing.Size(165, 108);
        this.channelGroup.TabIndex = 1;
        //
        // channelRadioGroup
        //
        this.channelRadioGroup.Dock = System.Windows.Forms.DockStyle.Fill;
        this.channelRadioGroup.Location = new System.Drawing.Point(2, 23);
        this.channelRadioGroup.Name = StringResolver.GetString(-1079652653);
        this.channelRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
        new DevExpress.XtraEditors.Controls.RadioGroupItem(null, StringResolver.GetString(-1079652640)),
        new DevExpress.XtraEditors.Controls.RadioGroupItem(null, StringResolver.GetString(-1079652354)),
        new DevExpress.XtraEditors.Controls.RadioGroupItem(null, StringResolver.GetString(-1079652364))});
        this.channelRadioGroup.Size = new System.Drawing.Size(161, 83);
        this.channelRadioGroup.TabIndex = 3;
        this.channelRadioGroup.SelectedIndexChanged += new System.EventHandler((sender, e) => RedrawSource(this.owner.selectedKey));
        // 
        // distanceUnitGroup
        // 
        this.distanceUnitGroup.Controls.Add(this.distanceUnitsComboBoxEdit);
        this.distanceUnitGroup.Dock = System.Windows.Forms.DockStyle.Top;
        this.distanceUnitGroup.Location = new System.Drawing.Point(0, 0);
        this.distanceUnitGroup.Name = StringResolver.GetString(-1079652622);
        this.distanceUnitGroup.Size = new System.Drawing.Size(165, 83);
        this.distanceUnitGroup.TabIndex = 0;
        // 
        // distanceUnitsComboBoxEdit
        // 
        this.distanceUnitsComboBoxEdit.Dock = System.Windows.Forms.DockStyle.Fill;
        this.distanceUnitsComboBoxEdit.Location = new System.Drawing.Point(2, 23);
        this.distanceUnitsComboBoxEdit.Name = StringResolver.GetString(-1079652731);
        this.distanceUnitsComboBoxEdit.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
        this.distanceUnitsComboBoxEdit.Properties.Appearance.Font = new System.Drawing.Font(
            StringResolver.GetString(-1079644256), 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.distanceUnitsComboBoxEdit.Properties.Appearance.Options.UseFont = true;
        this.distanceUnitsComboBoxEdit.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
        new DevExpress.XtraEditors.Controls.RadioGroupItem(null, StringResolver.GetString(-1079652712)),
        new DevExpress.XtraEditors.Controls.RadioGroupItem(null, StringResolver.GetString(-1079652703))});
        this.distanceUnitsComboBoxEdit.Size = new System.Drawing.Size(161, 58);
        this.distanceUnitsComboBoxEdit.TabIndex = 2;
        this.distanceUnitsComboBoxEdit.SelectedIndexChanged += new System.EventHandler(OnAggregateModeChanged);
        #endregion

        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainerControl5);
        this.Name = StringResolver.GetString(-1079652792);
        this.Size = new System.Drawing.Size(565, 203);

        #region End initilizeComponents() 
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5.Panel1)).EndInit();
        this.splitContainerControl5.Panel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5.Panel2)).EndInit();
        this.splitContainerControl5.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl5)).EndInit();
        this.splitContainerControl5.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
        this.splitContainerControl1.Panel1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
        this.splitContainerControl1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
        this.splitContainerControl1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(annotation1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(annotation2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(diagram1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.chartControl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
        this.xtraTabControl1.ResumeLayout(false);
        this.thresholdsPg.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.channelGroup)).EndInit();
        this.channelGroup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.channelRadioGroup.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.distanceUnitGroup)).EndInit();
        this.distanceUnitGroup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.distanceUnitsComboBoxEdit.Properties)).EndInit();
        this.ResumeLayout(false);
        #endregion
    }
    #endregion
}
