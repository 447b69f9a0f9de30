using System.Windows.Forms;

public static class ControlExtensions
{
	public delegate void ControlAction<T>(T control);

	/// <summary>
	/// Runs the action on the control's UI thread; where no handle exists yet (a control still
	/// being built) it runs inline, and where the control is gone (closed as the program ends) it
	/// doesn't run.
	/// </summary>
	public static void InvokeOnUiThread<T>(this T control, ControlAction<T> action) where T : Control
	{
		if (control.IsDisposed)
		{
			return;
		}
		if (control.InvokeRequired)
		{
			control.Invoke(action, control);
		}
		else
		{
			action(control);
		}
	}
}
