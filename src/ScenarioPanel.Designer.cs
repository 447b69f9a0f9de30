using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System.ComponentModel;
using System.Windows.Forms;

public sealed partial class ScenarioPanel : XtraUserControl
{
    public override ISite Site
    {
        set
        {
            base.Site = value;
            SiteHelper.Register(value);
        }
        get
        {
            return base.Site;
        }
    }

    private IContainer components;
    private BarManager barManager;
    private Bar testsBar;
    private BarButtonItem addTestButton;
    private BarButtonItem duplicateTestButton;
    private BarButtonItem deleteTestButton;
    private BarButtonItem editNameButton;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private BarButtonItem addTestMenuItem;
    private BarButtonItem editNameMenuItem;
    private BarButtonItem duplicateTestMenuItem;
    private BarButtonItem deleteTestMenuItem;
    private PopupMenu popupMenu;
    private TreeList testTreeList;
    private TreeListColumn nameColumn;
    private BarButtonItem remoteSaveButton;
    private BarButtonItem playTestButton;
    private BarButtonItem saveAsMenuItem;
    private SvgImageCollection stateImages;

    public ScenarioPanel()
    {
        InitializeComponent();
        stateImages.Add("Panels_DockLeft", IconResources.gsv());
        stateImages.Add("Panels_DockRight", IconResources.gss());
        stateImages.Add("Panels_DockTop", IconResources.grg());
        stateImages.Add("Panels_DockBottom", IconResources.gpx());
        stateImages.Add("Panels_DockCenter", IconResources.gpm());
        stateImages.Add("Panels_AutoHideRight", IconResources.gpm());
        Text = "Load Tests";
        barManager.SetPopupContextMenu(testTreeList, popupMenu);
        ReloadNodes();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.barManager = new DevExpress.XtraBars.BarManager(this.components);
        this.testsBar = new DevExpress.XtraBars.Bar();
        this.addTestButton = new DevExpress.XtraBars.BarButtonItem();
        this.duplicateTestButton = new DevExpress.XtraBars.BarButtonItem();
        this.deleteTestButton = new DevExpress.XtraBars.BarButtonItem();
        this.editNameButton = new DevExpress.XtraBars.BarButtonItem();
        this.remoteSaveButton = new DevExpress.XtraBars.BarButtonItem();
        this.playTestButton = new DevExpress.XtraBars.BarButtonItem();
        this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        this.addTestMenuItem = new DevExpress.XtraBars.BarButtonItem();
        this.editNameMenuItem = new DevExpress.XtraBars.BarButtonItem();
        this.duplicateTestMenuItem = new DevExpress.XtraBars.BarButtonItem();
        this.deleteTestMenuItem = new DevExpress.XtraBars.BarButtonItem();
        this.saveAsMenuItem = new DevExpress.XtraBars.BarButtonItem();
        this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
        this.testTreeList = new DevExpress.XtraTreeList.TreeList();
        this.nameColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.stateImages = new DevExpress.Utils.SvgImageCollection(this.components);
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.testTreeList)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.stateImages)).BeginInit();
        this.SuspendLayout();
        // 
        // barManager
        // 
        this.barManager.AllowCustomization = false;
        this.barManager.AllowQuickCustomization = false;
        this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this.testsBar});
        this.barManager.DockControls.Add(this.barDockControlTop);
        this.barManager.DockControls.Add(this.barDockControlBottom);
        this.barManager.DockControls.Add(this.barDockControlLeft);
        this.barManager.DockControls.Add(this.barDockControlRight);
        this.barManager.Form = this;
        this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.addTestMenuItem,
        this.editNameMenuItem,
        this.duplicateTestMenuItem,
        this.deleteTestMenuItem,
        this.addTestButton,
        this.duplicateTestButton,
        this.deleteTestButton,
        this.editNameButton,
        this.remoteSaveButton,
        this.playTestButton,
        this.saveAsMenuItem});
        this.barManager.MaxItemId = 11;
        // 
        // testsBar
        // 
        this.testsBar.BarName = "Tests";
        this.testsBar.DockCol = 0;
        this.testsBar.DockRow = 0;
        this.testsBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.testsBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.addTestButton),
        new DevExpress.XtraBars.LinkPersistInfo(this.duplicateTestButton),
        new DevExpress.XtraBars.LinkPersistInfo(this.deleteTestButton),
        new DevExpress.XtraBars.LinkPersistInfo(this.editNameButton, true),
        new DevExpress.XtraBars.LinkPersistInfo(this.remoteSaveButton, true),
        new DevExpress.XtraBars.LinkPersistInfo(this.playTestButton)});
        this.testsBar.OptionsBar.AllowQuickCustomization = false;
        this.testsBar.OptionsBar.DisableClose = true;
        this.testsBar.OptionsBar.DisableCustomization = true;
        this.testsBar.OptionsBar.DrawDragBorder = false;
        this.testsBar.Text = "Tests";
        // 
        // addTestButton
        // 
        this.addTestButton.AccessibleName = "Add Test";
        this.addTestButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.addTestButton.Caption = "Add Test";
        this.addTestButton.Hint = "Add Test";
        this.addTestButton.Id = 0;
        this.addTestButton.ImageOptions.SvgImage = IconResources.gow();
        this.addTestButton.Name = "Add Test";
        this.addTestButton.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.addTestButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAddTestClick);
        // 
        // duplicateTestButton
        // 
        this.duplicateTestButton.AccessibleName = "Duplicate Test";
        this.duplicateTestButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.duplicateTestButton.Caption = "Duplicate Test";
        this.duplicateTestButton.Hint = "Duplicate Test";
        this.duplicateTestButton.Id = 1;
        this.duplicateTestButton.ImageOptions.SvgImage = IconResources.grf();
        this.duplicateTestButton.Name = "Duplicate Test";
        this.duplicateTestButton.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.duplicateTestButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDuplicateTestClick);
        // 
        // deleteTestButton
        // 
        this.deleteTestButton.AccessibleName = "Delete Test";
        this.deleteTestButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.deleteTestButton.Caption = "Delete Test";
        this.deleteTestButton.Hint = "Delete Test";
        this.deleteTestButton.Id = 2;
        this.deleteTestButton.ImageOptions.SvgImage = IconResources.grj();
        this.deleteTestButton.Name = "Delete Test";
        this.deleteTestButton.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.deleteTestButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeleteTestClick);
        // 
        // editNameButton
        // 
        this.editNameButton.AccessibleName = "Edit Test Name";
        this.editNameButton.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.editNameButton.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.editNameButton.Caption = "Edit Name";
        this.editNameButton.Hint = "Edit Name";
        this.editNameButton.Id = 3;
        this.editNameButton.ImageOptions.SvgImage = IconResources.grm();
        this.editNameButton.Name = "Edit Test Name";
        this.editNameButton.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        this.editNameButton.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        this.editNameButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnEditNameClick);
        // 
        // remoteSaveButton
        // 
        this.remoteSaveButton.Caption = "Remote Save";
        this.remoteSaveButton.Id = 8;
        this.remoteSaveButton.ImageOptions.SvgImage = IconResources.grq();
        this.remoteSaveButton.Name = "Lab Test Save";
        this.remoteSaveButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnRemoteSaveClick);
        // 
        // playTestButton
        // 
        this.playTestButton.Caption = "Play Test";
        this.playTestButton.Enabled = false;
        this.playTestButton.Id = 9;
        this.playTestButton.ImageOptions.SvgImage = IconResources.gsl();
        this.playTestButton.Name = "Play Test";
        this.playTestButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnPlayTestClick);
        // 
        // barDockControlTop
        // 
        this.barDockControlTop.CausesValidation = false;
        this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
        this.barDockControlTop.Manager = this.barManager;
        this.barDockControlTop.Size = new System.Drawing.Size(279, 27);
        // 
        // barDockControlBottom
        // 
        this.barDockControlBottom.CausesValidation = false;
        this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.barDockControlBottom.Location = new System.Drawing.Point(0, 311);
        this.barDockControlBottom.Manager = this.barManager;
        this.barDockControlBottom.Size = new System.Drawing.Size(279, 0);
        // 
        // barDockControlLeft
        // 
        this.barDockControlLeft.CausesValidation = false;
        this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.barDockControlLeft.Location = new System.Drawing.Point(0, 27);
        this.barDockControlLeft.Manager = this.barManager;
        this.barDockControlLeft.Size = new System.Drawing.Size(0, 284);
        // 
        // barDockControlRight
        // 
        this.barDockControlRight.CausesValidation = false;
        this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        this.barDockControlRight.Location = new System.Drawing.Point(279, 27);
        this.barDockControlRight.Manager = this.barManager;
        this.barDockControlRight.Size = new System.Drawing.Size(0, 284);
        // 
        // addTestMenuItem
        // 
        this.addTestMenuItem.AccessibleName = "Add Test_2";
        this.addTestMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.addTestMenuItem.Caption = "Add Test";
        this.addTestMenuItem.Hint = "Add Test";
        this.addTestMenuItem.Id = 4;
        this.addTestMenuItem.ImageOptions.SvgImage = IconResources.gow();
        this.addTestMenuItem.Name = "Add Test_2";
        this.addTestMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
        this.addTestMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAddTestClick);
        // 
        // editNameMenuItem
        // 
        this.editNameMenuItem.AccessibleName = "Edit Test Name_2";
        this.editNameMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.editNameMenuItem.Caption = "Edit Name";
        this.editNameMenuItem.Hint = null;
        this.editNameMenuItem.Id = 5;
        this.editNameMenuItem.ImageOptions.SvgImage = IconResources.grm();
        this.editNameMenuItem.Name = "Edit Test Name_2";
        this.editNameMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
        this.editNameMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnEditNameClick);
        // 
        // duplicateTestMenuItem
        // 
        this.duplicateTestMenuItem.AccessibleName = "Duplicate Test_2";
        this.duplicateTestMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.duplicateTestMenuItem.Caption = "Duplicate Test";
        this.duplicateTestMenuItem.Hint = "Duplicate Test";
        this.duplicateTestMenuItem.Id = 6;
        this.duplicateTestMenuItem.ImageOptions.SvgImage = IconResources.grf();
        this.duplicateTestMenuItem.Name = "Duplicate Test_2";
        this.duplicateTestMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
        this.duplicateTestMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDuplicateTestClick);
        // 
        // deleteTestMenuItem
        // 
        this.deleteTestMenuItem.AccessibleName = "Delete Test_2";
        this.deleteTestMenuItem.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Left;
        this.deleteTestMenuItem.Caption = "Delete Test";
        this.deleteTestMenuItem.Hint = null;
        this.deleteTestMenuItem.Id = 7;
        this.deleteTestMenuItem.ImageOptions.SvgImage = IconResources.grj();
        this.deleteTestMenuItem.Name = "Delete Test_2";
        this.deleteTestMenuItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
        this.deleteTestMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeleteTestClick);
        // 
        // saveAsMenuItem
        // 
        this.saveAsMenuItem.Caption = "Save As";
        this.saveAsMenuItem.Id = 10;
        this.saveAsMenuItem.ImageOptions.SvgImage = IconResources.gpk();
        this.saveAsMenuItem.Name = "SaveAs";
        this.saveAsMenuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSaveAsClick);
        // 
        // popupMenu
        // 
        this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.addTestMenuItem),
        new DevExpress.XtraBars.LinkPersistInfo(this.saveAsMenuItem, true),
        new DevExpress.XtraBars.LinkPersistInfo(this.editNameMenuItem),
        new DevExpress.XtraBars.LinkPersistInfo(this.duplicateTestMenuItem),
        new DevExpress.XtraBars.LinkPersistInfo(this.deleteTestMenuItem, true)});
        this.popupMenu.Manager = this.barManager;
        this.popupMenu.Name = "popupMenu1";
        // 
        // testTreeList
        // 
        this.testTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
        this.nameColumn});
        this.testTreeList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.testTreeList.Location = new System.Drawing.Point(0, 27);
        this.testTreeList.MenuManager = this.barManager;
        this.testTreeList.Name = "testTreeList";
        this.testTreeList.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.testTreeList.OptionsView.ShowIndentAsRowStyle = true;
        this.testTreeList.Size = new System.Drawing.Size(279, 284);
        this.testTreeList.StateImageList = this.stateImages;
        this.testTreeList.TabIndex = 5;
        this.testTreeList.TreeViewColumn = this.nameColumn;
        this.testTreeList.TreeViewFieldName = "Name";
        this.testTreeList.ViewStyle = DevExpress.XtraTreeList.TreeListViewStyle.TreeList;
        this.testTreeList.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.OnAfterFocusNode);
        this.testTreeList.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.OnCellValueChanged);
        this.testTreeList.MouseDoubleClick += (sender, e) =>
        {
            TreeListNode node = testTreeList.GetNodeAt(e.Location);
            if (node == null)
            {
                return;
            }
            if (!(node.Tag is SlamTestSession test))
            {
                return;
            }
            if (!test.ShowForm())
            {
                test.TestForm.Focus();
            }
        };
        // 
        // nameColumn
        // 
        this.nameColumn.Caption = "Name";
        this.nameColumn.FieldName = "Name";
        this.nameColumn.Name = "Name";
        this.nameColumn.OptionsColumn.AllowEdit = false;
        this.nameColumn.Visible = true;
        this.nameColumn.VisibleIndex = 0;
        // 
        // ScenarioPanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.testTreeList);
        this.Controls.Add(this.barDockControlLeft);
        this.Controls.Add(this.barDockControlRight);
        this.Controls.Add(this.barDockControlBottom);
        this.Controls.Add(this.barDockControlTop);
        this.Name = "Test Tree";
        this.Size = new System.Drawing.Size(279, 311);
        ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.testTreeList)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.stateImages)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private void OnRemoteSaveClick(object sender, ItemClickEventArgs e)
    {
        if (MainForm.Current.session.IsLocked())
            return;
        if (MainForm.Current.session.GetTests().Count > 0)
        {
            if (MainForm.Current.session.GetTests()[0].GetDeviceHandle() as SlammerDevice3 is { } device)
            {
                if (!device.IsRevisionAfterCutoffA())
                {
                    MessageBox.Show("Air samples less than " + device.GetRevision() + "cm are invalid because of air purge range.", "Load Slam Test Request", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
        }
        MainForm.Current.session.StartRun();
    }
}
