using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

/// <summary>
/// Form that checks for an available update and shows its details.
/// </summary>
public sealed class UpdateProgressForm : XtraForm
{
	/// <summary>Required designer variable.</summary>
	private IContainer components;

	/// <summary>The panel shown while the update check runs.</summary>
	private Panel waitPanel;

	/// <summary>The layout of the wait panel.</summary>
	private TableLayoutPanel waitLayout;

	/// <summary>The update check label.</summary>
	private Label checkingLabel;

	/// <summary>The update check progress bar.</summary>
	private ProgressBar checkingProgressBar;

	/// <summary>The update host.</summary>
	private Panel updateHost;

	/// <summary>The layout of the update host.</summary>
	private TableLayoutPanel updateLayout;

	/// <summary>The version title label.</summary>
	private Label versionTitleLabel;

	/// <summary>The version label.</summary>
	private Label versionLabel;

	/// <summary>The release notes box.</summary>
	private RichTextBox releaseNotesRichTextBox;

	/// <summary>The button panel.</summary>
	private Panel buttonPanel;

	/// <summary>The cancel button.</summary>
	private Button cancelButton;

	/// <summary>The accept button.</summary>
	private Button acceptButton;

	/// <summary>The layout of the update details.</summary>
	private TableLayoutPanel detailsLayout;

	/// <summary>The new version title.</summary>
	private Label newVersionTitleLabel;

	/// <summary>The size title.</summary>
	private Label sizeTitleLabel;

	/// <summary>The current version title.</summary>
	private Label currentVersionTitleLabel;

	/// <summary>The date title.</summary>
	private Label dateTitleLabel;

	/// <summary>The new version value.</summary>
	private Label newVersionValueLabel;

	/// <summary>The size value.</summary>
	private Label sizeValueLabel;

	/// <summary>The current version value.</summary>
	private Label currentVersionValueLabel;

	/// <summary>The date value.</summary>
	private Label dateValueLabel;

	/// <summary>
	/// Initializes a new instance of the <see cref="UpdateProgressForm" /> class.
	/// </summary>
	public UpdateProgressForm()
	{
		InitializeComponent();
		// Overwrites the designer text with the same prefix plus the running version.
		versionLabel.Text = StringResolver.GetString(-1079635075) + Application.ProductVersion;
		currentVersionValueLabel.Text = Application.ProductVersion;
		Label label = dateValueLabel;
		DateTime date = UiSettingsStore.LastModified.Date;
		// Only the date part of the last settings change is shown.
		label.Text = date.ToString(StringResolver.GetString(-1079635195));
	}

	/// <summary>The size suffixes.</summary>
	private static readonly string[] SizeSuffixes = new string[]
	{
		StringResolver.GetString(-1079635180),
		StringResolver.GetString(-1079635160),
		StringResolver.GetString(-1079635137),
		StringResolver.GetString(-1079635146),
		StringResolver.GetString(-1079635251),
		StringResolver.GetString(-1079635260),
		StringResolver.GetString(-1079635237),
		StringResolver.GetString(-1079635246),
		StringResolver.GetString(-1079635223)
	};

	/// <summary>
	/// Starts the update check and subscribes to its result.
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">   Event information.</param>
	private void UpdateProgressForm_Load(object sender, EventArgs e)
	{
		// The check starts before the handler is attached. A result raised synchronously inside
		// CheckUpdate would therefore not reach this form.
		DeviceSession.CheckUpdate(Application.ProductVersion);
		DeviceSession.AlertRaised += OnUpdateInfo;
	}

	/// <summary>
	/// Shows the details of an available update.
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">   The new version, its size in bytes and its release notes.</param>
	private void OnUpdateInfo(object sender, (string Version, int Size, string ReleaseNotes) e)
	{
		try
		{
			// The result event can arrive off the UI thread, so the controls are touched only
			// through Invoke.
			Invoke(new Action(delegate()
			{
				updateHost.Visible = true;
				newVersionValueLabel.Text = e.Version;
				// Picks the largest power of 1024 that fits the size, clamped at 0 so sizes under
				// 1 byte still use the first suffix. Example: 5,242,880 bytes gives Log base 1024
				// of about 2.23, truncated to 2. A size of 0 gives negative infinity, so the clamp
				// is needed there as well.
				int num = (int)Math.Max(0.0, Math.Log(e.Size, 1024.0));
				// Scales the size to the chosen unit and rounds to a whole number. Example:
				// 5,242,880 / 1024^2 = 5. Because of the rounding, 1,572,864 bytes shows as 2
				// rather than 1.5.
				double num2 = Math.Round((double)e.Size / Math.Pow(1024.0, num), 0);
				// The index from the line above is used directly, so SizeSuffixes must have an
				// entry for every power an int size can reach. int.MaxValue only reaches power 3.
				sizeValueLabel.Text = string.Format(StringResolver.GetString(-1079669497), num2, UpdateProgressForm.SizeSuffixes[num]);
				releaseNotesRichTextBox.Rtf = e.ReleaseNotes;
			}));
		}
		catch (Exception ex)
		{
			// Invoke throws if the form's handle is gone, for example after closing, so a late
			// result is logged and not shown.
			Logger.LogException(ex);
		}
	}

	/// <summary>Closes the form.</summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">   Event information.</param>
	private void CancelButton_Click(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Unsubscribes from the update check result.
	/// </summary>
	/// <param name="sender">Source of the event.</param>
	/// <param name="e">   Form closing event information.</param>
	private void UpdateProgressForm_FormClosing(object sender, FormClosingEventArgs e)
	{
		// Detaches the handler so a result arriving after close does not call into this form.
		DeviceSession.AlertRaised -= OnUpdateInfo;
	}

	/// <summary>
	/// Releases the resources used by the form.
	/// </summary>
	/// <param name="disposing">True to release managed resources.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>Initializes the component.</summary>
	private void InitializeComponent()
	{
		this.waitPanel = new Panel();
		this.waitLayout = new TableLayoutPanel();
		this.checkingProgressBar = new ProgressBar();
		this.checkingLabel = new Label();
		this.updateHost = new Panel();
		this.updateLayout = new TableLayoutPanel();
		this.versionTitleLabel = new Label();
		this.versionLabel = new Label();
		this.releaseNotesRichTextBox = new RichTextBox();
		this.buttonPanel = new Panel();
		this.cancelButton = new Button();
		this.acceptButton = new Button();
		this.detailsLayout = new TableLayoutPanel();
		this.newVersionTitleLabel = new Label();
		this.sizeTitleLabel = new Label();
		this.currentVersionTitleLabel = new Label();
		this.dateTitleLabel = new Label();
		this.newVersionValueLabel = new Label();
		this.sizeValueLabel = new Label();
		this.currentVersionValueLabel = new Label();
		this.dateValueLabel = new Label();
		waitPanel.SuspendLayout();
		waitLayout.SuspendLayout();
		updateHost.SuspendLayout();
		updateLayout.SuspendLayout();
		buttonPanel.SuspendLayout();
		detailsLayout.SuspendLayout();
		base.SuspendLayout();
		waitPanel.Controls.Add(waitLayout);
		waitPanel.Dock = DockStyle.Fill;
		waitPanel.Location = new Point(0, 0);
		waitPanel.Name = StringResolver.GetString(-1079635232);
		waitPanel.Size = new Size(542, 236);
		waitPanel.TabIndex = 0;
		waitLayout.ColumnCount = 1;
		waitLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		waitLayout.Controls.Add(checkingProgressBar, 0, 1);
		waitLayout.Controls.Add(checkingLabel, 0, 0);
		waitLayout.Dock = DockStyle.Fill;
		waitLayout.Location = new Point(0, 0);
		waitLayout.Name = StringResolver.GetString(-1079635214);
		waitLayout.RowCount = 3;
		waitLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 49.6473f));
		waitLayout.RowStyles.Add(new RowStyle());
		waitLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50.35271f));
		waitLayout.Size = new Size(542, 236);
		waitLayout.TabIndex = 0;
		checkingProgressBar.Anchor = AnchorStyles.None;
		checkingProgressBar.Location = new Point(173, 109);
		checkingProgressBar.MarqueeAnimationSpeed = 15;
		checkingProgressBar.Name = StringResolver.GetString(-1079635298);
		checkingProgressBar.Size = new Size(196, 15);
		checkingProgressBar.Style = ProgressBarStyle.Marquee;
		checkingProgressBar.TabIndex = 1;
		checkingLabel.Anchor = AnchorStyles.Bottom;
		checkingLabel.AutoSize = true;
		checkingLabel.Location = new Point(211, 93);
		checkingLabel.Name = StringResolver.GetString(-1079635281);
		checkingLabel.Size = new Size(119, 13);
		checkingLabel.TabIndex = 0;
		checkingLabel.Text = StringResolver.GetString(-1079635265);
		updateHost.Controls.Add(updateLayout);
		updateHost.Dock = DockStyle.Fill;
		updateHost.Location = new Point(0, 0);
		updateHost.Name = StringResolver.GetString(-1079635388);
		updateHost.Size = new Size(542, 236);
		updateHost.TabIndex = 1;
		updateHost.Visible = false;
		updateLayout.ColumnCount = 4;
		updateLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5f));
		updateLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45f));
		updateLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45f));
		updateLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5f));
		updateLayout.Controls.Add(versionTitleLabel, 1, 1);
		updateLayout.Controls.Add(versionLabel, 2, 1);
		updateLayout.Controls.Add(releaseNotesRichTextBox, 2, 2);
		updateLayout.Controls.Add(buttonPanel, 2, 3);
		updateLayout.Controls.Add(detailsLayout, 1, 2);
		updateLayout.Dock = DockStyle.Fill;
		updateLayout.Location = new Point(0, 0);
		updateLayout.Name = StringResolver.GetString(-1079635374);
		updateLayout.RowCount = 4;
		updateLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 5f));
		updateLayout.RowStyles.Add(new RowStyle());
		updateLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 80f));
		updateLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 15f));
		updateLayout.Size = new Size(542, 236);
		updateLayout.TabIndex = 0;
		versionTitleLabel.AutoSize = true;
		versionTitleLabel.Font = new Font(StringResolver.GetString(-1079644256), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		versionTitleLabel.Location = new Point(30, 10);
		versionTitleLabel.Name = StringResolver.GetString(-1079635334);
		versionTitleLabel.Size = new Size(107, 21);
		versionTitleLabel.TabIndex = 0;
		versionTitleLabel.Text = StringResolver.GetString(-1079738599);
		versionLabel.AutoSize = true;
		versionLabel.Font = new Font(StringResolver.GetString(-1079644256), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
		versionLabel.Location = new Point(273, 10);
		versionLabel.Name = StringResolver.GetString(-1079635449);
		versionLabel.Size = new Size(134, 21);
		versionLabel.TabIndex = 1;
		versionLabel.Text = StringResolver.GetString(-1079635075);
		releaseNotesRichTextBox.Dock = DockStyle.Fill;
		releaseNotesRichTextBox.Location = new Point(273, 34);
		releaseNotesRichTextBox.Name = StringResolver.GetString(-1079635435);
		releaseNotesRichTextBox.Size = new Size(237, 166);
		releaseNotesRichTextBox.TabIndex = 2;
		releaseNotesRichTextBox.Text = string.Empty;
		buttonPanel.Controls.Add(cancelButton);
		buttonPanel.Controls.Add(acceptButton);
		buttonPanel.Dock = DockStyle.Fill;
		buttonPanel.Location = new Point(273, 206);
		buttonPanel.Name = StringResolver.GetString(-1079635422);
		buttonPanel.Size = new Size(237, 27);
		buttonPanel.TabIndex = 3;
		cancelButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		cancelButton.Location = new Point(170, 3);
		cancelButton.Name = StringResolver.GetString(-1079749768);
		cancelButton.Size = new Size(64, 24);
		cancelButton.TabIndex = 1;
		cancelButton.Text = StringResolver.GetString(-1079749877);
		cancelButton.UseVisualStyleBackColor = true;
		cancelButton.Click += CancelButton_Click;
		acceptButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
		acceptButton.Location = new Point(92, 3);
		acceptButton.Name = StringResolver.GetString(-1079649676);
		acceptButton.Size = new Size(73, 24);
		acceptButton.TabIndex = 0;
		acceptButton.Text = StringResolver.GetString(-1079649786);
		acceptButton.UseVisualStyleBackColor = true;
		detailsLayout.ColumnCount = 2;
		detailsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		detailsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		detailsLayout.Controls.Add(newVersionTitleLabel, 0, 1);
		detailsLayout.Controls.Add(sizeTitleLabel, 0, 2);
		detailsLayout.Controls.Add(currentVersionTitleLabel, 0, 4);
		detailsLayout.Controls.Add(dateTitleLabel, 0, 5);
		detailsLayout.Controls.Add(newVersionValueLabel, 1, 1);
		detailsLayout.Controls.Add(sizeValueLabel, 1, 2);
		detailsLayout.Controls.Add(currentVersionValueLabel, 1, 4);
		detailsLayout.Controls.Add(dateValueLabel, 1, 5);
		detailsLayout.Dock = DockStyle.Fill;
		detailsLayout.Location = new Point(30, 34);
		detailsLayout.Name = StringResolver.GetString(-1079635403);
		detailsLayout.RowCount = 8;
		detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 5.012098f));
		detailsLayout.RowStyles.Add(new RowStyle());
		detailsLayout.RowStyles.Add(new RowStyle());
		detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 10.0242f));
		detailsLayout.RowStyles.Add(new RowStyle());
		detailsLayout.RowStyles.Add(new RowStyle());
		detailsLayout.RowStyles.Add(new RowStyle());
		detailsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 84.96371f));
		detailsLayout.Size = new Size(237, 166);
		detailsLayout.TabIndex = 4;
		newVersionTitleLabel.Anchor = AnchorStyles.Left;
		newVersionTitleLabel.AutoSize = true;
		newVersionTitleLabel.Location = new Point(3, 5);
		newVersionTitleLabel.Name = StringResolver.GetString(-1079635519);
		newVersionTitleLabel.Size = new Size(89, 13);
		newVersionTitleLabel.TabIndex = 0;
		newVersionTitleLabel.Text = StringResolver.GetString(-1079635476);
		sizeTitleLabel.Anchor = AnchorStyles.Left;
		sizeTitleLabel.AutoSize = true;
		sizeTitleLabel.Location = new Point(3, 18);
		sizeTitleLabel.Name = StringResolver.GetString(-1079635466);
		sizeTitleLabel.Size = new Size(87, 13);
		sizeTitleLabel.TabIndex = 1;
		sizeTitleLabel.Text = StringResolver.GetString(-1079635582);
		currentVersionTitleLabel.Anchor = AnchorStyles.Left;
		currentVersionTitleLabel.AutoSize = true;
		currentVersionTitleLabel.Location = new Point(3, 42);
		currentVersionTitleLabel.Name = StringResolver.GetString(-1079635539);
		currentVersionTitleLabel.Size = new Size(90, 13);
		currentVersionTitleLabel.TabIndex = 2;
		currentVersionTitleLabel.Text = StringResolver.GetString(-1079635529);
		dateTitleLabel.Anchor = AnchorStyles.Left;
		dateTitleLabel.AutoSize = true;
		dateTitleLabel.Location = new Point(3, 55);
		dateTitleLabel.Name = StringResolver.GetString(-1079635648);
		dateTitleLabel.Size = new Size(78, 13);
		dateTitleLabel.TabIndex = 3;
		dateTitleLabel.Text = StringResolver.GetString(-1079635603);
		newVersionValueLabel.Anchor = AnchorStyles.Left;
		newVersionValueLabel.AutoSize = true;
		newVersionValueLabel.Location = new Point(121, 5);
		newVersionValueLabel.Name = StringResolver.GetString(-1079635591);
		newVersionValueLabel.Size = new Size(40, 13);
		newVersionValueLabel.TabIndex = 4;
		newVersionValueLabel.Text = StringResolver.GetString(-1079635681);
		sizeValueLabel.Anchor = AnchorStyles.Left;
		sizeValueLabel.AutoSize = true;
		sizeValueLabel.Location = new Point(121, 18);
		sizeValueLabel.Name = StringResolver.GetString(-1079635695);
		sizeValueLabel.Size = new Size(32, 13);
		sizeValueLabel.TabIndex = 5;
		sizeValueLabel.Text = StringResolver.GetString(-1079635656);
		currentVersionValueLabel.Anchor = AnchorStyles.Left;
		currentVersionValueLabel.AutoSize = true;
		currentVersionValueLabel.Location = new Point(121, 42);
		currentVersionValueLabel.Name = StringResolver.GetString(-1079635763);
		currentVersionValueLabel.Size = new Size(40, 13);
		currentVersionValueLabel.TabIndex = 6;
		currentVersionValueLabel.Text = StringResolver.GetString(-1079635681);
		dateValueLabel.Anchor = AnchorStyles.Left;
		dateValueLabel.AutoSize = true;
		dateValueLabel.Location = new Point(121, 55);
		dateValueLabel.Name = StringResolver.GetString(-1079635758);
		dateValueLabel.Size = new Size(63, 13);
		dateValueLabel.TabIndex = 7;
		dateValueLabel.Text = StringResolver.GetString(-1079635718);
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(542, 236);
		base.Controls.Add(updateHost);
		base.Controls.Add(waitPanel);
		base.Name = StringResolver.GetString(-1079635831);
		this.Text = StringResolver.GetString(-1079635820);
		this.FormClosing += UpdateProgressForm_FormClosing;
		this.Load += UpdateProgressForm_Load;
		waitPanel.ResumeLayout(false);
		waitLayout.ResumeLayout(false);
		waitLayout.PerformLayout();
		updateHost.ResumeLayout(false);
		updateLayout.ResumeLayout(false);
		updateLayout.PerformLayout();
		buttonPanel.ResumeLayout(false);
		detailsLayout.ResumeLayout(false);
		detailsLayout.PerformLayout();
		base.ResumeLayout(false);
	}

	/// <summary>
	/// Gets or sets the site of the form.
	/// </summary>
	/// <value>The site.</value>
	public override ISite Site
	{
		set
		{
			base.Site = value;
			// Besides the normal siting, the site is also passed to SiteHelper.
			SiteHelper.Register(value);
		}
		get
		{
			return base.Site;
		}
	}
}
