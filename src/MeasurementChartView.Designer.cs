using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using UnitsNet.Units;

partial class MeasurementChartView
{

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    ChartControl chartFrequencyResponse;
    ChartControl chartDynamicResponse;
    private SplitContainerControl splitContainerControl1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraCharts.XYDiagram xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
        this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
        this.chartFrequencyResponse = new DevExpress.XtraCharts.ChartControl();            
        this.chartDynamicResponse = new DevExpress.XtraCharts.ChartControl();
        ((System.ComponentModel.ISupportInitialize)(this.chartFrequencyResponse)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
        DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesView1 = new DevExpress.XtraCharts.LineSeriesView();
        DevExpress.XtraCharts.ChartTitle chartTitle1 = new DevExpress.XtraCharts.ChartTitle();
        ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).BeginInit();

        // Dynamic Response
        DevExpress.XtraCharts.TextAnnotation textAnnotationToDo = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.TextAnnotation textAnnotationInProgress = new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.XYDiagram xyDiagram2 = new DevExpress.XtraCharts.XYDiagram();
        DevExpress.XtraCharts.XYDiagramPane xyDiagramPane1 = new DevExpress.XtraCharts.XYDiagramPane();
        DevExpress.XtraCharts.SecondaryAxisY secondaryAxisY1 = new DevExpress.XtraCharts.SecondaryAxisY();
        DevExpress.XtraCharts.Series seriesVoltage = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesViewVoltage = new DevExpress.XtraCharts.LineSeriesView();
        DevExpress.XtraCharts.Series seriesCurrent = new DevExpress.XtraCharts.Series();
        DevExpress.XtraCharts.LineSeriesView lineSeriesViewCurrent = new DevExpress.XtraCharts.LineSeriesView();
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint1 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition1 = new DevExpress.XtraCharts.FreePosition();
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint2 = new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition2 = new DevExpress.XtraCharts.FreePosition();

        ((System.ComponentModel.ISupportInitialize)(this.chartDynamicResponse)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotationInProgress)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotationToDo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(seriesVoltage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesViewVoltage)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(seriesCurrent)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesViewCurrent)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();

        // Setup
        this.splitContainerControl1.SuspendLayout();
        this.SuspendLayout();

        // chartFrequencyResponse
        this.chartFrequencyResponse.CrosshairOptions.CrosshairLabelMode = CrosshairLabelMode.ShowForNearestSeries;
        this.chartFrequencyResponse.CrosshairOptions.ShowArgumentLabels = true;
        xyDiagram1.AxisX.GridLines.MinorVisible = true;
        xyDiagram1.AxisX.GridLines.Visible = true;
        xyDiagram1.AxisX.Logarithmic = true;
        xyDiagram1.AxisX.MinorCount = 8;
        xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
        xyDiagram1.AxisY.GridLines.MinorVisible = true;
        xyDiagram1.AxisY.Logarithmic = true;
        xyDiagram1.AxisY.MinorCount = 8;
        xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
        xyDiagram1.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        ((DevExpress.XtraCharts.Range)xyDiagram1.AxisY.WholeRange).Auto = false;
        ((DevExpress.XtraCharts.Range)xyDiagram1.AxisY.WholeRange).MaxValueSerializable = "10";
        ((DevExpress.XtraCharts.Range)xyDiagram1.AxisY.WholeRange).MinValueSerializable = "1";
        this.chartFrequencyResponse.Diagram = xyDiagram1;
        this.chartFrequencyResponse.Dock = DockStyle.Fill;
        this.chartFrequencyResponse.Legend.MarkerMode = LegendMarkerMode.CheckBoxAndMarker;
        this.chartFrequencyResponse.Legend.Name = "Default Legend";
        this.chartFrequencyResponse.Location = new System.Drawing.Point(0, 0);
        this.chartFrequencyResponse.Name = "chartFrequencyResponse";
        series1.Name = "Series 1";
        lineSeriesView1.LineMarkerOptions.Kind = MarkerKind.Diamond;
        lineSeriesView1.LineMarkerOptions.Size = 5;
        lineSeriesView1.MarkerVisibility = DevExpress.Utils.DefaultBoolean.True;
        series1.View = lineSeriesView1;
        this.chartFrequencyResponse.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        series1};
        this.chartFrequencyResponse.Size = new System.Drawing.Size(565, 251);
        this.chartFrequencyResponse.TabIndex = 1;
        chartTitle1.Alignment = System.Drawing.StringAlignment.Near;
        chartTitle1.Dock = ChartTitleDockStyle.Bottom;
        chartTitle1.EnableAntialiasing = DevExpress.Utils.DefaultBoolean.True;
        chartTitle1.Font = new System.Drawing.Font("Tahoma", 11.25F);
        chartTitle1.Text = "Title";
        chartTitle1.WordWrap = true;
        this.chartFrequencyResponse.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] {
        chartTitle1});

        this.chartFrequencyResponse.CustomDrawCrosshair += (s, e) =>
        {
            foreach (CrosshairAxisLabelElement element in e.CrosshairAxisLabelElements)
                element.Text = UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, Convert.ToDouble(element.Text), 4);

            foreach (CrosshairElementGroup group in e.CrosshairElementGroups)
            {
                // Get the custom label element of the group and specify its settings.
                CrosshairElement crosshairElementY = group.CrosshairElements[0];

                string xValue = UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, Convert.ToDouble(crosshairElementY.SeriesPoint.Argument), 4);
                string yValue = UnitHelpers.FormatQuantity(ElectricResistanceUnit.Ohm, crosshairElementY.SeriesPoint.Values[0], 4);
                crosshairElementY.LabelElement.Text = "Freq: " + xValue + ", Z: " + yValue;
            }
        };

        this.chartFrequencyResponse.CustomDrawAxisLabel += ChartDynamicResponse_CustomDrawAxisLabel;            

        // chartDynamicResponse

        xyDiagram2.AxisX.GridLines.Visible = true;
        xyDiagram2.AxisX.VisibleInPanesSerializable = StringResolver.GetString(-1079653733);
        xyDiagram2.AxisX.VisualRange.Auto = false;
        xyDiagram2.AxisX.VisualRange.AutoSideMargins = false;
        xyDiagram2.AxisX.VisualRange.EndSideMargin = 0D;
        xyDiagram2.AxisX.VisualRange.MaxValueSerializable = "0.00005";
        xyDiagram2.AxisX.VisualRange.MinValueSerializable = StringResolver.GetString(-1079770220);
        xyDiagram2.AxisX.VisualRange.StartSideMargin = 0D;
        xyDiagram2.AxisY.VisibleInPanesSerializable = StringResolver.GetString(-1079770220);
        xyDiagram2.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagramPane1.Name = "xyDiagramPane1";
        xyDiagramPane1.PaneID = 0;
        xyDiagram2.Panes.AddRange(new DevExpress.XtraCharts.XYDiagramPane[] {
        xyDiagramPane1});
        secondaryAxisY1.Alignment = AxisAlignment.Near;
        secondaryAxisY1.AxisID = 0;
        secondaryAxisY1.Name = "secondaryAxisY1";
        secondaryAxisY1.VisibleInPanesSerializable = "-1";
        secondaryAxisY1.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagram2.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[] {
        secondaryAxisY1});

        this.chartDynamicResponse.Diagram = xyDiagram2;
        this.chartDynamicResponse.Dock = DockStyle.Fill;
        this.chartDynamicResponse.Legend.Name = "Default Legend";
        this.chartDynamicResponse.Location = new System.Drawing.Point(0, 0);
        this.chartDynamicResponse.Name = "chartDynamicResponse";

        seriesVoltage.Name = "Voltage";
        lineSeriesViewVoltage.Color = System.Drawing.Color.FromArgb(192, 80, 77);
        lineSeriesViewVoltage.PaneName = "xyDiagramPane1";
        seriesVoltage.View = lineSeriesViewVoltage;

        seriesCurrent.Name = "Current";
        lineSeriesViewCurrent.AxisYName = "secondaryAxisY1";
        lineSeriesViewCurrent.Color = System.Drawing.Color.FromArgb(155, 187, 89);
        seriesCurrent.View = lineSeriesViewCurrent;
        this.chartDynamicResponse.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
        seriesVoltage,
        seriesCurrent};
        this.chartDynamicResponse.Size = new System.Drawing.Size(0, 0);
        this.chartDynamicResponse.TabIndex = 2;  
        
        // 
        // textAnnotationToDo
        // 
        chartAnchorPoint1.X = 482;
        chartAnchorPoint1.Y = 296;
        textAnnotationToDo.AnchorPoint = chartAnchorPoint1;
        textAnnotationToDo.AutoHeight = true;
        textAnnotationToDo.AutoWidth = true;
        textAnnotationToDo.Name = "textAnnotationToDo";
        freePosition1.InnerIndents.Left = 443;
        freePosition1.InnerIndents.Top = 238;
        textAnnotationToDo.ShapePosition = freePosition1;
        textAnnotationToDo.Visible = false;
        
        textAnnotationInProgress.Visible = false;
        // 
        // textAnnotationInProgress
        // 
        chartAnchorPoint2.X = 342;
        chartAnchorPoint2.Y = 256;
        textAnnotationInProgress.AnchorPoint = chartAnchorPoint2;
        textAnnotationInProgress.AutoHeight = false;
        textAnnotationInProgress.AutoSize = false;
        textAnnotationInProgress.AutoWidth = false;
        textAnnotationInProgress.Height = 26;
        textAnnotationInProgress.Name = "textAnnotationInProgress";
        freePosition2.InnerIndents.Left = 300;
        freePosition2.InnerIndents.Top = 202;
        textAnnotationInProgress.ShapePosition = freePosition2;
        textAnnotationInProgress.Width = 86;
        this.chartDynamicResponse.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[] {
        textAnnotationToDo,
        textAnnotationInProgress});
        this.chartDynamicResponse.AutoLayout = false;
        this.chartDynamicResponse.CacheToMemory = true;
        this.chartDynamicResponse.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;

        // splitContainerControl1
        this.splitContainerControl1.Dock = DockStyle.Fill;
        this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
        this.splitContainerControl1.Name = "splitContainerControl1";
        this.splitContainerControl1.Panel1.Controls.Add(this.chartFrequencyResponse);
        this.splitContainerControl1.Panel1.Text = "Panel1";
        this.splitContainerControl1.Panel2.Controls.Add(this.chartDynamicResponse);
        this.splitContainerControl1.Panel2.Text = StringResolver.GetString(-1079654651);
        this.splitContainerControl1.PanelVisibility = SplitPanelVisibility.Panel1;            
        this.splitContainerControl1.Size = new System.Drawing.Size(565, 251);
        this.splitContainerControl1.TabIndex = 3;

        // Full UC
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainerControl1);
        this.Name = "FrequencyResponseControl";
        this.Size = new System.Drawing.Size(565, 251);
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.chartFrequencyResponse)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotationToDo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotationInProgress)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesViewCurrent)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(seriesCurrent)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesViewVoltage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(seriesVoltage)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.chartDynamicResponse)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
        this.splitContainerControl1.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion        

    public override System.ComponentModel.ISite Site
    {
        set
        {
            base.Site = value;
        }
        get
        {
            return base.Site;
        }
    }

}
