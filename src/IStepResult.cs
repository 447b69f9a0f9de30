/// <summary>
/// Evaluates step index into a double and a bool via out parameters.
/// </summary>
internal interface IStepResult
{
	void Evaluate(int p0, out double p1, out bool p2);
}
