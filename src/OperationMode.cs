/// <summary>
/// What an instrument runs. None (the default) and Idle stop it; the others start a shot of a
/// test's kind.
/// </summary>
public enum OperationMode
{
	None = 0,
	Idle = 1,
	Continuous = 2,
	Sweep = 3,
	SteadyState = 4,
	Actual = 5,
	Predefined = 6
}
