/*
 * Shows a frequency-sweep result as a chart with two line series, "Magnitude" on the primary Y
 * axis and "Phase" on a secondary Y axis, above two text boxes and a tree. The constructor fills
 * the series, the text boxes and the tree from an ActionRequest once. The text boxes hold one line
 * of sweep values per point, and the tree holds restore timestamps. The chart's draw events turn
 * raw numbers into unit-formatted text through UnitHelpers.FormatQuantity, reading the units from
 * each axis Tag. Double-clicking a chart point selects the matching line in a text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraCharts;
using DevExpress.XtraEditors;

using UnitsNet.Units;

public sealed class ChartRequest : XtraUserControl, IChartForm
{
    private string code = "000000";

    private IContainer components = null;
    private SplitContainer splitContainer1;
    private TextBox textBox1;
    private SplitContainer splitContainer2;
    private TextBox textBox2;
    private SplitContainer splitContainer3;
    private TreeView treeView2;
    private ChartControl chartControl1;

    /// <summary>
    /// Left-pads code with '0' to the 32 hex digits Guid.Parse accepts, so code must be hex and at
    /// most 32 characters long or Parse throws.
    /// </summary>
    public Guid Id => Guid.Parse(code.PadLeft(32, '0'));
    public Guid GetPanelId() => Id;
    private DevExpress.XtraBars.Docking.DockPanel messageBox;
    public DevExpress.XtraBars.Docking.DockPanel DockPanel { get => messageBox; }
    private void SetMessageBox(DevExpress.XtraBars.Docking.DockPanel panel)
    {
        messageBox = panel;
    }
    private void chartControl1_CustomDrawAxisLabel(object sender, CustomDrawAxisLabelEventArgs e)
    {
        // The cast relies on the constructor having tagged every axis with a unit enum, and the
        // current label text must parse as a double or Convert throws.
        e.Item.Text = UnitHelpers.FormatQuantity(
            (Enum)e.Item.Axis.Tag,
            Convert.ToDouble(e.Item.Text), 5);
    }
    private void chartControl1_CustomDrawCrosshair(object sender, CustomDrawCrosshairEventArgs e)
    {
        CrosshairAxisLabelElement crosshairElement = null;

        //Unit of Xaxis
        foreach (CrosshairAxisLabelElement element in e.CrosshairAxisLabelElements)
        {
            crosshairElement = element;
            // Every axis label in the crosshair is reformatted as hertz with 4 digits, whatever
            // axis it belongs to.
            crosshairElement.Text = UnitHelpers.FormatQuantity(
                FrequencyUnit.Hertz,
                Convert.ToDouble(crosshairElement.Text), 4);
        }
        //Unit of YAxes
        foreach (CrosshairElementGroup group in e.CrosshairElementGroups)
        {
            // Only the first element of each group is relabelled; any other elements in the group
            // keep their default text.
            CrosshairElement element = group.CrosshairElements[0];
            string x = UnitHelpers.FormatQuantity(DurationUnit.Second, Convert.ToDouble(element.SeriesPoint.Argument), 4);
            string y;
            // The series name selects the unit, matching the constructor's axis tags: "Phase" sits
            // on the secondary axis tagged in volts, and anything else is shown in amperes.
            if (element.Series.Name == "Phase")
            {
                y = UnitHelpers.FormatQuantity(ElectricPotentialUnit.Volt, element.SeriesPoint.Values[0], 4);
            }
            else
            {
                y = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, element.SeriesPoint.Values[0], 4);
            }
            element.LabelElement.Text = "Sample #: " + x + "\r\nValue: " + y;
        }
    }

    /// <summary>
    /// Because this hides rather than overrides, the empty body runs only when called through a
    /// ChartRequest reference; calls through Control still reach the base Refresh.
    /// </summary>
    public new void Refresh()
    {
    }

    private void chartControl1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        ChartHitInfo chi = this.chartControl1.CalcHitInfo(e.X, e.Y);

        // If user double clicked on the series point, process it.
        if (chi.Series == null || chi.SeriesPoint == null)
        {
            return;
        }
        TextBox activeTextBox;
        // A series whose Tag equals the integer 0 maps to textBox1, and any other series maps to
        // textBox2.
        if (chi.Series.Tag.Equals(0))
        {
            activeTextBox = this.textBox1;
        }
        else
        {
            activeTextBox = this.textBox2;
        }
        //1e-007 is constant
        int index = activeTextBox.GetFirstCharIndexFromLine((int)(chi.SeriesPoint.NumericalArgument / 1e-007) + 1);
        // GetFirstCharIndexFromLine returns -1 past the last line, and IndexOf returns -1 when no
        // newline follows. Each appended value line ends in NewLine, so this covers the last data
        // line too.
        if (index < 0) return;
        int length = activeTextBox.Text.IndexOf(Environment.NewLine, index);
        if (length < 0) return;
        activeTextBox.Select(index, length - index);
        activeTextBox.ScrollToCaret();
    }

    public ChartRequest(
        ActionRequest offlineFreqAnalysis,
        params IBulkProcessor[] commonTracking)
    {
        // Must run first, because the diagram, its secondary axis and both series are only created
        // inside InitializeComponent.
        this.InitializeComponent();
        //Prevents exceptions arising from the SerializationProvider when cloning the DocumentManager.MdiController. 
        //Do not use this property if the clone operation is used in your code - e.g. while invoking the Window.MdiChildActivate event.
        DevExpress.Utils.WorkspaceManager.SetSerializationEnabled(chartControl1, false, false);

        XYDiagram diagram = chartControl1.Diagram as XYDiagram;
        diagram.AxisX.Tag = DurationUnit.Second;
        diagram.AxisY.Tag = ElectricCurrentUnit.Ampere;
        diagram.SecondaryAxesY[0].Tag = ElectricPotentialUnit.Volt;

        int index;
        StringBuilder sb1 = new StringBuilder("[BODE-MAG]" + Environment.NewLine);
        StringBuilder sb2 = new StringBuilder("[BODE-PHA]" + Environment.NewLine);
        // Element 0 is treated as magnitude and element 1 as phase, so SplitObjects must return at
        // least two series.
        DataSeries2[] objecTrackingArray = offlineFreqAnalysis.SplitObjects(commonTracking);
        DataSeries2 mag = objecTrackingArray[0];
        DataSeries2 phase = objecTrackingArray[1];

        // The arrays are sized from each series, but the loop runs to
        // offlineFreqAnalysis.GetLength(). That count must not exceed either series length, and
        // any unfilled slots would be handed to AddRange.
        SeriesPoint[] points_mag = new SeriesPoint[mag.GetLength()];
        SeriesPoint[] points_phase = new SeriesPoint[phase.GetLength()];
        for (index = 0; index < offlineFreqAnalysis.GetLength(); index++)
        {
            ushort mgn_point = offlineFreqAnalysis.SweepPoints[0][index];
            ushort phase_point = offlineFreqAnalysis.SweepPoints[1][index];
            // Each line is the value, a tab, then NewLine, so text line index+1 corresponds to
            // point index.
            sb1.Append(string.Format("{0}\t{1}", mgn_point, Environment.NewLine));
            sb2.Append(string.Format("{0}\t{1}", phase_point, Environment.NewLine));

            // Both series use mag's dimension for the X spacing. For example, a dimension of 4
            // gives X values 0, 0.25, 0.5 and so on.
            points_mag[index] = new SeriesPoint((index * (1.0 / mag.GetDimension())), new double[] { mag[index] });
            points_phase[index] = new SeriesPoint((index * (1.0 / mag.GetDimension())), new double[] { phase[index] });
        }
        chartControl1.Series["Magnitude"].Points.AddRange(points_mag);
        chartControl1.Series["Phase"].Points.AddRange(points_phase);

        this.textBox1.Text = sb1.ToString();
        this.textBox2.Text = sb2.ToString();
        this.treeView2.Nodes.Add(string.Format("Time Domain: [{0:dd/MM/yyyy HH:mm:ss}]", offlineFreqAnalysis.GetRestoreTimeDomain()));
        this.treeView2.Nodes.Add(string.Format("Frequency Domain: [{0:dd/MM/yyyy HH:mm:ss}]", offlineFreqAnalysis.GetRestoreFrequencyDomain()));
        this.treeView2.Nodes.Add(string.Format("All Data Domain: [{0:dd/MM/yyyy HH:mm:ss}]", offlineFreqAnalysis.Restore_Metadata));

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
    /// Lays out the chart across the top, with textBox1 at bottom-left and textBox2 next to
    /// treeView2 at bottom-right. The series names set here must match the Series["..."] lookups
    /// and the "Phase" check elsewhere.
    /// </summary>
    private void InitializeComponent()
    {
        TextAnnotation textAnnotation1 = new TextAnnotation();
        ChartAnchorPoint chartAnchorPoint1 = new ChartAnchorPoint();
        FreePosition freePosition1 = new FreePosition();
        TextAnnotation textAnnotation2 = new TextAnnotation();
        ChartAnchorPoint chartAnchorPoint2 = new ChartAnchorPoint();
        FreePosition freePosition2 = new FreePosition();
        XYDiagram xyDiagram1 = new XYDiagram();
        XYDiagramPane xyDiagramPane1 = new XYDiagramPane();
        SecondaryAxisY secondaryAxisY1 = new SecondaryAxisY();
        Series series1 = new Series();
        LineSeriesView lineSeriesView1 = new LineSeriesView();
        Series series2 = new Series();
        LineSeriesView lineSeriesView2 = new LineSeriesView();
        this.splitContainer1 = new SplitContainer();
        this.chartControl1 = new ChartControl();
        this.splitContainer2 = new SplitContainer();
        this.textBox1 = new TextBox();
        this.splitContainer3 = new SplitContainer();
        this.textBox2 = new TextBox();
        this.treeView2 = new TreeView();
        ((ISupportInitialize)this.splitContainer1).BeginInit();
        this.splitContainer1.Panel1.SuspendLayout();
        this.splitContainer1.Panel2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        ((ISupportInitialize)this.chartControl1).BeginInit();
        ((ISupportInitialize)textAnnotation1).BeginInit();
        ((ISupportInitialize)textAnnotation2).BeginInit();
        ((ISupportInitialize)xyDiagram1).BeginInit();
        ((ISupportInitialize)xyDiagramPane1).BeginInit();
        ((ISupportInitialize)secondaryAxisY1).BeginInit();
        ((ISupportInitialize)series1).BeginInit();
        ((ISupportInitialize)lineSeriesView1).BeginInit();
        ((ISupportInitialize)series2).BeginInit();
        ((ISupportInitialize)lineSeriesView2).BeginInit();
        ((ISupportInitialize)this.splitContainer2).BeginInit();
        this.splitContainer2.Panel1.SuspendLayout();
        this.splitContainer2.Panel2.SuspendLayout();
        this.splitContainer2.SuspendLayout();
        ((ISupportInitialize)this.splitContainer3).BeginInit();
        this.splitContainer3.Panel1.SuspendLayout();
        this.splitContainer3.Panel2.SuspendLayout();
        this.splitContainer3.SuspendLayout();
        this.SuspendLayout();
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.Location = new System.Drawing.Point(0, 0);
        this.splitContainer1.Name = StringResolver.GetString(-1079637756);
        this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this.splitContainer1.Panel1.Controls.Add(this.chartControl1);
        this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
        this.splitContainer1.Size = new System.Drawing.Size(666, 509);
        this.splitContainer1.SplitterDistance = 377;
        this.splitContainer1.SplitterWidth = 5;
        this.splitContainer1.TabIndex = 0;
        // 
        // chartControl1
        // 
        chartAnchorPoint1.X = 482;
        chartAnchorPoint1.Y = 296;
        textAnnotation1.AnchorPoint = chartAnchorPoint1;
        textAnnotation1.AutoHeight = true;
        textAnnotation1.AutoWidth = true;
        textAnnotation1.Name = StringResolver.GetString(-1079653663);
        freePosition1.InnerIndents.Left = 443;
        freePosition1.InnerIndents.Top = 238;
        textAnnotation1.ShapePosition = freePosition1;
        textAnnotation1.Visible = false;
        chartAnchorPoint2.X = 342;
        chartAnchorPoint2.Y = 256;
        textAnnotation2.AnchorPoint = chartAnchorPoint2;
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
        this.chartControl1.AnnotationRepository.AddRange(new Annotation[] { textAnnotation1, textAnnotation2 });
        this.chartControl1.AutoLayout = false;
        this.chartControl1.CacheToMemory = true;
        this.chartControl1.CrosshairOptions.ShowOnlyInFocusedPane = false;
        this.chartControl1.CrosshairOptions.ShowValueLine = true;
        xyDiagram1.AxisX.GridLines.Visible = true;
        xyDiagram1.AxisX.VisibleInPanesSerializable = StringResolver.GetString(-1079653733);
        xyDiagram1.AxisX.VisualRange.Auto = false;
        xyDiagram1.AxisX.VisualRange.AutoSideMargins = false;
        xyDiagram1.AxisX.VisualRange.EndSideMargin = 0D;
        xyDiagram1.AxisX.VisualRange.MaxValueSerializable = StringResolver.GetString(-1079637714);
        xyDiagram1.AxisX.VisualRange.MinValueSerializable = StringResolver.GetString(-1079637724);
        xyDiagram1.AxisX.VisualRange.StartSideMargin = 0D;
        xyDiagram1.AxisY.VisibleInPanesSerializable = StringResolver.GetString(-1079770220);
        xyDiagram1.AxisY.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagram1.EnableAxisXScrolling = true;
        xyDiagram1.EnableAxisXZooming = true;
        xyDiagram1.EnableAxisYScrolling = true;
        xyDiagram1.EnableAxisYZooming = true;
        xyDiagramPane1.Name = StringResolver.GetString(-1079653720);
        xyDiagramPane1.PaneID = 0;
        xyDiagram1.Panes.AddRange(new XYDiagramPane[] { xyDiagramPane1 });
        secondaryAxisY1.Alignment = AxisAlignment.Near;
        secondaryAxisY1.AxisID = 0;
        secondaryAxisY1.GridLines.Visible = true;
        secondaryAxisY1.Label.TextPattern = StringResolver.GetString(-1079637703);
        secondaryAxisY1.MinorCount = 1;
        secondaryAxisY1.Name = StringResolver.GetString(-1079653701);
        secondaryAxisY1.Visibility = DevExpress.Utils.DefaultBoolean.True;
        secondaryAxisY1.VisibleInPanesSerializable = StringResolver.GetString(-1079653821);
        secondaryAxisY1.WholeRange.AlwaysShowZeroLevel = false;
        xyDiagram1.SecondaryAxesY.AddRange(new SecondaryAxisY[] { secondaryAxisY1 });
        xyDiagram1.ZoomingOptions.AxisXMaxZoomPercent = 1000000D;
        xyDiagram1.ZoomingOptions.AxisYMaxZoomPercent = 1000D;
        this.chartControl1.Diagram = xyDiagram1;
        this.chartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.chartControl1.Legend.Name = StringResolver.GetString(-1079653808);
        this.chartControl1.Location = new System.Drawing.Point(0, 0);
        this.chartControl1.Name = StringResolver.GetString(-1079653765);
        series1.Name = "Magnitude";
        series1.Tag = StringResolver.GetString(-1079770220);
        lineSeriesView1.Color = Color.FromArgb(192, 80, 77);
        lineSeriesView1.PaneName = StringResolver.GetString(-1079653720);
        series1.View = lineSeriesView1;
        series2.Name = "Phase";
        series2.Tag = string.Empty;
        lineSeriesView2.AxisYName = StringResolver.GetString(-1079653701);
        lineSeriesView2.Color = Color.FromArgb(155, 187, 89);
        series2.View = lineSeriesView2;
        this.chartControl1.SeriesSerializable = new Series[] { series1, series2 };
        this.chartControl1.Size = new System.Drawing.Size(666, 377);
        this.chartControl1.TabIndex = 1;
        this.chartControl1.CustomDrawCrosshair += new CustomDrawCrosshairEventHandler(this.chartControl1_CustomDrawCrosshair);
        this.chartControl1.CustomDrawAxisLabel += new CustomDrawAxisLabelEventHandler(this.chartControl1_CustomDrawAxisLabel);
        this.chartControl1.MouseDoubleClick += new MouseEventHandler(this.chartControl1_MouseDoubleClick);
        // 
        // splitContainer2
        // 
        this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer2.Location = new System.Drawing.Point(0, 0);
        this.splitContainer2.Name = StringResolver.GetString(-1079637815);
        this.splitContainer2.Panel1.Controls.Add(this.textBox1);
        this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
        this.splitContainer2.Size = new System.Drawing.Size(666, 127);
        this.splitContainer2.SplitterDistance = 190;
        this.splitContainer2.SplitterWidth = 5;
        this.splitContainer2.TabIndex = 0;
        // 
        // textBox1
        // 
        this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBox1.Location = new System.Drawing.Point(0, 0);
        this.textBox1.Multiline = true;
        this.textBox1.Name = StringResolver.GetString(-1079637805);
        this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBox1.Size = new System.Drawing.Size(190, 127);
        this.textBox1.TabIndex = 0;
        this.textBox1.WordWrap = false;
        // 
        // splitContainer3
        // 
        this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer3.Location = new System.Drawing.Point(0, 0);
        this.splitContainer3.Name = StringResolver.GetString(-1079637789);
        this.splitContainer3.Panel1.Controls.Add(this.textBox2);
        this.splitContainer3.Panel2.Controls.Add(this.treeView2);
        this.splitContainer3.Size = new System.Drawing.Size(471, 127);
        this.splitContainer3.SplitterDistance = 200;
        this.splitContainer3.SplitterWidth = 5;
        this.splitContainer3.TabIndex = 0;
        // 
        // textBox2
        // 
        this.textBox2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBox2.Location = new System.Drawing.Point(0, 0);
        this.textBox2.Multiline = true;
        this.textBox2.Name = StringResolver.GetString(-1079637875);
        this.textBox2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.textBox2.Size = new System.Drawing.Size(200, 127);
        this.textBox2.TabIndex = 1;
        this.textBox2.WordWrap = false;
        // 
        // treeView2
        // 
        this.treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.treeView2.Location = new System.Drawing.Point(0, 0);
        this.treeView2.Name = StringResolver.GetString(-1079637859);
        this.treeView2.Size = new System.Drawing.Size(266, 127);
        this.treeView2.TabIndex = 0;
        // 
        // ChartRequest
        // 
        this.Appearance.Font = new System.Drawing.Font(StringResolver.GetString(-1079644256), 9F);
        this.Appearance.Options.UseFont = true;
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainer1);
        this.Name = StringResolver.GetString(-1079637872);
        this.Size = new System.Drawing.Size(666, 509);
        this.splitContainer1.Panel1.ResumeLayout(false);
        this.splitContainer1.Panel2.ResumeLayout(false);
        ((ISupportInitialize)this.splitContainer1).EndInit();
        this.splitContainer1.ResumeLayout(false);
        ((ISupportInitialize)textAnnotation1).EndInit();
        ((ISupportInitialize)textAnnotation2).EndInit();
        ((ISupportInitialize)xyDiagramPane1).EndInit();
        ((ISupportInitialize)secondaryAxisY1).EndInit();
        ((ISupportInitialize)xyDiagram1).EndInit();
        ((ISupportInitialize)lineSeriesView1).EndInit();
        ((ISupportInitialize)series1).EndInit();
        ((ISupportInitialize)lineSeriesView2).EndInit();
        ((ISupportInitialize)series2).EndInit();
        ((ISupportInitialize)this.chartControl1).EndInit();
        this.splitContainer2.Panel1.ResumeLayout(false);
        this.splitContainer2.Panel1.PerformLayout();
        this.splitContainer2.Panel2.ResumeLayout(false);
        ((ISupportInitialize)this.splitContainer2).EndInit();
        this.splitContainer2.ResumeLayout(false);
        this.splitContainer3.Panel1.ResumeLayout(false);
        this.splitContainer3.Panel1.PerformLayout();
        this.splitContainer3.Panel2.ResumeLayout(false);
        ((ISupportInitialize)this.splitContainer3).EndInit();
        this.splitContainer3.ResumeLayout(false);
        this.ResumeLayout(false);
    }
}
