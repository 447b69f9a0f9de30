/*
 * Lists impedance measurement results in a banded tree grid and exports them to CSV files.
 * AppendTouchStone takes an ActionRequest whose Source is an ImpedanceEntry, switches to the UI
 * thread and adds one root row of frequency, magnitude and phase, keeping the request as the row's
 * tag. Focus changes, the row context menu and double clicks read that tag to pass the request to
 * the main form, add it to or remove it from the session's capture list, or open a floating chart.
 * Export finds a capture group by _currentItem, the name of the last appended or checked item, and
 * writes either one report or a parameter file plus one sample file per capture. StartTreeUpdate
 * and FinishTreeUpdate wrap the grid's BeginUpdate and EndUpdate, so each start needs a matching
 * finish before the grid repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using UnitsNet;
using UnitsNet.Units;
using CsvWriter = CsvHelper.CsvWriter;

public sealed class ImpedanceTreeView : XtraUserControl, IDataView
{
    // Fields
    private readonly SlamTestSession _session;
    /// <summary>
    /// Receives each reading that ApplyCheckedSelection replays, so the chart matches the rows it
    /// appends.
    /// </summary>
    private readonly MeasurementChartView _chartView;

    /// <summary>
    /// Key into the session's capture groups that ExportFile uses; ExportFile does nothing when no
    /// group has this key.
    /// </summary>
    private string _currentItem;
    /// <summary>
    /// Decides whether new rows take focus, receives forwarded entries and owns the capture list
    /// that the context menu edits.
    /// </summary>
    private MainForm2 _mainForm;

    private IContainer components;
    private TreeList treeList;
    private TreeListBand treeListBand1;
    private TreeListColumn frequencyColumn;
    private TreeListBand treeListBand2;
    private TreeListColumn magnitudeColumn;
    private TreeListColumn phaseColumn;

    public ImpedanceTreeView(
        MainForm2 mainForm,
        SlamTestSession session,
        MeasurementChartView chartView)
    {
        _session = session;
        _chartView = chartView;
        _mainForm = mainForm;
        InitializeComponent();
        Dock = DockStyle.Fill;
    }

    // Properties
    public int NodeCount => this.treeList.Nodes.Count;

    /// <summary>
    /// The setter stores the site in the base control before registering it with SiteHelper.
    /// </summary>
    public override ISite Site
    {
        get => base.Site;
        set
        {
            base.Site = value;
            SiteHelper.Register(value);
        }
    }

    /// <summary>
    /// Same as the three-argument overload with skipFocus false, so the new row may take focus.
    /// </summary>
    public void AppendTouchStone(TreeListNode node, ActionRequest entry)
    {
        AppendTouchStone(node, entry, false);
    }

    // Methods
    public void AppendTouchStone(TreeListNode node, ActionRequest entry, bool skipFocus)
    {
        // The whole append runs through InvokeOnUiThread, because the tree may only be changed on
        // the control's thread.
        ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ImpedanceTreeView>(view =>
        {
            // Requests from any other source are ignored without adding a row.
            if(!(entry.Source is ImpedanceEntry))
                return;

            // A ComplexRatio row takes its frequency from ratio.Weight in hertz and its magnitude
            // and phase from the evaluated complex value; Complex.Phase is in radians.
            ComplexRatio ratio = entry.Result as ComplexRatio;
            if(ratio != null)
            {
                Complex value = ratio.Evaluate();
                // A null parent makes this a root row; the values follow the column order
                // frequency, magnitude, phase, and the request becomes the node tag.
                TreeListNode ratioNode = treeList.AppendNode(new object[] {
                    UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, ratio.Weight, 4),
                    UnitHelpers.FormatQuantity(ElectricResistanceUnit.Ohm, value.Magnitude, 4),
                    UnitHelpers.FormatQuantity(AngleUnit.Radian, value.Phase, 4)
                }, null, entry);
                _currentItem = entry.Name;
                // Focusing the row raises FocusedNodeChanged, which passes the request on to the
                // main form.
                if(!skipFocus && _mainForm.IsOverviewDown())
                {
                    treeList.FocusedNode = ratioNode;
                }
                // Returning here keeps a ratio result from also being tried as a SampleSet.
                return;
            }

            SampleSet samples = entry.Result as SampleSet;
            if(samples == null)
                return;

            // A phase exactly equal to Angle.FromDegrees(-300000000.0) is shown as a fixed
            // resolved string instead of a formatted angle.
            TreeListNode treeListNode = treeList.AppendNode(new object[] {
                UnitHelpers.FormatQuantity(samples.GetFrequency()),
                UnitHelpers.FormatQuantity(ElectricResistanceUnit.Ohm, samples.GetMagnitude(), 4),
                samples.GetPhase() == Angle.FromDegrees(-300000000.0) ?
                    StringResolver.GetString(-1079653862) : UnitHelpers.FormatQuantity(samples.GetPhase())
            }, null, entry);
            _currentItem = entry.Name;
            if(!skipFocus && _mainForm.IsOverviewDown())
            {
                treeList.FocusedNode = treeListNode;
            }
        }));
    }

    public void StartTreeUpdate() => ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ImpedanceTreeView>(view => treeList.BeginUpdate()));

    public void ClearTree() => ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ImpedanceTreeView>(view => treeList.Nodes.Clear()));

    public void FinishTreeUpdate() => ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ImpedanceTreeView>(view => treeList.EndUpdate()));

    /// <summary>
    /// Setting focus to null and back raises FocusedNodeChanged again, so the main form gets the
    /// current request again even though focus does not move.
    /// </summary>
    public void RefocusNode() => ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<ImpedanceTreeView>(view =>
    {
        TreeListNode focusedNode = treeList.FocusedNode;
        treeList.FocusedNode = null;
        treeList.FocusedNode = focusedNode;
    }));

    public void ApplyCheckedSelection(TreeListNodes nodes)
    {
        // Replays results only while the session runs a MeasurementController on a SweepChannel;
        // otherwise nothing changes.
        if(!(_session.ModeRunner is MeasurementController) || !(_session.GetCurrentDevice() is SweepChannel))
            return;

        // Only the first checked node counts; its tag, read as a string, is the capture group key.
        TreeListNode node = Enumerable.FirstOrDefault<TreeListNode>(nodes, treeListNode => treeListNode.Checked);
        if(node == null)
            return;

        // If the tag is not a string, _currentItem becomes null.
        _currentItem = node.Tag as string;
        CaptureGroup<IDateStamped, ActionRequest> group;
        if(!_session.GetCaptureGroups().TryGetValue(_currentItem, out group))
        {
            return;
        }
        // Each capture adds its first request as a new row without taking focus and sends it to
        // the chart. With three captures, three rows are added.
        foreach(IReadOnlyCollection<ActionRequest> collection in group.Values)
        {
            ActionRequest entry = Enumerable.FirstOrDefault<ActionRequest>(collection);
            AppendTouchStone(node, entry, true);
            _chartView.HandleReadingUpdated(entry);
        }
    }

    private void TreeListFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
        // A null node sends a null request; -1 is passed as the index.
        _mainForm.ForwardEntryAt((e.Node != null ? e.Node.Tag : null) as ActionRequest, -1);
    }

    private void TreeListPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
        // Items are added only to the row menu, not to the column or empty-area menus.
        if(e.MenuType != TreeListMenuType.Node)
        {
            return;
        }
        ActionRequest entry = treeList.FocusedNode.Tag as ActionRequest;
        if(entry != null)
        {
            // The first item offers adding to the plot when the focused request is not yet
            // captured, and removing it when it is.
            if(!_mainForm.session.GetCaptures().Contains(entry))
            {
                ((DXSubMenuItem) e.Menu).Items.Add(new DXMenuItem(StringResolver.GetString(-1079654408), delegate(object s, EventArgs args)
                {
                    // The focused node is read again when the item is clicked, because focus may
                    // have moved since the menu opened.
                    if(treeList.FocusedNode == null)
                    {
                        return;
                    }

                    ActionRequest focusedEntry = treeList.FocusedNode.Tag as ActionRequest;
                    // The Contains check keeps a request from being added twice, but
                    // ForwardEntryAdded is raised either way.
                    if(!_mainForm.session.GetCaptures().Contains(focusedEntry))
                        _mainForm.session.GetCaptures().Add(focusedEntry);
                    _mainForm.ForwardEntryAdded(focusedEntry);
                }, IconResources.GetPlotIcon(), DXMenuItemPriority.Normal)
                {
                    BeginGroup = true
                });
            }
            else
                ((DXSubMenuItem) e.Menu).Items.Add(new DXMenuItem(StringResolver.GetString(-1079654524), new EventHandler(RemoveFromPlotMenuItemOnClick), IconResources.GetRemoveIcon(), DXMenuItemPriority.Normal)
                {
                    BeginGroup = true
                });
        }

        ((DXSubMenuItem) e.Menu).Items.Add(new DXMenuItem(StringResolver.GetString(-1079654483), new EventHandler(ExportFile), IconResources.GetSaveIcon(), DXMenuItemPriority.Normal)
        {
            BeginGroup = true
        });
    }

    /// <summary>
    /// Removes the focused request from the session's captures and tells the main form.
    /// </summary>
    private void RemoveFromPlotMenuItemOnClick(object sender, EventArgs eventArgs)
    {
        if(treeList.FocusedNode == null)
        {
            return;
        }

        ActionRequest entry = treeList.FocusedNode.Tag as ActionRequest;
        _mainForm.session.GetCaptures().Remove(entry);
        _mainForm.ForwardEntryRemoved(entry);
    }

    /// <summary>
    /// SaveFileDialog.FilterIndex starts at 1: filter 1 writes the single report and any other
    /// filter writes the multi-file export.
    /// </summary>
    public void ExportFile(object sender, EventArgs eventArgs)
    {
        CaptureGroup<IDateStamped, ActionRequest> group;
        if(!_session.GetCaptureGroups().TryGetValue(_currentItem, out group))
        {
            return;
        }

        using(SaveFileDialog saveFileDialog = new SaveFileDialog())
        {
            saveFileDialog.Filter = StringResolver.GetString(-1079653872);
            DialogResult dialogResult = saveFileDialog.ShowDialog();
            if(dialogResult != DialogResult.OK)
            {
                return;
            }

            if(saveFileDialog.FilterIndex == 1)
            {
                WriteReport(saveFileDialog.FileName, group);
                return;
            }

            SaveFileToSDOMFormat(saveFileDialog.FileName, group);
        }
    }

    /// <summary>
    /// Writes a header row of five fields, then one row per capture with the frequency in kilohertz
    /// and the raw magnitude and phase values. The first data row also carries the low and high
    /// currents, so with three captures it has five fields and the next two rows have three.
    /// </summary>
    public void WriteReport(string filePath, CaptureGroup<IDateStamped, ActionRequest> group)
    {
        bool currentsWritten = false;
        using(CsvWriter writer = new CsvWriter(File.CreateText(filePath), CultureInfo.CurrentCulture, false))
        {
            // Takes the first capture before the loop, so the group must hold at least one
            // capture; the loop overwrites both values.
            KeyValuePair<IDateStamped, IReadOnlyCollection<ActionRequest>> keyValuePair = Enumerable.FirstOrDefault<KeyValuePair<IDateStamped, IReadOnlyCollection<ActionRequest>>>(group);
            ActionRequest entry = Enumerable.FirstOrDefault<ActionRequest>(keyValuePair.Value);
            ImpedanceEntry impedanceEntry = (ImpedanceEntry) entry.Source;

            writer.WriteField(StringResolver.GetString(-1079763846));
            writer.WriteField(StringResolver.GetString(-1079654014));
            writer.WriteField(StringResolver.GetString(-1079653998));
            writer.WriteField(StringResolver.GetString(-1079744627));
            writer.WriteField(StringResolver.GetString(-1079744799));
            writer.NextRecord();
            foreach(IReadOnlyCollection<ActionRequest> collection in group.Values)
            {
                entry = Enumerable.FirstOrDefault<ActionRequest>(collection);
                impedanceEntry = (ImpedanceEntry) entry.Source;
                ComplexRatio ratio = entry.Result as ComplexRatio;
                if(ratio != null)
                {
                    Complex value = ratio.Evaluate();
                    // The frequency comes from the ImpedanceEntry, not from ratio.Weight as in the
                    // tree. The phase is written in radians.
                    writer.WriteField(UnitHelpers.FormatQuantity(FrequencyUnit.Kilohertz, impedanceEntry.GetFrequency().Kilohertz, 4));
                    writer.WriteField<double>(value.Magnitude);
                    writer.WriteField<double>(value.Phase);
                }
                else
                {
                    SampleSet samples = entry.Result as SampleSet;
                    if(samples != null)
                    {
                        writer.WriteField(UnitHelpers.FormatQuantity(FrequencyUnit.Kilohertz, impedanceEntry.GetFrequency().Kilohertz, 4));
                        writer.WriteField<double>(samples.GetMagnitude());
                        // Sample set phases are written in degrees through a resolved format
                        // string, or as the fixed string for the marker value.
                        writer.WriteField(samples.GetPhase() == Angle.FromDegrees(-300000000.0) ?
                            StringResolver.GetString(-1079653862) :
                            string.Format(StringResolver.GetString(-1079741942), samples.GetPhase().Degrees));
                    }
                }

                if(!currentsWritten)
                {
                    currentsWritten = true;
                    writer.WriteField(StringResolver.GetString(-1079653978) + UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, impedanceEntry.GetLowCurrent().Value, 4) + StringResolver.GetString(-1079764477));
                    writer.WriteField(StringResolver.GetString(-1079653978) + UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, impedanceEntry.GetHighCurrent().Value, 4) + StringResolver.GetString(-1079764477));
                }

                writer.NextRecord();
            }
        }
    }

    /// <summary>
    /// Splits the chosen path into folder and base name, writes one parameter file, then writes one
    /// sample file per capture.
    /// </summary>
    private void SaveFileToSDOMFormat(string filePath, CaptureGroup<IDateStamped, ActionRequest> group)
    {
        string extension = Path.GetExtension(filePath);
        string directoryName = Path.GetDirectoryName(filePath);
        char separatorChar = Path.DirectorySeparatorChar;
        string folder = directoryName + separatorChar.ToString();
        // Replace removes every copy of the folder and extension text: "C:\data\run.csv" gives
        // folder "C:\data\" and name "run".
        string fileName = filePath.Replace(folder, string.Empty).Replace(extension, string.Empty);

        // The parameter file is named from the base name, a resolved suffix and the same
        // extension, UTF-8 encoded. It holds one row per capture with low current, high current
        // and frequency in hertz.
        using(var parameterWriter = new CsvWriter(new StreamWriter(File.Open(Path.Combine(folder, fileName + StringResolver.GetString(-1079653955) + extension), FileMode.Create), Encoding.UTF8), CultureInfo.CurrentCulture, false))
        {
            parameterWriter.WriteField(StringResolver.GetString(-1079744627));
            parameterWriter.WriteField(StringResolver.GetString(-1079744799));
            parameterWriter.WriteField(StringResolver.GetString(-1079763846));
            parameterWriter.NextRecord();

            foreach(IReadOnlyCollection<ActionRequest> collection in group.Values)
            {
                ImpedanceEntry impedanceEntry = (ImpedanceEntry)
                    Enumerable.FirstOrDefault<ActionRequest>(collection).Source;

                parameterWriter.WriteField(StringResolver.GetString(-1079653978) + UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, impedanceEntry.GetLowCurrent().Value, 4) + StringResolver.GetString(-1079764477));
                parameterWriter.WriteField(StringResolver.GetString(-1079653978) + UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, impedanceEntry.GetHighCurrent().Value, 4) + StringResolver.GetString(-1079764477));
                parameterWriter.WriteField(UnitHelpers.FormatQuantity(FrequencyUnit.Hertz, impedanceEntry.GetFrequency().Hertz, 4));
                parameterWriter.NextRecord();
            }
        }

        // The index numbers the sample files from 0 in group order.
        int index = 0;
        using(var enumerator = group.Values.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                ActionRequest entry = Enumerable.FirstOrDefault<ActionRequest>(enumerator.Current);
                // The row count comes from the length of the first sample channel; series[0] and
                // series[1] must have at least that many values.
                int sampleCount = entry.Samples[0].Length;
                DataSeries2[] series = entry.GetSeries(Array.Empty<IBulkProcessor>());

                // PadLeft(1, '_') changes the format string only if it is shorter than one
                // character. The format gets the base name, the running index and the extension as
                // arguments 0, 1 and 2.
                var filePathText = Path.Combine(folder, string.Format(StringResolver.GetString(-1079654065).PadLeft(1, '_'),
                    fileName, index++, extension));

                using(var fileWriter = new CsvWriter(File.CreateText(filePathText), CultureInfo.CurrentCulture, false))
                {
                    fileWriter.WriteField(StringResolver.GetString(-1079654050));
                    fileWriter.WriteField(StringResolver.GetString(-1079653649));
                    fileWriter.WriteField(StringResolver.GetString(-1079648858));
                    fileWriter.NextRecord();

                    for(int sample = 0; sample < sampleCount; sample++)
                    {
                        // Time is the sample index divided by SampleRate: at 1000 samples per
                        // unit, sample 3 is written as 0.003.
                        fileWriter.WriteField<double>(sample * (1d / entry.SampleRate));
                        fileWriter.WriteField<float>(series[0][sample]);
                        fileWriter.WriteField<float>(series[1][sample]);
                        fileWriter.NextRecord();
                    }
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Releases the designer container's components only on an explicit dispose, not during
        // finalization.
        if(disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

#region Windows Form Designer generated code

    /// <summary>
    /// Builds two bands: frequency in the first, magnitude and phase in the second. The columns are
    /// read-only and use custom sorting. A double-click on a row whose tag is an ActionRequest
    /// opens that request in a floating ChartForm.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.treeList = new TreeList();
        this.treeListBand1 = new TreeListBand();
        this.frequencyColumn = new TreeListColumn();
        this.treeListBand2 = new TreeListBand();
        this.magnitudeColumn = new TreeListColumn();
        this.phaseColumn = new TreeListColumn();
        ((ISupportInitialize) (this.treeList)).BeginInit();
        SuspendLayout();
        // 
        // treeList
        // 
        this.treeList.Bands.AddRange(new TreeListBand[] {
                                                            this.treeListBand1,
                                                            this.treeListBand2});
        this.treeList.Columns.AddRange(new TreeListColumn[] {
                                                                this.frequencyColumn,
                                                                this.magnitudeColumn,
                                                                this.phaseColumn});
        this.treeList.Dock = DockStyle.Fill;
        this.treeList.Location = new Point(0, 0);
        this.treeList.Name = StringResolver.GetString(-1079654061);
        this.treeList.OptionsCustomization.AllowQuickHideColumns = false;
        this.treeList.OptionsCustomization.ShowBandsInCustomizationForm = false;
        this.treeList.Size = new Size(353, 476);
        this.treeList.TabIndex = 1;
        this.treeList.FocusedNodeChanged += this.TreeListFocusedNodeChanged;
        this.treeList.PopupMenuShowing += this.TreeListPopupMenuShowing;
        this.treeList.MouseDoubleClick += (sender, args) =>
        {
            TreeListHitInfo treeListHitInfo = this.treeList.CalcHitInfo(args.Location);
            if(treeListHitInfo == null || treeListHitInfo.Node == null)
                return;

            ActionRequest entry = treeListHitInfo.Node.Tag as ActionRequest;
            if(entry == null)
                return;

            MainForm.AddDockedPanel(new ChartForm(entry, false), DockingStyle.Float, null);
        };
        // 
        // treeListBand1
        // 
        this.treeListBand1.Caption = StringResolver.GetString(-1079652118);
        this.treeListBand1.Columns.Add(this.frequencyColumn);
        this.treeListBand1.Name = StringResolver.GetString(-1079654042);
        // 
        // frequencyColumn
        // 
        this.frequencyColumn.Caption = StringResolver.GetString(-1079763846);
        this.frequencyColumn.FieldName = StringResolver.GetString(-1079763846);
        this.frequencyColumn.Name = StringResolver.GetString(-1079654029);
        this.frequencyColumn.OptionsColumn.AllowEdit = false;
        this.frequencyColumn.SortMode = ColumnSortMode.Custom;
        this.frequencyColumn.ToolTip = StringResolver.GetString(-1079763846);
        this.frequencyColumn.Visible = true;
        this.frequencyColumn.VisibleIndex = 0;
        // 
        // treeListBand2
        // 
        this.treeListBand2.Caption = StringResolver.GetString(-1079655104);
        this.treeListBand2.Columns.Add(this.magnitudeColumn);
        this.treeListBand2.Columns.Add(this.phaseColumn);
        this.treeListBand2.Name = StringResolver.GetString(-1079654137);
        // 
        // magnitudeColumn
        // 
        this.magnitudeColumn.Caption = StringResolver.GetString(-1079654014);
        this.magnitudeColumn.FieldName = StringResolver.GetString(-1079654014);
        this.magnitudeColumn.Name = StringResolver.GetString(-1079654125);
        this.magnitudeColumn.OptionsColumn.AllowEdit = false;
        this.magnitudeColumn.SortMode = ColumnSortMode.Custom;
        this.magnitudeColumn.ToolTip = StringResolver.GetString(-1079654107);
        this.magnitudeColumn.Visible = true;
        this.magnitudeColumn.VisibleIndex = 5;
        // 
        // phaseColumn
        // 
        this.phaseColumn.Caption = StringResolver.GetString(-1079653998);
        this.phaseColumn.FieldName = StringResolver.GetString(-1079653998);
        this.phaseColumn.Name = StringResolver.GetString(-1079654197);
        this.phaseColumn.OptionsColumn.AllowEdit = false;
        this.phaseColumn.SortMode = ColumnSortMode.Custom;
        this.phaseColumn.ToolTip = StringResolver.GetString(-1079654181);
        this.phaseColumn.Visible = true;
        this.phaseColumn.VisibleIndex = 6;
        // 
        // ImpedanceTreeView
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(this.treeList);
        Name = StringResolver.GetString(-1079654171);
        Size = new Size(353, 476);
        ((ISupportInitialize) (this.treeList)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

#endregion
}
