using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

/// <summary>
/// The wait form shown over a test's window while the instrument settles before a run.
/// </summary>
public sealed class ProgressWaitForm : XtraForm
{
	private IContainer components;
	private ProgressBar progressBar;

	public ProgressWaitForm()
	{
		InitializeComponent();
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
		progressBar = new ProgressBar();
		SuspendLayout();
		// 
		// progressBar
		// 
		progressBar.Dock = DockStyle.Fill;
		progressBar.Name = "progressBar";
		progressBar.Style = ProgressBarStyle.Marquee;
		// 
		// ProgressWaitForm
		// 
		ClientSize = new System.Drawing.Size(246, 24);
		Controls.Add(progressBar);
		FormBorderStyle = FormBorderStyle.None;
		Name = "ProgressWaitForm";
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		ResumeLayout(false);
	}
}
