using System.IO;

/// <summary>
/// Hands out the memory streams packets are built in.
/// </summary>
internal static class EventBus
{
	internal static class StreamManager
	{
		public static MemoryStream GetStream() => new MemoryStream();
	}
}
