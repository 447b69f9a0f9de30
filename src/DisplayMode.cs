/// <summary>
/// Which part of a view is shown: the overview (Simulation, on) or the captured detail (Actual,
/// autoReset).
/// </summary>
public enum DisplayMode
{
	Simulation,
	Actual,
	on,
	autoReset
}
