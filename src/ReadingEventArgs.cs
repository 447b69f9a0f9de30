/// <summary>
/// The backend's answer to a licence check or an activation. The values go on the wire as Int32;
/// NotConnected is given when no backend answered.
/// </summary>
internal enum ReadingEventArgs
{
	Success = 0,
	InvalidCredentials = 1,
	Expired = 2,
	NotConnected = 3
}
