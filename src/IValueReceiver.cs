/// <summary>
/// Receives a single object value.
/// </summary>
internal interface IValueReceiver
{
	void Receive(object p0);
}
