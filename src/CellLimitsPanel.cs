/*
 * A WinForms panel shows one power-module reading and lets the user edit the minimum, nominal and
 * maximum voltage limits held by the reading's Tail object. LoadDevice must run first: it stores
 * the session and reading, fills the read-only tree, and seeds the three limit editors from the
 * reading's voltage bounds. RefreshEditors later reloads the editors from Tail and recomputes the
 * total-power box through UpdateDeviceState. Each editor's Validating handler parses the typed
 * text, checks it against the other two limits, and writes it back to Tail only when every check
 * passes. The isRefreshing flag keeps those handlers idle while the code itself rewrites the
 * editors.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using UnitsNet;
using LibSlammer;
using Font = System.Drawing.Font;

public sealed class CellLimitsPanel : DevExpress.XtraEditors.XtraUserControl
{
    /// <summary>
    /// True only for the length of RefreshEditors, so the Validating handlers return at once
    /// instead of parsing and range-checking text that the code is writing.
    /// </summary>
    bool isRefreshing;
    public TestSession Device;
    public PowerModuleReading Pack;
    /// <summary>
    /// Written only through SetTotalPower, and only from UpdateDeviceState; GetTotalPower reads it
    /// back, including inside the summing loop.
    /// </summary>
    private UnitsNet.Power totalPower;
    public UnitsNet.Power GetTotalPower()
    {
        return totalPower;
    }

    private void SetTotalPower(UnitsNet.Power power)
    {
        totalPower = power;
    }

    /// <summary>
    /// Rebuilds the tree from scratch: five top-level rows for the reading's bounds and currents,
    /// then one parent row per entry with seven child rows, and finally seeds Tail and the limit
    /// editors from the reading's upper and lower voltages.
    /// </summary>
    internal void LoadDevice(TestSession session, PowerModuleReading reading)
    {
        Device = session;
        Pack = reading;
        treeList.Nodes.Clear();
        treeList.AppendNode(new object[] { StringResolver.GetString(-1079744823), UnitHelpers.FormatQuantity(reading.GetUpperVoltage()) }, null);
        treeList.AppendNode(new object[] { StringResolver.GetString(-1079744710), UnitHelpers.FormatQuantity(reading.GetLowerVoltage()) }, null);
        treeList.AppendNode(new object[] { StringResolver.GetString(-1079650118), UnitHelpers.FormatQuantity(reading.GetPrimaryCurrent()) }, null);
        treeList.AppendNode(new object[] { StringResolver.GetString(-1079650231), UnitHelpers.FormatQuantity(reading.GetSecondaryCurrent()) }, null);
        treeList.AppendNode(new object[] { StringResolver.GetString(-1079650217), UnitHelpers.FormatQuantity(reading.GetReserveCurrent()) }, null);
        for (int i = 0;i < reading.Entries.Count;i++)
        {
            var entry = reading.Entries[i];
            // The parent row's label is built from the entry's index and its value cell is empty;
            // the seven rows below hang from it.
            var entryNode = treeList.AppendNode(new object[] { string.Format(StringResolver.GetString(-1079650200), i), string.Empty }, null);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650118), UnitHelpers.FormatQuantity(entry.Current) }, entryNode);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650183), UnitHelpers.FormatQuantity(entry.InputPower) }, entryNode);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650297), UnitHelpers.FormatQuantity(entry.OutputPower) }, entryNode);
            // The three temperature values are put into the tree as they are, not passed through
            // FormatQuantity like the other columns.
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650283), entry.CellTemperature }, entryNode);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650264), entry.BoardTemperature }, entryNode);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079650246), entry.AmbientTemperature }, entryNode);
            treeList.AppendNode(new object[] { StringResolver.GetString(-1079648306), UnitHelpers.FormatQuantity(entry.InternalResistance) }, entryNode);
        }
        
        maximumEdit.Text = UnitHelpers.FormatQuantity(reading.GetUpperVoltage());
        // Nominal starts at the midpoint of the bounds in millivolts, e.g. upper 4200 mV and lower
        // 3000 mV give (4200 + 3000) / 2 = 3600 mV.
        nominalEdit.Text = UnitHelpers.FormatQuantity(UnitsNet.ElectricPotential.FromMillivolts((reading.GetUpperVoltage().Millivolts + reading.GetLowerVoltage().Millivolts) / 2));
        minimumEdit.Text = UnitHelpers.FormatQuantity(reading.GetLowerVoltage());
        decimal minimum;
        // Each editor's text is parsed with Tail and then formatted back, so the editor shows
        // Tail's format and Tail receives the same decimal value.
        reading.Tail.TryParse(minimumEdit.Text, out minimum);
        decimal nominal;
        reading.Tail.TryParse(nominalEdit.Text, out nominal);
        decimal maximum;
        reading.Tail.TryParse(maximumEdit.Text, out maximum);
        minimumEdit.Text = reading.Tail.Format(minimum);
        reading.Tail.SetMinimum(minimum);
        nominalEdit.Text = reading.Tail.Format(nominal);
        reading.Tail.SetNominal(nominal);
        maximumEdit.Text = reading.Tail.Format(maximum);
        reading.Tail.SetMaximum(maximum);
        
    }

    /// <summary>
    /// Needs Pack set by LoadDevice, because each limit is read from Pack.Tail. A null connection
    /// gives a null device, so the total-power box takes its no-device branch. An editor is
    /// rewritten only when Tail can parse the limit's string form.
    /// </summary>
    public void RefreshEditors(DeviceConnection connection)
    {
        isRefreshing = true;
        var device = connection?.GetDevice() as SlammerDevice3;
        UpdateDeviceState(device);
        UnitsNet.ElectricPotential limit = Pack.Tail.GetMinimum();
        if (Pack.Tail.TryParse(limit.ToString(), out var minimum))
        {
            minimumEdit.Text = Pack.Tail.Format(minimum);
        }
        limit = Pack.Tail.GetMaximum();
        if (Pack.Tail.TryParse(limit.ToString(), out var maximum))
        {
            maximumEdit.Text = Pack.Tail.Format(maximum);
        }
        limit = Pack.Tail.GetNominal();
        if (Pack.Tail.TryParse(limit.ToString(), out var nominal))
        {
            nominalEdit.Text = Pack.Tail.Format(nominal);
        }
        isRefreshing = false;
    }

    /// <summary>
    /// Turns the whole panel off through DisableSelf, with the call marshalled by InvokeOnUiThread.
    /// </summary>
    internal void DisableInput()
    {
        ControlExtensions.InvokeOnUiThread<CellLimitsPanel>(this, DisableSelf);
    }

    internal void EnableInput()
    {
        ControlExtensions.InvokeOnUiThread<CellLimitsPanel>(this, panel =>
        {
            Enabled = true;
        });
    }

    /// <summary>
    /// Cancel is set before the checks and cleared only when all of them pass; bad text or a value
    /// above nominal or maximum throws an ArgumentException. For example, with nominal 3.6 V, 3.0
    /// passes and 3.7 throws. Only a passing value is reformatted and stored with SetMinimum.
    /// </summary>
    private void MinimumEdit_Validating(object sender, CancelEventArgs e)
    {
        if (isRefreshing)
        {
            return;
        }
        e.Cancel = true;
        if (!Pack.Tail.TryParse(minimumEdit.Text, out var value))
        {
            throw new ArgumentException(StringResolver.GetString(-1079764477) + minimumEdit.Text + StringResolver.GetString(-1079648319));
        }
        UnitsNet.ElectricPotential nominal = Pack.Tail.GetNominal();
        if (value > (decimal)nominal.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079764477) + minimumEdit.Text + StringResolver.GetString(-1079648286));
        }
        UnitsNet.ElectricPotential maximum = Pack.Tail.GetMaximum();
        if (value > (decimal)maximum.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079764477) + minimumEdit.Text + StringResolver.GetString(-1079648356));
        }
        e.Cancel = false;
        minimumEdit.Text = Pack.Tail.Format(value);
        Pack.Tail.SetMinimum(value);
    }

    /// <summary>
    /// Nominal must lie between minimum and maximum, with both ends allowed: with a minimum of 3.0
    /// V and a maximum of 4.2 V, 4.2 is accepted and 4.3 throws.
    /// </summary>
    private void NominalEdit_Validating(object sender, CancelEventArgs e)
    {
        if (isRefreshing)
        {
            return;
        }
        e.Cancel = true;
        if (!Pack.Tail.TryParse(nominalEdit.Text, out var value))
        {
            throw new ArgumentException(StringResolver.GetString(-1079764477) + nominalEdit.Text + StringResolver.GetString(-1079648319));
        }
        UnitsNet.ElectricPotential minimum = Pack.Tail.GetMinimum();
        if (value < (decimal)minimum.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079648330));
        }
        UnitsNet.ElectricPotential maximum = Pack.Tail.GetMaximum();
        if (value > (decimal)maximum.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079648409));
        }
        e.Cancel = false;
        nominalEdit.Text = Pack.Tail.Format(value);
        Pack.Tail.SetNominal(value);
    }

    /// <summary>
    /// Maximum must be at least the current minimum and nominal; comparisons are done in volts as
    /// decimals, the same as in the other two handlers.
    /// </summary>
    private void MaximumEdit_Validating(object sender, CancelEventArgs e)
    {
        if (isRefreshing)
        {
            return;
        }
        e.Cancel = true;
        if (!Pack.Tail.TryParse(maximumEdit.Text, out var value))
        {
            throw new ArgumentException(StringResolver.GetString(-1079764477) + maximumEdit.Text + StringResolver.GetString(-1079648319));
        }
        UnitsNet.ElectricPotential minimum = Pack.Tail.GetMinimum();
        if (value < (decimal)minimum.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079648485));
        }
        UnitsNet.ElectricPotential nominal = Pack.Tail.GetNominal();
        if (value < (decimal)nominal.Volts)
        {
            throw new ArgumentException(StringResolver.GetString(-1079648564));
        }
        e.Cancel = false;
        maximumEdit.Text = Pack.Tail.Format(value);
        Pack.Tail.SetMaximum(value);
    }

    /// <summary>
    /// The local function Apply does the work through InvokeOnUiThread and leaves the power box
    /// disabled in every case. The cases are: a test is running; an LSP_JR device whose reading has
    /// entries; any other device; or no device at all.
    /// </summary>
    public void UpdateDeviceState(SlammerDevice3 device)
    {
        ControlExtensions.InvokeOnUiThread<CellLimitsPanel>(this, Apply);
        void Apply(CellLimitsPanel panel)
        {
            
            totalPowerEdit.Enabled = false;
            if (device != null)
            {
                if (device.IsTestActive())
                {
                    totalPowerEdit.Text = StringResolver.GetString(-1079742332);
                    // While a test is active, the stored total is set to one petawatt and the box
                    // shows a fixed string in place of a number.
                    SetTotalPower(UnitsNet.Power.FromPetawatts(1));
                }
                else if (device.GetDeviceType() == LibSlammer.LSDeviceType.LSP_JR && Pack != null && Pack.Entries.Count > 0)
                {
                    // The total is reset to zero before summing, so repeated calls do not pile up;
                    // e.g. entries drawing 10 W and 15 W give 25 W.
                    SetTotalPower(UnitsNet.Power.Zero);
                    for (int i = 0;i < Pack.Entries.Count;i++)
                    {
                        SetTotalPower(GetTotalPower() + Pack.Entries[i].InputPower);
                    }
                    totalPowerEdit.Text = UnitHelpers.FormatQuantity(GetTotalPower());
                }
                else
                {
                    // ReadPower is called once for the displayed text and again for the stored
                    // value.
                    totalPowerEdit.Text = device.ReadPower().ToString();
                    SetTotalPower(device.ReadPower());
                }
            }
            else
            {
                totalPowerEdit.Text = StringResolver.GetString(-1079650140);
                CellLimitsPanel target = this;
                // With no device, the stored total becomes the default Power value.
                UnitsNet.Power power = default;
                target.SetTotalPower(power);
            }
        }
    }

    private DevExpress.XtraEditors.TextEdit minimumEdit;
    private DevExpress.XtraEditors.TextEdit maximumEdit;

    private System.ComponentModel.IContainer components = null;

    private DevExpress.XtraEditors.TextEdit totalPowerEdit;

    private DevExpress.XtraEditors.GroupControl mainGroup;
    private Label nominalLabel;
    private Label maximumLabel;
    private Label minimumLabel;
    private TextEdit nominalEdit;
    private DevExpress.XtraLayout.LayoutControl layoutControl;
    private DevExpress.XtraLayout.LayoutControlGroup layoutRoot;
    private DevExpress.XtraTreeList.TreeList treeList;
    private DevExpress.XtraTreeList.Columns.TreeListColumn nameColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn valueColumn;
    private DevExpress.XtraBars.Bar toolBar;
    private DevExpress.XtraEditors.GroupControl powerGroup;
    private DevExpress.XtraLayout.LayoutControlItem limitsLayoutItem;
    private DevExpress.XtraLayout.LayoutControlItem powerLayoutItem;
    private GroupControl limitsGroup;
    private TreeListColumn extraNameColumn;
    private TreeListColumn extraValueColumn;
    private LayoutControlItem treeLayoutItem;

    /// <summary>
    /// Frees the designer component container, when there is one, before the base control cleans
    /// up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Property setup sits between the BeginInit/SuspendLayout calls and the matching
    /// EndInit/ResumeLayout calls, so layout is computed once. The three Validating handlers are
    /// attached here. The limits group is fixed at 301×77 in the top-left corner, the power group
    /// sits to its right, and the tree fills the area below.
    /// </summary>
    void InitializeComponent()
    {
        nominalLabel = new Label();
        maximumLabel = new Label();
        minimumLabel = new Label();
        minimumEdit = new DevExpress.XtraEditors.TextEdit();
        nominalEdit = new DevExpress.XtraEditors.TextEdit();
        maximumEdit = new DevExpress.XtraEditors.TextEdit();
        mainGroup = new DevExpress.XtraEditors.GroupControl();
        layoutControl = new DevExpress.XtraLayout.LayoutControl();
        treeList = new DevExpress.XtraTreeList.TreeList();
        nameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        valueColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        powerGroup = new DevExpress.XtraEditors.GroupControl();
        totalPowerEdit = new DevExpress.XtraEditors.TextEdit();
        limitsGroup = new DevExpress.XtraEditors.GroupControl();
        layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
        limitsLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
        powerLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
        treeLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
        toolBar = new DevExpress.XtraBars.Bar();
        extraNameColumn = new TreeListColumn();
        extraValueColumn = new TreeListColumn();
        ((System.ComponentModel.ISupportInitialize)(minimumEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(nominalEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(maximumEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(mainGroup)).BeginInit();
        mainGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(layoutControl)).BeginInit();
        layoutControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(treeList)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(powerGroup)).BeginInit();
        powerGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(totalPowerEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(limitsGroup)).BeginInit();
        limitsGroup.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(layoutRoot)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(limitsLayoutItem)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(powerLayoutItem)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(treeLayoutItem)).BeginInit();
        SuspendLayout();
        // 
        // nominalLabel
        // 
        nominalLabel.Font = new Font(StringResolver.GetString(-1079644256), 11F);
        nominalLabel.Location = new Point(104, 22);
        nominalLabel.Name = StringResolver.GetString(-1079648515);
        nominalLabel.Size = new Size(89, 18);
        nominalLabel.TabIndex = 0;
        nominalLabel.Text = StringResolver.GetString(-1079746325);
        nominalLabel.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // maximumLabel
        // 
        maximumLabel.Font = new Font(StringResolver.GetString(-1079644256), 11F);
        maximumLabel.Location = new Point(9, 22);
        maximumLabel.Name = StringResolver.GetString(-1079648527);
        maximumLabel.Size = new Size(89, 18);
        maximumLabel.TabIndex = 0;
        maximumLabel.Text = StringResolver.GetString(-1079648635);
        maximumLabel.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // minimumLabel
        // 
        minimumLabel.Font = new Font(StringResolver.GetString(-1079644256), 11F);
        minimumLabel.Location = new Point(199, 23);
        minimumLabel.Name = StringResolver.GetString(-1079648617);
        minimumLabel.Size = new Size(89, 18);
        minimumLabel.TabIndex = 0;
        minimumLabel.Text = StringResolver.GetString(-1079648597);
        minimumLabel.TextAlign = ContentAlignment.MiddleCenter;
        // 
        // minimumEdit
        // 
        minimumEdit.EditValue = StringResolver.GetString(-1079648579);
        minimumEdit.Location = new Point(199, 43);
        minimumEdit.Name = StringResolver.GetString(-1079648589);
        minimumEdit.Size = new Size(89, 20);
        minimumEdit.TabIndex = 3;
        minimumEdit.Validating += MinimumEdit_Validating;
        // 
        // nominalEdit
        // 
        nominalEdit.EditValue = StringResolver.GetString(-1079648579);
        nominalEdit.Location = new Point(104, 43);
        nominalEdit.Name = StringResolver.GetString(-1079648698);
        nominalEdit.Size = new Size(89, 20);
        nominalEdit.TabIndex = 2;
        nominalEdit.Validating += NominalEdit_Validating;
        // 
        // maximumEdit
        // 
        maximumEdit.EditValue = StringResolver.GetString(-1079648579);
        maximumEdit.Location = new Point(9, 43);
        maximumEdit.Name = StringResolver.GetString(-1079648679);
        maximumEdit.Size = new Size(89, 20);
        maximumEdit.TabIndex = 1;
        maximumEdit.Validating += MaximumEdit_Validating;
        // 
        // mainGroup
        // 
        mainGroup.Controls.Add(layoutControl);
        mainGroup.Dock = DockStyle.Fill;
        mainGroup.Location = new Point(3, 3);
        mainGroup.Name = StringResolver.GetString(-1079648660);
        mainGroup.Size = new Size(401, 359);
        mainGroup.TabIndex = 0;
        mainGroup.Text = StringResolver.GetString(-1079648648);
        // 
        // layoutControl
        // 
        layoutControl.Controls.Add(treeList);
        layoutControl.Controls.Add(powerGroup);
        layoutControl.Controls.Add(limitsGroup);
        layoutControl.Dock = DockStyle.Fill;
        layoutControl.Location = new Point(2, 23);
        layoutControl.Name = StringResolver.GetString(-1079648763);
        layoutControl.Root = layoutRoot;
        layoutControl.Size = new Size(397, 334);
        layoutControl.TabIndex = 0;
        layoutControl.Text = StringResolver.GetString(-1079648750);
        // 
        // treeList
        // 
        treeList.Columns.AddRange(new TreeListColumn[] { nameColumn, valueColumn });
        treeList.Location = new Point(2, 79);
        treeList.Name = StringResolver.GetString(-1079648707);
        treeList.OptionsBehavior.Editable = false;
        treeList.OptionsBehavior.ReadOnly = true;
        treeList.OptionsCustomization.AllowColumnMoving = false;
        treeList.OptionsCustomization.AllowQuickHideColumns = false;
        treeList.Size = new Size(393, 253);
        treeList.TabIndex = 4;
        treeList.TabStop = false;
        // 
        // nameColumn
        // 
        nameColumn.Caption = StringResolver.GetString(-1079687055);
        nameColumn.FieldName = StringResolver.GetString(-1079687055);
        nameColumn.Name = StringResolver.GetString(-1079648817);
        nameColumn.Visible = true;
        nameColumn.VisibleIndex = 0;
        // 
        // valueColumn
        // 
        valueColumn.Caption = StringResolver.GetString(-1079648831);
        valueColumn.FieldName = StringResolver.GetString(-1079648831);
        valueColumn.Name = StringResolver.GetString(-1079648810);
        valueColumn.Visible = true;
        valueColumn.VisibleIndex = 1;
        // 
        // powerGroup
        // 
        powerGroup.Controls.Add(totalPowerEdit);
        powerGroup.Location = new Point(303, 2);
        powerGroup.Name = StringResolver.GetString(-1079648792);
        powerGroup.Size = new Size(92, 73);
        powerGroup.TabIndex = 41;
        powerGroup.Text = StringResolver.GetString(-1079648779);
        // 
        // totalPowerEdit
        // 
        totalPowerEdit.EditValue = StringResolver.GetString(-1079650140);
        totalPowerEdit.Enabled = false;
        totalPowerEdit.Location = new Point(5, 26);
        totalPowerEdit.Name = StringResolver.GetString(-1079648892);
        totalPowerEdit.Size = new Size(81, 20);
        totalPowerEdit.TabIndex = 0;
        totalPowerEdit.TabStop = false;
        // 
        // limitsGroup
        // 
        limitsGroup.Controls.Add(minimumEdit);
        limitsGroup.Controls.Add(maximumLabel);
        limitsGroup.Controls.Add(maximumEdit);
        limitsGroup.Controls.Add(minimumLabel);
        limitsGroup.Controls.Add(nominalLabel);
        limitsGroup.Controls.Add(nominalEdit);
        limitsGroup.Location = new Point(2, 2);
        limitsGroup.Name = StringResolver.GetString(-1079648874);
        limitsGroup.Size = new Size(297, 73);
        limitsGroup.TabIndex = 43;
        limitsGroup.Text = StringResolver.GetString(-1079648858);
        // 
        // layoutRoot
        // 
        layoutRoot.EnableIndentsWithoutBorders = DefaultBoolean.True;
        layoutRoot.GroupBordersVisible = false;
        layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { limitsLayoutItem, powerLayoutItem, treeLayoutItem });
        layoutRoot.Name = StringResolver.GetString(-1079648840);
        layoutRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(0);
        layoutRoot.Size = new Size(397, 334);
        layoutRoot.TextVisible = false;
        // 
        // limitsLayoutItem
        // 
        limitsLayoutItem.Control = limitsGroup;
        limitsLayoutItem.Location = new Point(0, 0);
        limitsLayoutItem.MaxSize = new Size(301, 77);
        limitsLayoutItem.MinSize = new Size(301, 77);
        limitsLayoutItem.Name = StringResolver.GetString(-1079648947);
        limitsLayoutItem.Size = new Size(301, 77);
        limitsLayoutItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        limitsLayoutItem.TextSize = new Size(0, 0);
        limitsLayoutItem.TextVisible = false;
        // 
        // powerLayoutItem
        // 
        powerLayoutItem.Control = powerGroup;
        powerLayoutItem.Location = new Point(301, 0);
        powerLayoutItem.MaxSize = new Size(0, 77);
        powerLayoutItem.MinSize = new Size(5, 77);
        powerLayoutItem.Name = StringResolver.GetString(-1079648940);
        powerLayoutItem.Size = new Size(96, 77);
        powerLayoutItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
        powerLayoutItem.TextSize = new Size(0, 0);
        powerLayoutItem.TextVisible = false;
        // 
        // treeLayoutItem
        // 
        treeLayoutItem.Control = treeList;
        treeLayoutItem.Location = new Point(0, 77);
        treeLayoutItem.Name = StringResolver.GetString(-1079648901);
        treeLayoutItem.Size = new Size(397, 257);
        treeLayoutItem.TextSize = new Size(0, 0);
        treeLayoutItem.TextVisible = false;
        // 
        // toolBar
        // 
        toolBar.BarName = StringResolver.GetString(-1079743587);
        toolBar.DockCol = 0;
        toolBar.DockRow = 0;
        toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
        toolBar.FloatLocation = new Point(94, 263);
        toolBar.OptionsBar.AllowQuickCustomization = false;
        toolBar.OptionsBar.DisableClose = true;
        toolBar.OptionsBar.DisableCustomization = true;
        toolBar.OptionsBar.DrawDragBorder = false;
        toolBar.OptionsBar.UseWholeRow = true;
        toolBar.Text = StringResolver.GetString(-1079743587);
        // 
        // extraNameColumn
        // 
        extraNameColumn.Caption = StringResolver.GetString(-1079687055);
        extraNameColumn.FieldName = StringResolver.GetString(-1079687055);
        extraNameColumn.Name = StringResolver.GetString(-1079649022);
        extraNameColumn.Visible = true;
        extraNameColumn.VisibleIndex = 0;
        // 
        // extraValueColumn
        // 
        extraValueColumn.Caption = StringResolver.GetString(-1079769621);
        extraValueColumn.FieldName = StringResolver.GetString(-1079769621);
        extraValueColumn.Name = StringResolver.GetString(-1079649003);
        extraValueColumn.Visible = true;
        extraValueColumn.VisibleIndex = 1;
        // 
        // CellLimitsPanel
        // 
        AutoScaleMode = AutoScaleMode.Inherit;
        Controls.Add(mainGroup);
        Name = StringResolver.GetString(-1079648985);
        Padding = new Padding(3);
        Size = new Size(407, 365);
        ((System.ComponentModel.ISupportInitialize)(minimumEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(nominalEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(maximumEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(mainGroup)).EndInit();
        mainGroup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(layoutControl)).EndInit();
        layoutControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(treeList)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(powerGroup)).EndInit();
        powerGroup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(totalPowerEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(limitsGroup)).EndInit();
        limitsGroup.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(layoutRoot)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(limitsLayoutItem)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(powerLayoutItem)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(treeLayoutItem)).EndInit();
        ResumeLayout(false);

    }

    /// <summary>
    /// The panel argument is not used; the panel that registered the callback disables itself.
    /// </summary>
    private void DisableSelf(CellLimitsPanel panel)
    {
        Enabled = false;
    }

    /// <summary>
    /// Sets the base site first, then passes the same site to SiteHelper.AttachSite.
    /// </summary>
    public override System.ComponentModel.ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.AttachSite(value);
        }
        get
        {
            return base.Site;
        }
    }

    public CellLimitsPanel()
    {
        InitializeComponent();
    }
}
