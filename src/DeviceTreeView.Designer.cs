partial class DeviceTreeView
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceTreeView));
        this.nodeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.copyItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.statusImageCollection = new DevExpress.Utils.ImageCollection(this.components);
        this.treeList = new DevExpress.XtraTreeList.TreeList();
        this.nameTreeListColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.versiontreeListColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.nodeContextMenuStrip.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.statusImageCollection)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.treeList)).BeginInit();
        this.SuspendLayout();
        // 
        // nodeContextMenuStrip
        // 
        this.nodeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.copyItemToolStripMenuItem});
        this.nodeContextMenuStrip.Name = "DataSelectNodeContextMenuStrip";
        this.nodeContextMenuStrip.Size = new System.Drawing.Size(134, 26);
        // 
        // copyItemToolStripMenuItem
        // 
        this.copyItemToolStripMenuItem.Name = "copyItemToolStripMenuItem";
        this.copyItemToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
        this.copyItemToolStripMenuItem.Text = "Copy should be localized";
        this.copyItemToolStripMenuItem.Click += new System.EventHandler(this.OnCopyItemClicked);
        // 
        // statusImageCollection
        // 
        this.statusImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("statusImageCollection.ImageStream")));
        this.statusImageCollection.InsertImage(IconResources.StatList, "StatList", typeof(IconResources), 0);
        this.statusImageCollection.Images.SetKeyName(0, "StatList");
        this.statusImageCollection.InsertImage(IconResources.StatList1, "StatList1", typeof(IconResources), 1);
        this.statusImageCollection.Images.SetKeyName(1, "StatList1");
        this.statusImageCollection.InsertImage(IconResources.StatList2, "StatList2", typeof(IconResources), 2);
        this.statusImageCollection.Images.SetKeyName(2, "StatList2");
        this.statusImageCollection.InsertImage(IconResources.StatList3, "StatList3", typeof(IconResources), 3);
        this.statusImageCollection.Images.SetKeyName(3, "StatList3");
        this.statusImageCollection.InsertImage(IconResources.StatList4, "StatList4", typeof(IconResources), 4);
        this.statusImageCollection.Images.SetKeyName(4, "StatList4");
        this.statusImageCollection.InsertImage(IconResources.StatList5, "StatList5", typeof(IconResources), 5);
        this.statusImageCollection.Images.SetKeyName(5, "StatList5");
        this.statusImageCollection.InsertImage(IconResources.StatList6, "StatList6", typeof(IconResources), 6);
        this.statusImageCollection.Images.SetKeyName(6, "StatList6");
        // 
        // treeList
        // 
        this.treeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[]
        {
            this.nameTreeListColumn,
            this.versiontreeListColumn
        });
        this.treeList.ContextMenuStrip = this.nodeContextMenuStrip;
        this.treeList.Dock = System.Windows.Forms.DockStyle.Fill;
        this.treeList.Location = new System.Drawing.Point(0, 0);
        this.treeList.Name = "treeList";
        this.treeList.OptionsBehavior.Editable = false;
        this.treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.treeList.OptionsView.ShowIndentAsRowStyle = true;
        this.treeList.Size = new System.Drawing.Size(498, 519);
        this.treeList.StateImageList = this.statusImageCollection;
        this.treeList.TabIndex = 1;
        this.treeList.TreeViewColumn = this.nameTreeListColumn;
        this.treeList.TreeViewFieldName = "Identifier";
        this.treeList.ViewStyle = DevExpress.XtraTreeList.TreeListViewStyle.TreeView;
        this.treeList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDeviceDoubleClick);
        this.treeList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseDown);
        this.treeList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeList_MouseMove);
        // 
        // nameTreeListColumn
        // 
        this.nameTreeListColumn.Caption = "Identifier";
        this.nameTreeListColumn.FieldName = "Identifier";
        this.nameTreeListColumn.Name = "Identifier";
        this.nameTreeListColumn.Visible = true;
        this.nameTreeListColumn.VisibleIndex = 0;
        // 
        // versiontreeListColumn
        // 
        this.versiontreeListColumn.Caption = "Version";
        this.versiontreeListColumn.FieldName = "Version";
        this.versiontreeListColumn.Name = "Version";
        this.versiontreeListColumn.Visible = true;
        this.versiontreeListColumn.VisibleIndex = 1;
        // 
        // DeviceTreeView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.treeList);
        this.Name = "DataSelectControl";
        this.Size = new System.Drawing.Size(498, 519);
        this.nodeContextMenuStrip.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.statusImageCollection)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.treeList)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.ContextMenuStrip nodeContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem copyItemToolStripMenuItem;
    private DevExpress.Utils.ImageCollection statusImageCollection;
    private DevExpress.XtraTreeList.TreeList treeList;
    private DevExpress.XtraTreeList.Columns.TreeListColumn nameTreeListColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn versiontreeListColumn;
}
