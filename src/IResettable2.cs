/// <summary>
/// Resettable item with a busy check and a current object value.
/// </summary>
internal interface IResettable2
{
	bool IsBusy();

	object GetValue();

	void Reset();
}
