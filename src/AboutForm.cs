using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Paint;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;

internal sealed class AboutForm : XtraForm
{
	private IContainer components;

	private TableLayoutPanel tableLayoutPanel;

	private PictureBox logoPictureBox;

	private Button okButton;

	private LabelControl labelCompanyName;

	private LabelControl labelCopyright;

	private LabelControl labelVersion;

	private LabelControl labelProductName;

	private MemoEdit textBoxDescription;

	public AboutForm()
	{
		InitializeComponent();
		base.Text = "About " + AssemblyTitle();
		labelProductName.Text = AssemblyProduct();
		labelVersion.Text = "Version " + IconResources.GetVersionString();
		labelCopyright.Text = AssemblyCopyright();
		labelCompanyName.Text = AssemblyCompany();
		textBoxDescription.Text = AssemblyDescription();
	}

	public static string AssemblyTitle()
	{
		// Falls back to the file name when there is no title attribute or when its title is blank
		// or whitespace; CodeBase yields a URI-style path, and only its last segment without
		// extension is kept.
		IEnumerable<AssemblyTitleAttribute> customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyTitleAttribute>();
		if (customAttributes.Any())
		{
			AssemblyTitleAttribute first = customAttributes.First();
			if (!string.IsNullOrWhiteSpace(first.Title))
			{
				return first.Title;
			}
		}
		return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
	}

	public static string AssemblyVersion()
	{
		return Assembly.GetExecutingAssembly().GetName().Version.ToString();
	}

	public static string AssemblyDescription()
	{
		// The readers of the remaining attributes take the first attribute found and return
		// string.Empty only when none exists.
		IEnumerable<AssemblyDescriptionAttribute> customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyDescriptionAttribute>();
		if (!customAttributes.Any())
		{
			return string.Empty;
		}
		return customAttributes.First().Description;
	}

	public static string AssemblyProduct()
	{
		IEnumerable<AssemblyProductAttribute> customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyProductAttribute>();
		if (!customAttributes.Any())
		{
			return string.Empty;
		}
		return customAttributes.First().Product;
	}

	public static string AssemblyCopyright()
	{
		IEnumerable<AssemblyCopyrightAttribute> customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyCopyrightAttribute>();
		if (!customAttributes.Any())
		{
			return string.Empty;
		}
		return customAttributes.First().Copyright;
	}

	public static string AssemblyCompany()
	{
		IEnumerable<AssemblyCompanyAttribute> customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes<AssemblyCompanyAttribute>();
		if (!customAttributes.Any())
		{
			return string.Empty;
		}
		return customAttributes.First().Company;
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
		this.tableLayoutPanel = new TableLayoutPanel();
		this.logoPictureBox = new PictureBox();
		this.okButton = new Button();
		this.textBoxDescription = new MemoEdit();
		this.labelProductName = new LabelControl();
		this.labelVersion = new LabelControl();
		this.labelCopyright = new LabelControl();
		this.labelCompanyName = new LabelControl();
		this.tableLayoutPanel.SuspendLayout();
		((ISupportInitialize)this.logoPictureBox).BeginInit();
		((ISupportInitialize)this.textBoxDescription.Properties).BeginInit();
		base.SuspendLayout();
		this.tableLayoutPanel.ColumnCount = 2;
		this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33f));
		this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 67f));
		this.tableLayoutPanel.Controls.Add(this.labelCompanyName, 1, 3);
		this.tableLayoutPanel.Controls.Add(this.labelCopyright, 1, 2);
		this.tableLayoutPanel.Controls.Add(this.labelVersion, 1, 1);
		this.tableLayoutPanel.Controls.Add(this.labelProductName, 1, 0);
		this.tableLayoutPanel.Controls.Add(this.logoPictureBox, 0, 0);
		this.tableLayoutPanel.Controls.Add(this.okButton, 1, 5);
		this.tableLayoutPanel.Controls.Add(this.textBoxDescription, 1, 4);
		this.tableLayoutPanel.Dock = DockStyle.Fill;
		this.tableLayoutPanel.Location = new Point(10, 10);
		this.tableLayoutPanel.Name = "tableLayoutPanel";
		this.tableLayoutPanel.RowCount = 6;
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
		this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10f));
		this.tableLayoutPanel.Size = new Size(487, 307);
		this.tableLayoutPanel.TabIndex = 0;
		this.logoPictureBox.BackColor = Color.White;
		this.logoPictureBox.Dock = DockStyle.Fill;
		this.logoPictureBox.Image = IconResources.GetLogo();
		this.logoPictureBox.Location = new Point(3, 3);
		this.logoPictureBox.Name = "logoPictureBox";
		this.tableLayoutPanel.SetRowSpan(this.logoPictureBox, 6);
		this.logoPictureBox.Size = new Size(154, 301);
		this.logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
		this.logoPictureBox.TabIndex = 12;
		this.logoPictureBox.TabStop = false;
		this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		this.okButton.DialogResult = DialogResult.Cancel;
		this.okButton.Location = new Point(397, 277);
		this.okButton.Name = "okButton";
		this.okButton.Size = new Size(87, 27);
		this.okButton.TabIndex = 24;
		this.okButton.Text = "&OK";
		this.textBoxDescription.Dock = DockStyle.Fill;
		this.textBoxDescription.Location = new Point(163, 123);
		this.textBoxDescription.Name = "textBoxDescription";
		this.textBoxDescription.Size = new Size(321, 147);
		this.textBoxDescription.TabIndex = 25;
		this.labelProductName.Dock = DockStyle.Fill;
		this.labelProductName.Location = new Point(163, 3);
		this.labelProductName.Name = "labelProductName";
		this.labelProductName.Size = new Size(321, 24);
		this.labelProductName.TabIndex = 1;
		this.labelProductName.Text = "Product Name";
		this.labelVersion.Dock = DockStyle.Fill;
		this.labelVersion.Location = new Point(163, 33);
		this.labelVersion.Name = "labelVersion";
		this.labelVersion.Size = new Size(321, 24);
		this.labelVersion.TabIndex = 1;
		this.labelVersion.Text = "Version " + IconResources.GetVersionString();
		this.labelCopyright.Dock = DockStyle.Fill;
		this.labelCopyright.Location = new Point(163, 63);
		this.labelCopyright.Name = "labelCopyright";
		this.labelCopyright.Size = new Size(321, 24);
		this.labelCopyright.TabIndex = 1;
		this.labelCopyright.Text = "Copyright";
		this.labelCompanyName.Dock = DockStyle.Fill;
		this.labelCompanyName.Location = new Point(163, 93);
		this.labelCompanyName.Name = "labelCompanyName";
		this.labelCompanyName.Size = new Size(321, 24);
		this.labelCompanyName.TabIndex = 1;
		this.labelCompanyName.Text = "Company Name";
		base.AcceptButton = this.okButton;
		base.Appearance.Options.UseFont = true;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(507, 327);
		base.Controls.Add(this.tableLayoutPanel);
		this.Font = new Font("Calibri", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.IconOptions.ShowIcon = false;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "AboutFrm";
		base.Padding = new Padding(10);
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = "About";
		this.tableLayoutPanel.ResumeLayout(false);
		this.tableLayoutPanel.PerformLayout();
		((ISupportInitialize)this.logoPictureBox).EndInit();
		((ISupportInitialize)this.textBoxDescription.Properties).EndInit();
		base.ResumeLayout(false);
	}
}
