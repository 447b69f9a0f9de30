/*
 * Shows a DevExpress chart of a planned current profile and two live device readings against
 * elapsed seconds. InitializeComponent builds three line series and a secondary Y axis. The
 * constructor tags each axis with a UnitsNet unit, which OnCustomDrawAxisLabel reads to reformat
 * tick labels. Series are looked up by the same resolved names given to them in
 * InitializeComponent.
 */
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using UnitsNet;
using UnitsNet.Units;

public sealed class ChartPanel : XtraUserControl, IEventRouter
{
    MainForm2 mainForm;
    IContainer components;
    ChartControl chart;

    public ChartPanel(MainForm2 owner)
    {
        mainForm = owner;
        InitializeComponent();
        Dock = DockStyle.Fill;

        // Tags can only be set after InitializeComponent, because the diagram and its single
        // secondary axis are created there.
        GetDiagram().AxisX.Tag = DurationUnit.Second;
        GetDiagram().AxisY.Tag = ElectricCurrentUnit.Ampere;
        GetDiagram().SecondaryAxesY[0].Tag = ElectricPotentialUnit.Volt;
    }

    public XYDiagram GetDiagram()
    {
        return chart.Diagram as XYDiagram;
    }

    public void HandleVoltage(Measurement<ElectricPotential> reading)
    {
    }

    public void BindDataSource()
    {
        // Runs ClearLiveSeries on the control's UI thread, so callers on other threads can use it;
        // the profile series is kept.
        ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ChartPanel>(ClearLiveSeries));
    }

    void OnCustomDrawAxisLabel(object sender, CustomDrawAxisLabelEventArgs e)
    {
        if (e.Item.Axis.Tag != null)
        {
            e.Item.Text = UnitHelpers.FormatQuantity((Enum)e.Item.Axis.Tag, System.Convert.ToDouble(e.Item.Text), 4);
        }
    }

    public void PlotCurrentCurve(ElectricCurrent baseCurrent, ElectricCurrent extraCurrent, Duration rampDuration, ElectricCurrent stepCurrent, Duration holdDuration)
    {
        // Clearing first makes each call replace the profile instead of extending it.
        chart.Series[StringResolver.GetString(-1079653667)].Points.Clear();
        var samples = new List<CurrentSample>();

        // Each sample is a change in time and current, not an absolute point; CurrentSample is a
        // struct, so Add stores a copy.
        CurrentSample sample = new CurrentSample();

        sample.SetDuration(Duration.Zero);
        sample.SetCurrent(baseCurrent + extraCurrent);
        samples.Add(sample);

        sample = new CurrentSample();
        sample.SetDuration(SlamTestSession.DefaultOnDuration);
        sample.SetCurrent(ElectricCurrent.Zero);
        samples.Add(sample);

        sample = new CurrentSample();
        sample.SetDuration(rampDuration);
        sample.SetCurrent(stepCurrent);
        samples.Add(sample);

        sample = new CurrentSample();
        sample.SetDuration(holdDuration);
        sample.SetCurrent(ElectricCurrent.Zero);
        samples.Add(sample);

        sample = new CurrentSample();
        sample.SetDuration(rampDuration);
        sample.SetCurrent(-stepCurrent);
        samples.Add(sample);

        sample = new CurrentSample();
        sample.SetDuration(SlamTestSession.DefaultOffDuration);
        sample.SetCurrent(ElectricCurrent.Zero);
        samples.Add(sample);

        Duration time = default;
        ElectricCurrent current = default;

        // Running totals turn the steps into points. With base 1 A, extra 0.5 A, ramp 2 s, step 3
        // A and hold 5 s, the points are (0, 1.5), (On, 1.5), (On+2, 4.5), (On+7, 4.5), (On+9,
        // 1.5) and (On+9+Off, 1.5).
        var points = samples;
        for (int i = 0; i < points.Count; i++)
        {
            time += points[i].GetDuration();
            current += points[i].GetCurrent();

            chart.Series[StringResolver.GetString(-1079653667)].Points.Add(new SeriesPoint(time.Seconds, new double[] { current.Amperes }));
        }
    }

    public void HandleReadingUpdated(ActionRequest request)
    {
    }

    public void AppendElapsedValues(System.DateTime start)
    {
        // The session's device must be a SlammerDevice3; otherwise the cast gives null and the
        // calls below throw.
        SlammerDevice3 device = mainForm.session.GetDeviceHandle() as SlammerDevice3;
        TimeSpan elapsed = System.DateTime.Now - start;

        // X is wall-clock seconds since start; the measured series is drawn against the secondary
        // Y axis.
        chart.Series[StringResolver.GetString(-1079653649)].Points.AddPoint(elapsed.TotalSeconds, device.GetPowerLimit());
        chart.Series[StringResolver.GetString(-1079648858)].Points.AddPoint(elapsed.TotalSeconds, device.ReadValue());
    }

    public void ApplyDisplayMode(DisplayMode mode)
    {
    }

    public void ShowSourceName(string name)
    {
    }

    public void ShowReadings(ActionRequest request, int index = -1)
    {
    }

    public void HandleReadingAdded(ActionRequest request)
    {
    }

    public void HandleSourceChanged(string name)
    {
    }

    public void HandleReadingRemoved(ActionRequest request)
    {
    }

    public void HandleSourceRemoved(string name)
    {
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// The BeginInit and EndInit calls bracket all chart setup. The limit and profile series use
    /// the primary pane, and the measured series names the secondary axis.
    /// </summary>
    void InitializeComponent()
    {
        DevExpress.XtraCharts.XYDiagram diagram;
        DevExpress.XtraCharts.SecondaryAxisY secondaryAxis;
        DevExpress.XtraCharts.TextAnnotation textAnnotation2;
        DevExpress.XtraCharts.TextAnnotation textAnnotation1 = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.Series limitSeries, measuredSeries;
        DevExpress.XtraCharts.XYDiagramPane pane;
        DevExpress.XtraCharts.LineSeriesView limitView, measuredView;
        DevExpress.XtraCharts.Series profileSeries;
        DevExpress.XtraCharts.LineSeriesView profileView;
        DevExpress.XtraCharts.ChartAnchorPoint anchorPoint1 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition1 = new DevExpress.XtraCharts.FreePosition();
        textAnnotation2 = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.ChartAnchorPoint anchorPoint2 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition2 = new DevExpress.XtraCharts.FreePosition();
        diagram = new DevExpress.XtraCharts.XYDiagram();
        pane = new DevExpress.XtraCharts.XYDiagramPane();
        secondaryAxis = new DevExpress.XtraCharts.SecondaryAxisY();
        limitSeries = new DevExpress.XtraCharts.Series();
        limitView = new DevExpress.XtraCharts.LineSeriesView();
        measuredSeries = new DevExpress.XtraCharts.Series();
        measuredView = new DevExpress.XtraCharts.LineSeriesView();
        profileSeries = new DevExpress.XtraCharts.Series();
        profileView = new DevExpress.XtraCharts.LineSeriesView();
        chart = new DevExpress.XtraCharts.ChartControl();
        ((System.ComponentModel.ISupportInitialize)(chart)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(diagram)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(pane)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxis)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(limitSeries)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(limitView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(measuredSeries)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(measuredView)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(profileSeries)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(profileView)).BeginInit();
        SuspendLayout();
        // 
        // textAnnotation1
        // 
        anchorPoint1.X = 482;
        anchorPoint1.Y = 296;
        textAnnotation1.AnchorPoint = anchorPoint1;
        textAnnotation1.AutoHeight = true;
        textAnnotation1.AutoWidth = true;
        textAnnotation1.Name = StringResolver.GetString(-1079653663);
        freePosition1.InnerIndents.Left = 443;
        freePosition1.InnerIndents.Top = 238;
        textAnnotation1.ShapePosition = freePosition1;
        textAnnotation1.Visible = false;
        // 
        // textAnnotation2
        // 
        anchorPoint2.X = 342;
        anchorPoint2.Y = 256;
        textAnnotation2.AnchorPoint = anchorPoint2;
        textAnnotation2.AutoHeight = false;
        textAnnotation2.AutoSize = false;
        textAnnotation2.AutoWidth = false;
        textAnnotation2.Height = 26;
        textAnnotation2.Name = StringResolver.GetString(-1079653746);
        freePosition2.InnerIndents.Left = 300;
        freePosition2.InnerIndents.Top = 202;
        textAnnotation2.ShapePosition = freePosition2;
        textAnnotation2.Visible = false;
        textAnnotation2.Width = 86;
        // 
        // chart
        // 
        chart.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[] { textAnnotation1, textAnnotation2 });
        chart.AutoLayout = false;
        chart.CacheToMemory = true;
        chart.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;
        diagram.AxisX.GridLines.Visible = true;
        diagram.AxisX.VisibleInPanesSerializable = StringResolver.GetString(-1079653733);
        diagram.AxisX.VisualRange.Auto = false;
        diagram.AxisX.VisualRange.AutoSideMargins = false;
        diagram.AxisX.VisualRange.EndSideMargin = 0D;
        diagram.AxisX.VisualRange.MaxValueSerializable = StringResolver.GetString(-1079653744);
        diagram.AxisX.VisualRange.MinValueSerializable = StringResolver.GetString(-1079770220);
        diagram.AxisX.VisualRange.StartSideMargin = 0D;
        diagram.AxisY.VisibleInPanesSerializable = StringResolver.GetString(-1079770220);
        diagram.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        pane.Name = StringResolver.GetString(-1079653720);
        pane.PaneID = 0;
        diagram.Panes.AddRange(new DevExpress.XtraCharts.XYDiagramPane[] { pane });
        // for secondary axis
        // 
        secondaryAxis.Alignment = DevExpress.XtraCharts.AxisAlignment.Near;
        secondaryAxis.AxisID = 0;
        secondaryAxis.Name = StringResolver.GetString(-1079653701);
        secondaryAxis.VisibleInPanesSerializable = StringResolver.GetString(-1079653821);
        secondaryAxis.VisualRange.Auto = false;
        secondaryAxis.VisualRange.MaxValueSerializable = StringResolver.GetString(-1079653798);
        secondaryAxis.VisualRange.MinValueSerializable = StringResolver.GetString(-1079764531);
        secondaryAxis.WholeRange.AlwaysShowZeroLevel = false;
        secondaryAxis.WholeRange.Auto = false;
        secondaryAxis.WholeRange.MaxValueSerializable = StringResolver.GetString(-1079653798);
        secondaryAxis.WholeRange.MinValueSerializable = StringResolver.GetString(-1079764531);
        diagram.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] { secondaryAxis });
        chart.Diagram = diagram;
        chart.Dock = DockStyle.Fill;
        chart.Legend.Name = StringResolver.GetString(-1079653808);
        chart.Location = new System.Drawing.Point(0, 0);
        chart.Name = StringResolver.GetString(-1079653765);
        limitSeries.AllowResample = false;
        limitSeries.Name = StringResolver.GetString(-1079653649);
        limitView.Color = System.Drawing.Color.FromArgb(192, 80, 77);
        limitView.PaneName = StringResolver.GetString(-1079653720);
        limitSeries.View = limitView;
        measuredSeries.AllowResample = false;
        measuredSeries.Name = StringResolver.GetString(-1079648858);
        measuredView.AxisYName = StringResolver.GetString(-1079653701);
        measuredView.Color = System.Drawing.Color.FromArgb(155, 187, 89);
        measuredSeries.View = measuredView;
        profileSeries.Name = StringResolver.GetString(-1079653667);
        profileView.Color = System.Drawing.Color.FromArgb(79, 129, 189);
        profileView.PaneName = StringResolver.GetString(-1079653720);
        profileSeries.View = profileView;
        chart.SeriesSerializable = new DevExpress.XtraCharts.Series[] { limitSeries, measuredSeries, profileSeries };
        chart.Size = new System.Drawing.Size(565, 166);
        chart.TabIndex = 1;
        chart.CustomDrawAxisLabel += OnCustomDrawAxisLabel;
        // ChartPanel
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(chart);
        Name = StringResolver.GetString(-1079653874);
        Size = new System.Drawing.Size(565, 166);
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(pane)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxis)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(diagram)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(limitView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(limitSeries)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(measuredView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(measuredSeries)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(profileView)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(profileSeries)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(chart)).EndInit();
        ResumeLayout(false);
    }

    void ClearLiveSeries(ChartPanel panel)
    {
        chart.Series[StringResolver.GetString(-1079653649)].Points.Clear();
        chart.Series[StringResolver.GetString(-1079648858)].Points.Clear();
    }

    /// <summary>
    /// Each site assignment is passed on to SiteHelper after the base control stores it.
    /// </summary>
    public override ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.Register(value);
        }
        get => base.Site;
    }

    struct CurrentSample
    {
        Duration duration;
        ElectricCurrent current;

        public readonly Duration GetDuration()
        {
            return duration;
        }

        public void SetDuration(Duration value)
        {
            duration = value;
        }

        public readonly ElectricCurrent GetCurrent()
        {
            return current;
        }

        public void SetCurrent(ElectricCurrent value)
        {
            current = value;
        }
    }
}
