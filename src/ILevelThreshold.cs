/// <summary>
/// Logger that also visits messages, takes key-value pairs and holds an optional minimum LogLevel3.
/// </summary>
internal interface ILevelThreshold : IMessageVisitor, IKeyValueSink, IContextualLogger
{
	LogLevel3? GetMinimumLevel();

	void SetMinimumLevel(LogLevel3? p0);
}
