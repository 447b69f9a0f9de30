using System;
using System.Windows.Forms;

internal static class Program
{
	[STAThread]
	private static void Main()
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		// As .NET does by default: an exception in an event handler is shown, and the user quits or
		// goes on.
		Application.ThreadException += (sender, e) =>
		{
			using (ThreadExceptionDialog dialog = new ThreadExceptionDialog(e.Exception))
			{
				if (dialog.ShowDialog() == DialogResult.Abort)
				{
					Application.Exit();
				}
			}
		};
		Application.Run(new MainForm());
	}
}
