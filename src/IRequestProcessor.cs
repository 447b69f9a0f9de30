/// <summary>
/// Processes a single InboundMessage.
/// </summary>
internal interface IRequestProcessor
{
	void Process(InboundMessage p0);
}
