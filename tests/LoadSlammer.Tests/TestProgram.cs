using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// The program as Program.Main starts it, its main window running its message loop on a thread of
/// its own. A test's steps run on that thread, as a user's would; a failure there fails the test.
/// </summary>
internal static class TestProgram
{
	private static readonly Lazy<Control> ui = new Lazy<Control>(Start);

	private static Control Start()
	{
		Control control = null;
		Thread thread = new Thread(() =>
		{
			// Under Mono, MainForm's InvokeRequired was seen false on other threads too: steps
			// are sent through a control of this thread's own.
			Control own = new Control();
			own.CreateControl();
			MainForm form = new MainForm();
			form.Load += (sender, e) => control = own;
			Application.Run(form);
		}) { IsBackground = true };
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		Until(() => control != null && SequencePanel.Instance != null);
		return control;
	}

	public static void Run(Action steps)
	{
		Exception failure = null;
		ui.Value.Invoke(new Action(() =>
		{
			try
			{
				steps();
			}
			catch (Exception ex)
			{
				failure = ex;
			}
		}));
		if (failure != null)
		{
			ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}

	/// <summary>
	/// Waits until done; on the program's thread, its window messages are handled meanwhile.
	/// </summary>
	public static void Until(Func<bool> done, int seconds = 60)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(20))
		{
			Assert.True(DateTime.Now < end, "timed out");
			if (ui.IsValueCreated && !ui.Value.InvokeRequired)
			{
				Application.DoEvents();
			}
		}
	}
}
