/// <summary>
/// Side of a transient: Positive looks above the levels (overshoot), Negative below them
/// (undershoot). Upper and Lower name the same two sides.
/// </summary>
public enum CurveKind
{
	Positive,
	Negative,
	Upper = Positive,
	Lower = Negative
}
