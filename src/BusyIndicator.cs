using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Shows a small progress window over the main window while a long job (reading or writing a
/// session) runs off the UI thread. The job reports steps with Tick and closes the window with Close.
/// </summary>
public static class BusyIndicator
{
	private static Form window;

	private static ProgressBar progressBar;

	private static int steps;

	/// <summary>
	/// Shows the window and starts the work on a worker thread. A negative maxSteps shows a
	/// progress bar without an end.
	/// </summary>
	public static void Show(string caption, string text, Action work, int maxSteps)
	{
		steps = 0;
		window = new Form
		{
			Text = caption,
			FormBorderStyle = FormBorderStyle.FixedDialog,
			ControlBox = false,
			ShowInTaskbar = false,
			StartPosition = FormStartPosition.CenterParent,
			ClientSize = new Size(320, 70)
		};
		window.Controls.Add(new Label { Text = text, Location = new Point(10, 10), Size = new Size(300, 20) });
		progressBar = new ProgressBar
		{
			Location = new Point(10, 36),
			Size = new Size(300, 20),
			Style = maxSteps < 0 ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous,
			Maximum = Math.Max(maxSteps, 1)
		};
		window.Controls.Add(progressBar);
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
		timer.Tick += (sender, e) =>
		{
			if (progressBar.Style == ProgressBarStyle.Continuous)
			{
				progressBar.Value = Math.Min(steps, progressBar.Maximum);
			}
		};
		window.FormClosed += (sender, e) => timer.Dispose();
		timer.Start();
		window.Show(MainForm.Current);
		Task.Run(work);
	}

	/// <summary>
	/// Counts one step of the running job; safe from any thread.
	/// </summary>
	public static void Tick()
	{
		Interlocked.Increment(ref steps);
	}

	/// <summary>
	/// Closes the window; called by the job itself when it ends, from its worker thread.
	/// </summary>
	public static void Close()
	{
		Form form = window;
		window = null;
		if (form != null && !form.IsDisposed)
		{
			form.InvokeOnUiThread(f => f.Close());
		}
	}
}
