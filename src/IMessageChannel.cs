/*
 * Message channel with a connection check, Send, Receive and a timed FlushAsync; both Handle
 * overloads are hidden from editor browsing.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

internal interface IMessageChannel
{
	bool IsConnected();

	void Send(SerializedEntry p0);

	[EditorBrowsable(EditorBrowsableState.Never)]
	void Handle(EventPayload p0);

	/// <summary>
	/// Same as the overload above, with optional RequestOptions.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	void Handle(EventPayload p0, RequestOptions? p1);

	void Receive(CacheLease p0);

	Task FlushAsync(TimeSpan p0);
}
