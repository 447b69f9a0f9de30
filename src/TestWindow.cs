using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

/// <summary>
/// The account dialog: the signed-in account and the sign-in status, with the account's profile
/// (edited at the sign-in service) and signing out.
/// </summary>
public sealed class TestWindow : XtraForm
{
	private Label accountLabel;
	private Label statusLabel;
	private Button profileButton;
	private Button signOutButton;
	private Button closeButton;

	public TestWindow()
	{
		InitializeComponent();
		accountLabel.Text = SignInService.GetStoredToken();
		statusLabel.Text = SignInService.GetStatusMessage();
	}

	private async void ProfileButton_Click(object sender, EventArgs e)
	{
		await SignInService.ResetPasswordAsync(Handle);
	}

	/// <summary>
	/// The cached account is removed, so the next sign-in needs the dialog.
	/// </summary>
	private async void SignOutButton_Click(object sender, EventArgs e)
	{
		await SignInService.ClearAccountsAsync();
		Close();
	}

	private void InitializeComponent()
	{
		accountLabel = new Label();
		statusLabel = new Label();
		profileButton = new Button();
		signOutButton = new Button();
		closeButton = new Button();
		SuspendLayout();
		accountLabel.AutoSize = true;
		accountLabel.Font = new Font(Font.FontFamily, 12f);
		accountLabel.Location = new Point(12, 12);
		accountLabel.Name = "accountLabel";
		statusLabel.AutoSize = true;
		statusLabel.Location = new Point(12, 40);
		statusLabel.Name = "statusLabel";
		profileButton.Location = new Point(12, 72);
		profileButton.Name = "profileButton";
		profileButton.Size = new Size(90, 24);
		profileButton.Text = "Profile";
		profileButton.Click += ProfileButton_Click;
		signOutButton.Location = new Point(108, 72);
		signOutButton.Name = "signOutButton";
		signOutButton.Size = new Size(90, 24);
		signOutButton.Text = "Sign out";
		signOutButton.Click += SignOutButton_Click;
		closeButton.DialogResult = DialogResult.Cancel;
		closeButton.Location = new Point(218, 72);
		closeButton.Name = "closeButton";
		closeButton.Size = new Size(90, 24);
		closeButton.Text = "Close";
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = closeButton;
		ClientSize = new Size(320, 108);
		Controls.Add(accountLabel);
		Controls.Add(statusLabel);
		Controls.Add(profileButton);
		Controls.Add(signOutButton);
		Controls.Add(closeButton);
		Name = "TestWindow";
		Text = "Account";
		ResumeLayout(false);
		PerformLayout();
	}
}
