/// <summary>
/// Scales a float value and can reset its state.
/// </summary>
internal interface IScalable
{
	float Scale(float p0);

	void Reset();
}
