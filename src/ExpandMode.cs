/// <summary>
/// How a setting's slider shows: Discrete (0, the default) is a single value with no sweep box,
/// Expanded and Sweep offer the sweep box.
/// </summary>
public enum ExpandMode
{
	Discrete,
	Expanded,
	Sweep
}
