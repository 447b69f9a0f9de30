/*
 * A modal picker shows a fixed list of load type names and stores the selection in the public
 * Choice field when OK is clicked. The constructor preselects index 0 and sets Choice to its
 * default, so a dialog closed without OK still reports that default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
public sealed class ChoiceDialog : XtraForm {
    public CompressionLevel3 Choice;
    private System.ComponentModel.IContainer components;
    private ComboBoxEdit cmbLoadType;
    private SimpleButton btnOK;
    public ChoiceDialog() {
        InitializeComponent();
        Choice = default(CompressionLevel3);
        cmbLoadType.SelectedIndex = 0;
    }
    private void btnOK_Click(object sender, EventArgs e) {
        // Map combo box index to the chosen value
        if (cmbLoadType.SelectedIndex == 0) {
            Choice = default(CompressionLevel3);
        }
        else {
            // Indexes above 0 map to the enum value index plus 2, for example index 1 gives 3;
            // index 0 is mapped to the default instead.
            Choice = (CompressionLevel3)(cmbLoadType.SelectedIndex + 2);
        }
        DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
    }
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        cmbLoadType = new ComboBoxEdit();
        btnOK = new SimpleButton();
        ((System.ComponentModel.ISupportInitialize)cmbLoadType.Properties).BeginInit();
        SuspendLayout();
        // cmbLoadType
        cmbLoadType.Location = new Point(12, 12);
        cmbLoadType.Name = "cmbLoadType";
        cmbLoadType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        cmbLoadType.Properties.Items.AddRange(new object[] { "slam_fire", "hot_washer", "compactor_5", "ups_1", "welder_1", "hot_washer_1", "compactor_6", "ups_1_weld", "welder_2", "hot_washer_2", "ups_2" });
        cmbLoadType.Size = new Size(185, 20);
        cmbLoadType.TabIndex = 0;
        // btnOK
        btnOK.Location = new Point(65, 45);
        btnOK.Name = "btnOK";
        btnOK.Size = new Size(75, 23);
        btnOK.TabIndex = 1;
        btnOK.Text = "OK";
        btnOK.Click += btnOK_Click;
        // Form1
        AcceptButton = btnOK;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(209, 80);
        Controls.Add(btnOK);
        Controls.Add(cmbLoadType);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "Form1";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Select Load Type";
        ((System.ComponentModel.ISupportInitialize)cmbLoadType.Properties).EndInit();
        ResumeLayout(false);
    }
    public override System.ComponentModel.ISite Site {
        get {
            return base.Site;
        }
        set {
            base.Site = value;
            // Each new site assigned to the form is also passed to SiteHelper.Initialize.
            SiteHelper.Initialize(value);
        }
    }
}
