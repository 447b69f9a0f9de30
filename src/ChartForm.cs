/*
 * Builds a user control that displays one ActionRequest in three ways: its processed result and
 * current series on a two-axis chart, its raw samples as two text logs, and its request details in
 * a tree view. The constructor does all the work once. It runs the request's samples through a
 * list of processors, fills the chart points and the logs in the same loop, and tags each axis
 * with a unit. The axis label handler reads those unit tags back. The double-click handler reads
 * the series tags and the log line layout to select the sample line that matches a clicked point.
 */
using System;
using System.Linq;
using System.Text;

#pragma warning disable CA1303 // Do not pass literals as localised parameters

/// <summary>This control shows the result and current samples of one request in a chart</summary>
public sealed class ChartForm:DevExpress.XtraEditors.XtraUserControl,IChartForm
{
    private DevExpress.XtraBars.Docking.DockPanel dockPanel;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.TextBox resultTextBox;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.TextBox currentTextBox;
    private System.Windows.Forms.SplitContainer splitContainer3;
    private System.Windows.Forms.TreeView treeView1;
    private DevExpress.XtraCharts.ChartControl chartControl1;
    /// <param name="loadSlammerData">The request whose data is shown</param>
    /// <param name="between">True if a frequency step should be applied before the data is shown</param>
    public ChartForm(ActionRequest loadSlammerData,bool between)
    {
        InitializeComponent();
        //This control is reused for the docking window
        //To do that, we have to avoid it being serialized, hence this line
        DevExpress.Utils.WorkspaceManager.SetSerializationEnabled(chartControl1,false,false);
        // The Stamp is cast directly, so a request whose Stamp is not an ImpedanceEntry throws
        // here. Result is read with as instead, and ratio is null when it is not a ComplexRatio.
        ImpedanceEntry entry=(ImpedanceEntry)loadSlammerData.Stamp;
        ComplexRatio ratio=loadSlammerData.Result as ComplexRatio;
        DevExpress.XtraCharts.XYDiagram xyDiagram=chartControl1.Diagram as DevExpress.XtraCharts.XYDiagram;
        // These tags hold unit enums that chartControl1_CustomDrawAxisLabel casts back to Enum to
        // format each label, so any axis whose labels are drawn needs such a tag.
        xyDiagram.AxisX.Tag=UnitsNet.Units.DurationUnit.Second;
        xyDiagram.AxisY.Tag=UnitsNet.Units.ElectricPotentialUnit.Volt;
        xyDiagram.SecondaryAxesY[0].Tag=UnitsNet.Units.ElectricCurrentUnit.Ampere;
        StringBuilder resultLog=new StringBuilder(StringResolver.GetString(-1079637536)+Environment.NewLine);
        StringBuilder currentLog=new StringBuilder(StringResolver.GetString(-1079637519)+Environment.NewLine);
        // DeviceCalibrator is always applied. The FrequencyStep is appended after it only when
        // between is true, so calibration always comes first in the list.
        IBulkProcessor[] settings=new IBulkProcessor[]{new DeviceCalibrator()};
        if(between)
        {
            UnitsNet.Frequency frequency=entry.GetFrequency();
            settings=settings.Append(new FrequencyStep(frequency.Hertz,loadSlammerData.PeriodCount)).ToArray();
        }
        //Calculate the values to be shown
        DataSeries2[] latest=loadSlammerData.GetSeries(settings);
        // GetSeries returns the result series at index 0 and the current series at index 1, the
        // same order as Samples.
        DataSeries2 resultSD=latest[0];
        DataSeries2 currentSD=latest[1];
        //Create the series to be shown
        DevExpress.XtraCharts.SeriesPoint[] resultPoints=new DevExpress.XtraCharts.SeriesPoint[resultSD.GetLength()];
        DevExpress.XtraCharts.SeriesPoint[] currentPoints=new DevExpress.XtraCharts.SeriesPoint[currentSD.GetLength()];
        //Fill in the data logs, and create the points
        for(int dataPoint=0;dataPoint<loadSlammerData.GetLength();dataPoint++)
        {
            // The text logs list the raw samples from Samples, while the chart points take the values
            // returned by GetSeries after the processors were applied.
            ushort result=loadSlammerData.Samples[0][dataPoint];
            ushort current=loadSlammerData.Samples[1][dataPoint];
            resultLog.Append(string.Format(StringResolver.GetString(-1079637630),result,Environment.NewLine));
            currentLog.Append(string.Format(StringResolver.GetString(-1079637630),current,Environment.NewLine));
            // The X argument is the sample index divided by GetDimension. For example, with a
            // dimension of 1000, sample 5 sits at 0.005 on the axis.
            resultPoints[dataPoint]=new DevExpress.XtraCharts.SeriesPoint(dataPoint*(1d/resultSD.GetDimension()),new double[]{resultSD[dataPoint]});
            currentPoints[dataPoint]=new DevExpress.XtraCharts.SeriesPoint(dataPoint*(1d/resultSD.GetDimension()),new double[]{currentSD[dataPoint]});
        }
        // Each series is looked up by the name given to series1 or series2 in InitializeComponent.
        chartControl1.Series[StringResolver.GetString(-1079653649)].Points.AddRange(resultPoints);
        chartControl1.Series[StringResolver.GetString(-1079648858)].Points.AddRange(currentPoints);
        //Create the data logs
        resultTextBox.Text=resultLog.ToString();
        currentTextBox.Text=currentLog.ToString();
        //Populate the info list
        treeView1.Nodes.Add(string.Format(StringResolver.GetString(-1079637612),loadSlammerData.GetTriggerChannel()));
        treeView1.Nodes.Add(string.Format(StringResolver.GetString(-1079637829),loadSlammerData.Sequence));
        treeView1.Nodes.Add(string.Format(StringResolver.GetString(-1079637571),loadSlammerData.GetTriggerLevel()));
        // When Result is not a ComplexRatio the entry's frequency in hertz is shown in its place.
        treeView1.Nodes.Add(string.Format(StringResolver.GetString(-1079637942),ratio is null?entry.GetFrequency().Hertz:ratio.Weight));
        treeView1.Nodes.Add(string.Format(StringResolver.GetString(-1079637691),loadSlammerData.PeriodCount));
    }
    public Guid GetPanelId()
    {
        // The resolved string is left-padded with '2' to 32 characters so that Guid.Parse can read
        // it as a 32-digit value, and the same string always yields the same Guid.
        return Guid.Parse(StringResolver.GetString(-1079637931).PadLeft(32, '2'));
    }
    public DevExpress.XtraBars.Docking.DockPanel GetDockPanel()
    {
        return dockPanel;
    }
    private void SetDockPanel(DevExpress.XtraBars.Docking.DockPanel panel)
    {
        dockPanel=panel;
    }
    private void chartControl1_CustomDrawAxisLabel(object sender,DevExpress.XtraCharts.CustomDrawAxisLabelEventArgs e)
    {
        DevExpress.XtraCharts.AxisLabelItemBase item=e.Item;
        Enum unit=(Enum)e.Item.Axis.Tag;
        // The raw axis value in the label text is parsed as a double and reformatted by
        // UnitHelpers.FormatQuantity, using the unit enum stored in that axis's Tag.
        item.Text=UnitHelpers.FormatQuantity(unit,Convert.ToDouble(e.Item.Text),4);
    }
    public void DoNothing()
    {
    }
    private void chartControl1_MouseDoubleClick(object sender,System.Windows.Forms.MouseEventArgs e)
    {
        DevExpress.XtraCharts.ChartHitInfo point=chartControl1.CalcHitInfo(e.Location,true);
        if(point.Series is null||point.SeriesPoint is null)
        {
            return;
        }
        System.Windows.Forms.TextBox target;
        // InitializeComponent sets series1's Tag to this same resolved string and leaves series2's
        // Tag empty. Points of series1 therefore map to the result log, and all other points map
        // to the current log.
        if(((DevExpress.XtraCharts.ChartElement)point.Series).Tag.Equals(StringResolver.GetString(-1079770220)))
        {
            target=resultTextBox;
        }
        else
        {
            target=currentTextBox;
        }
        //Find the line of the data point
        int start=target.GetFirstCharIndexFromLine((int)(point.SeriesPoint.NumericalArgument/1e-07)+1);
        // GetFirstCharIndexFromLine returns -1 when the line is past the end of the text, so a
        // click beyond the logged samples selects nothing.
        if(start<0)
        {
            return;
        }
        int end=target.Text.IndexOf(Environment.NewLine,start);
        // If no line break follows the start, no selection is made.
        if(end<0)
        {
            return;
        }
        //Select, and make the textbox scroll to the data point
        target.Select(start,end-start);
        target.ScrollToCaret();
    }
    /// <summary>Disposing the components</summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if(disposing&&components is not null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    public override System.ComponentModel.ISite Site
    {
        set
        {
            base.Site=value;
            // After the base site is stored, the new site is also passed to SiteHelper.Register.
            SiteHelper.Register(value);
        }
        get
        {
            return base.Site;
        }
    }
    #region Component Designer generated code

    /// <summary>Required method for Designer support - do not modify
    /// the contents of this method with the code editor.</summary>
    private void InitializeComponent()
    {
        DevExpress.XtraCharts.XYDiagram xyDiagram1;
        DevExpress.XtraCharts.TextAnnotation textAnnotation2;
        DevExpress.XtraCharts.TextAnnotation textAnnotation1=new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.SecondaryAxisY secondaryAxisY1;
        DevExpress.XtraCharts.Series series1;
        DevExpress.XtraCharts.Series series2;
        DevExpress.XtraCharts.XYDiagramPane xyDiagramPane1;
        DevExpress.XtraCharts.LineSeriesView lineSeriesView1;
        DevExpress.XtraCharts.LineSeriesView lineSeriesView2;
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint1=new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition1=new DevExpress.XtraCharts.FreePosition();
        textAnnotation2=new DevExpress.XtraCharts.TextAnnotation();
        DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint2=new DevExpress.XtraCharts.ChartAnchorPoint();
        DevExpress.XtraCharts.FreePosition freePosition2=new DevExpress.XtraCharts.FreePosition();
        xyDiagram1=new DevExpress.XtraCharts.XYDiagram();
        xyDiagramPane1=new DevExpress.XtraCharts.XYDiagramPane();
        secondaryAxisY1=new DevExpress.XtraCharts.SecondaryAxisY();
        series1=new DevExpress.XtraCharts.Series();
        lineSeriesView1=new DevExpress.XtraCharts.LineSeriesView();
        series2=new DevExpress.XtraCharts.Series();
        lineSeriesView2=new DevExpress.XtraCharts.LineSeriesView();
        splitContainer1=new System.Windows.Forms.SplitContainer();
        chartControl1=new DevExpress.XtraCharts.ChartControl();
        splitContainer2=new System.Windows.Forms.SplitContainer();
        resultTextBox=new System.Windows.Forms.TextBox();
        splitContainer3=new System.Windows.Forms.SplitContainer();
        currentTextBox=new System.Windows.Forms.TextBox();
        treeView1=new System.Windows.Forms.TreeView();
        ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
        splitContainer1.Panel1.SuspendLayout();
        splitContainer1.Panel2.SuspendLayout();
        splitContainer1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(chartControl1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(splitContainer2)).BeginInit();
        splitContainer2.Panel1.SuspendLayout();
        splitContainer2.Panel2.SuspendLayout();
        splitContainer2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(splitContainer3)).BeginInit();
        splitContainer3.Panel1.SuspendLayout();
        splitContainer3.Panel2.SuspendLayout();
        splitContainer3.SuspendLayout();
        SuspendLayout();
        // 
        // splitContainer1
        // 
        splitContainer1.Dock=System.Windows.Forms.DockStyle.Fill;
        splitContainer1.Location=new System.Drawing.Point(0,0);
        splitContainer1.Name=StringResolver.GetString(-1079637756);
        splitContainer1.Orientation=System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitContainer1.Panel1
        // 
        splitContainer1.Panel1.Controls.Add(chartControl1);
        // 
        // splitContainer1.Panel2
        // 
        splitContainer1.Panel2.Controls.Add(splitContainer2);
        splitContainer1.Size=new System.Drawing.Size(666,509);
        splitContainer1.SplitterDistance=377;
        splitContainer1.SplitterWidth=5;
        splitContainer1.TabIndex=0;
        // 
        // textAnnotation1
        // 
        chartAnchorPoint1.X=482;
        chartAnchorPoint1.Y=296;
        textAnnotation1.AnchorPoint=chartAnchorPoint1;
        textAnnotation1.AutoHeight=true;
        textAnnotation1.AutoWidth=true;
        textAnnotation1.Name=StringResolver.GetString(-1079653663);
        freePosition1.InnerIndents.Left=443;
        freePosition1.InnerIndents.Top=238;
        textAnnotation1.ShapePosition=freePosition1;
        textAnnotation1.Visible=false;
        // 
        // textAnnotation2
        // 
        chartAnchorPoint2.X=342;
        chartAnchorPoint2.Y=256;
        textAnnotation2.AnchorPoint=chartAnchorPoint2;
        textAnnotation2.AutoHeight=false;
        textAnnotation2.AutoSize=false;
        textAnnotation2.AutoWidth=false;
        textAnnotation2.Height=26;
        textAnnotation2.Name=StringResolver.GetString(-1079653746);
        freePosition2.InnerIndents.Left=300;
        freePosition2.InnerIndents.Top=202;
        textAnnotation2.ShapePosition=freePosition2;
        textAnnotation2.Visible=false;
        textAnnotation2.Width=86;
        // 
        // chartControl1
        // 
        chartControl1.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[]{textAnnotation1,textAnnotation2});
        chartControl1.AutoLayout=false;
        chartControl1.CacheToMemory=true;
        chartControl1.CrosshairEnabled=DevExpress.Utils.DefaultBoolean.False;
        xyDiagram1.AxisX.GridLines.Visible=true;
        xyDiagram1.AxisX.VisibleInPanesSerializable=StringResolver.GetString(-1079653733);
        xyDiagram1.AxisX.VisualRange.Auto=false;
        xyDiagram1.AxisX.VisualRange.AutoSideMargins=false;
        xyDiagram1.AxisX.VisualRange.EndSideMargin=0;
        xyDiagram1.AxisX.VisualRange.MaxValueSerializable=StringResolver.GetString(-1079653744);
        xyDiagram1.AxisX.VisualRange.MinValueSerializable=StringResolver.GetString(-1079770220);
        xyDiagram1.AxisX.VisualRange.StartSideMargin=0;
        xyDiagram1.AxisY.VisibleInPanesSerializable=StringResolver.GetString(-1079770220);
        xyDiagram1.AxisY.WholeRange.AlwaysShowZeroLevel=false;
        xyDiagram1.EnableAxisXScrolling=true;
        xyDiagram1.EnableAxisXZooming=true;
        xyDiagram1.EnableAxisYScrolling=true;
        xyDiagram1.EnableAxisYZooming=true;
        // 
        // xyDiagramPane1
        // 
        xyDiagramPane1.Name=StringResolver.GetString(-1079653720);
        xyDiagramPane1.PaneID=0;
        xyDiagram1.Panes.AddRange(new DevExpress.XtraCharts.XYDiagramPane[]{xyDiagramPane1});
        // 
        // secondaryAxisY1
        // 
        secondaryAxisY1.Alignment=DevExpress.XtraCharts.AxisAlignment.Near;
        secondaryAxisY1.AxisID=0;
        secondaryAxisY1.Name=StringResolver.GetString(-1079653701);
        secondaryAxisY1.VisibleInPanesSerializable=StringResolver.GetString(-1079653821);
        secondaryAxisY1.WholeRange.AlwaysShowZeroLevel=false;
        xyDiagram1.SecondaryAxesY.AddRange(new DevExpress.XtraCharts.SecondaryAxisY[]{secondaryAxisY1});
        xyDiagram1.ZoomingOptions.AxisXMaxZoomPercent=1e+06;
        xyDiagram1.ZoomingOptions.AxisYMaxZoomPercent=1000;
        chartControl1.Diagram=xyDiagram1;
        chartControl1.Dock=System.Windows.Forms.DockStyle.Fill;
        // 
        // Legend
        // 
        chartControl1.Legend.Name=StringResolver.GetString(-1079653808);
        chartControl1.Location=new System.Drawing.Point(0,0);
        chartControl1.Name=StringResolver.GetString(-1079653765);
        // 
        // series1
        // 
        series1.Name=StringResolver.GetString(-1079653649);
        series1.Tag=StringResolver.GetString(-1079770220);
        // 
        // lineSeriesView1
        // 
        lineSeriesView1.Color=System.Drawing.Color.FromArgb(192,80,77);
        lineSeriesView1.PaneName=StringResolver.GetString(-1079653720);
        series1.View=lineSeriesView1;
        // 
        // series2
        // 
        series2.Name=StringResolver.GetString(-1079648858);
        series2.Tag=string.Empty;
        // 
        // lineSeriesView2
        // 
        lineSeriesView2.AxisYName=StringResolver.GetString(-1079653701);
        lineSeriesView2.Color=System.Drawing.Color.FromArgb(155,187,89);
        series2.View=lineSeriesView2;
        chartControl1.SeriesSerializable=new DevExpress.XtraCharts.Series[]{series1,series2};
        chartControl1.Size=new System.Drawing.Size(666,377);
        chartControl1.TabIndex=2;
        chartControl1.CustomDrawAxisLabel+=new DevExpress.XtraCharts.CustomDrawAxisLabelEventHandler(chartControl1_CustomDrawAxisLabel);
        chartControl1.MouseDoubleClick+=new System.Windows.Forms.MouseEventHandler(chartControl1_MouseDoubleClick);
        // 
        // splitContainer2
        // 
        splitContainer2.Dock=System.Windows.Forms.DockStyle.Fill;
        splitContainer2.Location=new System.Drawing.Point(0,0);
        splitContainer2.Name=StringResolver.GetString(-1079637815);
        // 
        // splitContainer2.Panel1
        // 
        splitContainer2.Panel1.Controls.Add(resultTextBox);
        // 
        // splitContainer2.Panel2
        // 
        splitContainer2.Panel2.Controls.Add(splitContainer3);
        splitContainer2.Size=new System.Drawing.Size(666,127);
        splitContainer2.SplitterDistance=190;
        splitContainer2.SplitterWidth=5;
        splitContainer2.TabIndex=0;
        // 
        // resultTextBox
        // 
        resultTextBox.Dock=System.Windows.Forms.DockStyle.Fill;
        resultTextBox.Location=new System.Drawing.Point(0,0);
        resultTextBox.Multiline=true;
        resultTextBox.Name=StringResolver.GetString(-1079637805);
        resultTextBox.ScrollBars=System.Windows.Forms.ScrollBars.Vertical;
        resultTextBox.Size=new System.Drawing.Size(190,127);
        resultTextBox.TabIndex=0;
        resultTextBox.WordWrap=false;
        // 
        // splitContainer3
        // 
        splitContainer3.Dock=System.Windows.Forms.DockStyle.Fill;
        splitContainer3.Location=new System.Drawing.Point(0,0);
        splitContainer3.Name=StringResolver.GetString(-1079637789);
        // 
        // splitContainer3.Panel1
        // 
        splitContainer3.Panel1.Controls.Add(currentTextBox);
        // 
        // splitContainer3.Panel2
        // 
        splitContainer3.Panel2.Controls.Add(treeView1);
        splitContainer3.Size=new System.Drawing.Size(471,127);
        splitContainer3.SplitterDistance=200;
        splitContainer3.SplitterWidth=5;
        splitContainer3.TabIndex=0;
        // 
        // currentTextBox
        // 
        currentTextBox.Dock=System.Windows.Forms.DockStyle.Fill;
        currentTextBox.Location=new System.Drawing.Point(0,0);
        currentTextBox.Multiline=true;
        currentTextBox.Name=StringResolver.GetString(-1079637875);
        currentTextBox.ScrollBars=System.Windows.Forms.ScrollBars.Vertical;
        currentTextBox.Size=new System.Drawing.Size(200,127);
        currentTextBox.TabIndex=1;
        currentTextBox.WordWrap=false;
        // 
        // treeView1
        // 
        treeView1.Dock=System.Windows.Forms.DockStyle.Fill;
        treeView1.Location=new System.Drawing.Point(0,0);
        treeView1.Name=StringResolver.GetString(-1079637859);
        treeView1.Size=new System.Drawing.Size(266,127);
        treeView1.TabIndex=0;
        // 
        // ChartForm
        // 
        Appearance.Font=new System.Drawing.Font(StringResolver.GetString(-1079644256),9F);
        Appearance.Options.UseFont=true;
        AutoScaleDimensions=new System.Drawing.SizeF(7F,15F);
        AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(splitContainer1);
        Name=StringResolver.GetString(-1079638006);
        Size=new System.Drawing.Size(666,509);
        splitContainer1.Panel1.ResumeLayout(false);
        splitContainer1.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
        splitContainer1.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagramPane1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(secondaryAxisY1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(chartControl1)).EndInit();
        splitContainer2.Panel1.ResumeLayout(false);
        splitContainer2.Panel1.PerformLayout();
        splitContainer2.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(splitContainer2)).EndInit();
        splitContainer2.ResumeLayout(false);
        splitContainer3.Panel1.ResumeLayout(false);
        splitContainer3.Panel1.PerformLayout();
        splitContainer3.Panel2.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(splitContainer3)).EndInit();
        splitContainer3.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
