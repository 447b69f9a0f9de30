/*
 * A DevExpress dialog collects an account and a key and passes them to DeviceSession.Activate when
 * OK is pressed. The outcome comes back later through DeviceSession's data-received event, and the
 * form shows it in a message box. The handler is subscribed in the constructor and removed when
 * the form closes. The form closes itself only on success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

public sealed class LoginForm : XtraForm
{
    private IContainer _components;
    private Button _okButton;
    private TextBox _accountTextBox;
    private Label _accountLabel;
    private TextBox _keyTextBox;
    private Label _keyLabel;
    private Button _cancelButton;

    public LoginForm()
    {
        InitializeComponent();
        Icon = IconLoader.FromBitmap(IconResources.GetBitmap82());
        // The outcome arrives through this event, not as a return value of Activate; the
        // FormClosing handler removes an equal delegate, which detaches this subscription.
        DeviceSession.AddDataReceived(new EventHandler<ReadingEventArgs>(OnActivationResult));
    }

    private void OnActivationResult(object sender, ReadingEventArgs result)
    {
        string message;
        switch (result)
        {
            case ReadingEventArgs.Success:
                message = StringResolver.GetString(-1079629290);
                break;
            case ReadingEventArgs.InvalidCredentials:
                message = StringResolver.GetString(-1079629254);
                break;
            case ReadingEventArgs.Expired:
                message = StringResolver.GetString(-1079629345);
                break;
            // Any other result value falls through to a generic failure message.
            default:
                message = StringResolver.GetString(-1079629334);
                break;
        }

        MessageBox.Show(message, string.Empty, MessageBoxButtons.OK, result == ReadingEventArgs.Success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        // On failure the dialog stays open, so the user can correct the entries and press OK
        // again.
        if (result == ReadingEventArgs.Success)
        {
            Close();
        }
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        DeviceSession.Activate(_accountTextBox.Text, _keyTextBox.Text);
    }

    private void CancelButton_Click(object sender, EventArgs e)
    {
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && _components != null)
        {
            _components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _okButton = new Button();
        _accountTextBox = new TextBox();
        _accountLabel = new Label();
        _keyTextBox = new TextBox();
        _keyLabel = new Label();
        _cancelButton = new Button();
        SuspendLayout();
        _okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        _okButton.Location = new Point(12, 137);
        _okButton.Name = StringResolver.GetString(-1079629417);
        _okButton.Size = new Size(75, 23);
        _okButton.TabIndex = 0;
        _okButton.Text = StringResolver.GetString(-1079629401);
        _okButton.UseVisualStyleBackColor = true;
        _okButton.Click += new EventHandler(OkButton_Click);
        _accountTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _accountTextBox.Location = new Point(12, 25);
        _accountTextBox.Name = StringResolver.GetString(-1079629384);
        _accountTextBox.Size = new Size(369, 22);
        _accountTextBox.TabIndex = 1;
        _accountLabel.AutoSize = true;
        _accountLabel.Location = new Point(12, 9);
        _accountLabel.Name = StringResolver.GetString(-1079629495);
        _accountLabel.Size = new Size(38, 13);
        _accountLabel.TabIndex = 2;
        _accountLabel.Text = StringResolver.GetString(-1079629477);
        _keyTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _keyTextBox.Location = new Point(12, 66);
        _keyTextBox.Name = StringResolver.GetString(-1079629459);
        _keyTextBox.Size = new Size(369, 22);
        _keyTextBox.TabIndex = 6;
        _keyLabel.AutoSize = true;
        _keyLabel.Location = new Point(12, 50);
        _keyLabel.Name = StringResolver.GetString(-1079629442);
        _keyLabel.Size = new Size(118, 13);
        _keyLabel.TabIndex = 8;
        _keyLabel.Text = StringResolver.GetString(-1079629456);
        _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _cancelButton.DialogResult = DialogResult.Cancel;
        _cancelButton.Location = new Point(306, 137);
        _cancelButton.Name = StringResolver.GetString(-1079629210);
        _cancelButton.Size = new Size(75, 23);
        _cancelButton.TabIndex = 9;
        _cancelButton.Text = StringResolver.GetString(-1079629192);
        _cancelButton.UseVisualStyleBackColor = true;
        _cancelButton.Click += new EventHandler(CancelButton_Click);
        AcceptButton = _okButton;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = _cancelButton;
        ClientSize = new Size(393, 172);
        Controls.Add(_cancelButton);
        Controls.Add(_keyLabel);
        Controls.Add(_keyTextBox);
        Controls.Add(_accountLabel);
        Controls.Add(_accountTextBox);
        Controls.Add(_okButton);
        Font = new Font(StringResolver.GetString(-1079644256), 8.25f);
        Name = StringResolver.GetString(-1079629548);
        Text = StringResolver.GetString(-1079629548);
        FormClosing += (sender, e) =>
        {
            DeviceSession.RemoveDataReceived(new EventHandler<ReadingEventArgs>(OnActivationResult));
        };
        ResumeLayout(false);
        PerformLayout();
    }

    public override ISite Site
    {
        get
        {
            return base.Site;
        }
        set
        {
            base.Site = value;
            SiteHelper.Attach(value);
        }
    }
}
