/*
 * Shows log entries, filtered by level, in a read-only memo inside a docked panel. Create and
 * CreateDocked build a new viewer, store it as the single static current one, attach it to a dock
 * panel and subscribe OnPanelClosed. That handler disposes the panel and clears the current
 * reference. AppendEntry adds one entry on the UI thread when the filter lets it through. Changing
 * the filter replays every entry stored in DiagnosticsHost.Log2, and Clear empties both the memo
 * and that store.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

public sealed class LogViewerControl : XtraUserControl, IChartForm
{
    /// <summary>
    /// Only one viewer is current at a time; each Create or CreateDocked call overwrites it, and
    /// closing the panel sets it to null.
    /// </summary>
    private static LogViewerControl current;
    private DockPanel dockPanel;
    private IContainer components;
    private BarManager barManager;
    private Bar toolBar;
    private BarStaticItem filterLabelItem;
    private BarEditItem filterEditItem;
    private BarButtonItem clearButtonItem;
    private BarButtonItem wordWrapButtonItem;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox filterComboBox;
    private MemoEdit logMemoEdit;
    private BarButtonItem autoScrollButtonItem;

    public LogViewerControl()
    {
        InitializeComponent();
        Text = StringResolver.GetString(-1079649806);
        // Syncs the check button with the memo's actual word-wrap setting instead of the designer
        // default.
        wordWrapButtonItem.Down = logMemoEdit.Properties.WordWrap;
        filterComboBox.Items.AddRange(new object[]
        {
            LogLevel5.All,
            LogLevel5.Info,
            LogLevel5.Warning,
            LogLevel5.Error,
            LogLevel5.Debug
        });
        // OnFilterChanged is already subscribed, so picking the first item, All, here also replays
        // the stored entries.
        filterEditItem.EditValue = filterComboBox.Items[0];
    }

    /// <summary>
    /// The resolved string is left-padded with '1' to 32 characters so that Guid.Parse can read it
    /// as digits without hyphens; every instance shares this identifier.
    /// </summary>
    internal static Guid ViewIdentifier = System.Guid.Parse(StringResolver.GetString(-1079649915).PadLeft(32, '1'));

    internal static LogViewerControl Current()
    {
        return current;
    }

    private static void SetCurrent(LogViewerControl control)
    {
        current = control;
    }

    public static LogViewerControl Create()
    {
        SetCurrent(new LogViewerControl());
        Current().SetPanel(MainForm.AddDockedPanel(Current(), DockingStyle.Bottom, IconResources.LogSvg()));
        Current().Panel.ClosedPanel += new DockPanelEventHandler(OnPanelClosed);
        return Current();
    }

    public static void CreateDocked(DockPanel panel)
    {
        SetCurrent(new LogViewerControl());
        Current().SetPanel(panel);
        Current().Panel.ClosedPanel += new DockPanelEventHandler(OnPanelClosed);
        MainForm.FillDockPanel(panel, Current(), IconResources.LogSvg());
    }

    /// <summary>
    /// Works on the static current viewer rather than on sender.
    /// </summary>
    private static void OnPanelClosed(object sender, DockPanelEventArgs e)
    {
        Current().NotifyClosed();
        Current().Panel.Dispose();
        SetCurrent(null);
    }

    public Guid ViewId
    {
        get
        {
            return ViewIdentifier;
        }
    }

    public Guid GetPanelId() => ViewId;

    public DockPanel Panel
    {
        get
        {
            return dockPanel;
        }
    }

    private void SetPanel(DockPanel panel)
    {
        dockPanel = panel;
    }

    /// <summary>
    /// A Debug entry passes only when the filter is Debug. The Debug filter passes every level, All
    /// passes every level except Debug, and any other filter passes only its own level. For
    /// example, with the filter on Warning, an Error entry is dropped and a Warning entry is
    /// appended with the current time.
    /// </summary>
    public void AppendEntry(LogLevel5 level, string message)
    {
        ControlExtensions.InvokeOnUiThread<LogViewerControl>(this, control =>
        {
            if (!filterEditItem.EditValue.Equals(LogLevel5.Debug) && level == LogLevel5.Debug)
            {
                return;
            }
            if (filterEditItem.EditValue.Equals(LogLevel5.All)
                || filterEditItem.EditValue.Equals(LogLevel5.Debug)
                || filterEditItem.EditValue.Equals(level)
                || level == LogLevel5.Debug)
            {
                logMemoEdit.Text += string.Format(StringResolver.GetString(-1079649819), DateTime.Now, message, Environment.NewLine);
                // Moves the caret to the end and scrolls it into view so the newest line stays
                // visible.
                if (autoScrollButtonItem.Down)
                {
                    logMemoEdit.SelectionStart = logMemoEdit.Text.Length;
                    logMemoEdit.ScrollToCaret();
                }
            }
        });
    }

    private void OnFilterChanged(object sender, EventArgs e)
    {
        // The replay goes through AppendEntry, so stored entries are filtered by the same rules as
        // live ones.
        logMemoEdit.Text = string.Empty;
        for (int i = 0; i < DiagnosticsHost.Log2.Entries.Count; i++)
        {
            (LogLevel5, string) entry = DiagnosticsHost.Log2.Entries[i];
            AppendEntry(entry.Item1, entry.Item2);
        }
    }

    public void NotifyClosed()
    {
    }

    private void OnClearClick(object sender, ItemClickEventArgs e)
    {
        // Emptying the shared store as well keeps a later filter change from bringing the entries
        // back.
        logMemoEdit.Text = string.Empty;
        DiagnosticsHost.Log2.Entries.Clear();
    }

    private void OnWordWrapClick(object sender, ItemClickEventArgs e)
    {
        // The check button has already flipped itself on the click; word wrap is set from its
        // state, so the two stay in step.
        logMemoEdit.Properties.WordWrap = wordWrapButtonItem.Down;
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
    /// Builds a toolbar with a filter combo, a Clear button and check buttons for word wrap and
    /// auto-scroll, above a read-only memo; the handlers are wired here.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        filterComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        barManager = new BarManager(components);
        toolBar = new Bar();
        filterLabelItem = new BarStaticItem();
        filterEditItem = new BarEditItem();
        clearButtonItem = new BarButtonItem();
        wordWrapButtonItem = new BarButtonItem();
        autoScrollButtonItem = new BarButtonItem();
        barDockControlTop = new BarDockControl();
        barDockControlBottom = new BarDockControl();
        barDockControlLeft = new BarDockControl();
        barDockControlRight = new BarDockControl();
        logMemoEdit = new MemoEdit();
        filterComboBox.BeginInit();
        barManager.BeginInit();
        logMemoEdit.Properties.BeginInit();
        SuspendLayout();
        filterComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
        {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
        });
        filterComboBox.Name = StringResolver.GetString(-1079649862);
        barManager.AllowCustomization = false;
        barManager.AllowQuickCustomization = false;
        barManager.Bars.AddRange(new Bar[]
        {
            toolBar
        });
        barManager.DockControls.Add(barDockControlTop);
        barManager.DockControls.Add(barDockControlBottom);
        barManager.DockControls.Add(barDockControlLeft);
        barManager.DockControls.Add(barDockControlRight);
        barManager.Form = this;
        barManager.Items.AddRange(new BarItem[]
        {
            filterLabelItem,
            filterEditItem,
            clearButtonItem,
            wordWrapButtonItem,
            autoScrollButtonItem
        });
        barManager.MaxItemId = 5;
        toolBar.BarName = StringResolver.GetString(-1079649956);
        toolBar.DockCol = 0;
        toolBar.DockRow = 0;
        toolBar.DockStyle = BarDockStyle.Top;
        toolBar.FloatLocation = new Point(148, 105);
        toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[]
        {
            new LinkPersistInfo(filterLabelItem),
            new LinkPersistInfo(BarLinkUserDefines.Width, filterEditItem, string.Empty, false, true, true, 104),
            new LinkPersistInfo(clearButtonItem, true),
            new LinkPersistInfo(wordWrapButtonItem, true),
            new LinkPersistInfo(autoScrollButtonItem, true)
        });
        toolBar.OptionsBar.AllowQuickCustomization = false;
        toolBar.OptionsBar.DisableClose = true;
        toolBar.OptionsBar.DisableCustomization = true;
        toolBar.OptionsBar.DrawDragBorder = false;
        toolBar.Text = StringResolver.GetString(-1079649956);
        filterLabelItem.AccessibleName = StringResolver.GetString(-1079649938);
        filterLabelItem.Alignment = BarItemLinkAlignment.Left;
        filterLabelItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        filterLabelItem.Caption = StringResolver.GetString(-1079649928);
        filterLabelItem.Hint = null;
        filterLabelItem.Id = 0;
        filterLabelItem.Name = StringResolver.GetString(-1079650048);
        filterLabelItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
        filterEditItem.AccessibleName = StringResolver.GetString(-1079650030);
        filterEditItem.Alignment = BarItemLinkAlignment.Left;
        filterEditItem.Edit = filterComboBox;
        filterEditItem.Hint = null;
        filterEditItem.Id = 1;
        filterEditItem.Name = StringResolver.GetString(-1079650030);
        filterEditItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
        filterEditItem.EditValueChanged += new EventHandler(OnFilterChanged);
        clearButtonItem.AccessibleName = StringResolver.GetString(-1079650013);
        clearButtonItem.Alignment = BarItemLinkAlignment.Left;
        clearButtonItem.Caption = StringResolver.GetString(-1079649997);
        clearButtonItem.Hint = StringResolver.GetString(-1079649997);
        clearButtonItem.Id = 2;
        clearButtonItem.ImageOptions.Image = IconResources.Clear();
        clearButtonItem.Name = StringResolver.GetString(-1079650013);
        clearButtonItem.PaintStyle = BarItemPaintStyle.CaptionInMenu;
        clearButtonItem.ItemClick += new ItemClickEventHandler(OnClearClick);
        wordWrapButtonItem.AccessibleName = StringResolver.GetString(-1079650109);
        wordWrapButtonItem.Alignment = BarItemLinkAlignment.Left;
        wordWrapButtonItem.ButtonStyle = BarButtonStyle.Check;
        wordWrapButtonItem.Caption = StringResolver.GetString(-1079650093);
        wordWrapButtonItem.Down = true;
        wordWrapButtonItem.Hint = StringResolver.GetString(-1079650093);
        wordWrapButtonItem.Id = 3;
        wordWrapButtonItem.ImageOptions.Image = IconResources.WordWrap();
        wordWrapButtonItem.Name = StringResolver.GetString(-1079650109);
        wordWrapButtonItem.PaintStyle = BarItemPaintStyle.CaptionInMenu;
        wordWrapButtonItem.ItemClick += new ItemClickEventHandler(OnWordWrapClick);
        autoScrollButtonItem.ButtonStyle = BarButtonStyle.Check;
        autoScrollButtonItem.Caption = StringResolver.GetString(-1079650077);
        autoScrollButtonItem.Down = true;
        autoScrollButtonItem.Id = 4;
        autoScrollButtonItem.ImageOptions.SvgImage = IconResources.AutoScroll();
        autoScrollButtonItem.Name = StringResolver.GetString(-1079650062);
        barDockControlTop.CausesValidation = false;
        barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        barDockControlTop.Location = new Point(0, 0);
        barDockControlTop.Manager = barManager;
        barDockControlTop.Size = new Size(497, 27);
        barDockControlBottom.CausesValidation = false;
        barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        barDockControlBottom.Location = new Point(0, 201);
        barDockControlBottom.Manager = barManager;
        barDockControlBottom.Size = new Size(497, 0);
        barDockControlLeft.CausesValidation = false;
        barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        barDockControlLeft.Location = new Point(0, 27);
        barDockControlLeft.Manager = barManager;
        barDockControlLeft.Size = new Size(0, 174);
        barDockControlRight.CausesValidation = false;
        barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        barDockControlRight.Location = new Point(497, 27);
        barDockControlRight.Manager = barManager;
        barDockControlRight.Size = new Size(0, 174);
        logMemoEdit.Dock = System.Windows.Forms.DockStyle.Fill;
        logMemoEdit.Location = new Point(0, 27);
        logMemoEdit.MenuManager = barManager;
        logMemoEdit.Name = StringResolver.GetString(-1079650176);
        logMemoEdit.Properties.ReadOnly = true;
        logMemoEdit.Size = new Size(497, 174);
        logMemoEdit.TabIndex = 5;
        Controls.Add(logMemoEdit);
        Controls.Add(barDockControlLeft);
        Controls.Add(barDockControlRight);
        Controls.Add(barDockControlBottom);
        Controls.Add(barDockControlTop);
        Name = StringResolver.GetString(-1079650156);
        Size = new Size(497, 201);
        filterComboBox.EndInit();
        barManager.EndInit();
        logMemoEdit.Properties.EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    public override ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.Apply(value);
        }
        get
        {
            return base.Site;
        }
    }
}
