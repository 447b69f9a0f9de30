using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SlamminGUI.Properties;

/// <summary>
/// Edits and stores the proxy the backend is reached through. SettingsChanged tells whether OK
/// stored anything new.
/// </summary>
public sealed class ProxySettingsForm : XtraForm
{
	private ComboBox proxyComboBox;
	private TextBox hostTextBox;
	private NumericUpDown portNumericUpDown;
	private TextBox usernameTextBox;
	private TextBox passwordTextBox;
	private Button okButton;
	private Button cancelButton;

	public ProxySettingsForm()
	{
		InitializeComponent();
		Settings settings = UiSettingsStore.aead;
		proxyComboBox.SelectedItem = settings.Proxy;
		hostTextBox.Text = settings.Host;
		portNumericUpDown.Value = settings.Port;
		usernameTextBox.Text = settings.Username;
		passwordTextBox.Text = settings.Password;
	}

	public bool SettingsChanged { get; private set; }

	private void OkButton_Click(object sender, EventArgs e)
	{
		Settings settings = UiSettingsStore.aead;
		SettingsChanged = !settings.Proxy.Equals(proxyComboBox.SelectedItem) || settings.Host != hostTextBox.Text || settings.Port != portNumericUpDown.Value || settings.Username != usernameTextBox.Text || settings.Password != passwordTextBox.Text;
		settings.Proxy = (ProxyConfig)proxyComboBox.SelectedItem;
		settings.Host = hostTextBox.Text;
		settings.Port = portNumericUpDown.Value;
		settings.Username = usernameTextBox.Text;
		settings.Password = passwordTextBox.Text;
		settings.Save();
	}

	private void InitializeComponent()
	{
		proxyComboBox = new ComboBox();
		hostTextBox = new TextBox();
		portNumericUpDown = new NumericUpDown();
		usernameTextBox = new TextBox();
		passwordTextBox = new TextBox();
		okButton = new Button();
		cancelButton = new Button();
		TableLayoutPanel layout = new TableLayoutPanel();
		SuspendLayout();
		proxyComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		proxyComboBox.Items.AddRange(new object[] { ProxyConfig.None, ProxyConfig.Host, ProxyConfig.HostWithCredentials, ProxyConfig.Raw });
		proxyComboBox.Name = "proxyComboBox";
		hostTextBox.Name = "hostTextBox";
		portNumericUpDown.Minimum = 1m;
		portNumericUpDown.Maximum = 65535m;
		portNumericUpDown.Name = "portNumericUpDown";
		usernameTextBox.Name = "usernameTextBox";
		passwordTextBox.Name = "passwordTextBox";
		passwordTextBox.UseSystemPasswordChar = true;
		okButton.DialogResult = DialogResult.OK;
		okButton.Name = "okButton";
		okButton.Text = "OK";
		okButton.Click += OkButton_Click;
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Name = "cancelButton";
		cancelButton.Text = "Cancel";
		layout.ColumnCount = 2;
		layout.Dock = DockStyle.Fill;
		layout.Padding = new Padding(8);
		string[] captions = { "Proxy", "Host", "Port", "User name", "Password" };
		Control[] editors = { proxyComboBox, hostTextBox, portNumericUpDown, usernameTextBox, passwordTextBox };
		for (int row = 0; row < editors.Length; row++)
		{
			layout.Controls.Add(new Label { Text = captions[row], AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			editors[row].Dock = DockStyle.Fill;
			layout.Controls.Add(editors[row], 1, row);
		}
		layout.Controls.Add(okButton, 0, editors.Length);
		layout.Controls.Add(cancelButton, 1, editors.Length);
		AcceptButton = okButton;
		CancelButton = cancelButton;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(320, 190);
		Controls.Add(layout);
		Name = "ProxySettingsForm";
		Text = "Proxy settings";
		ResumeLayout(false);
	}
}
