/// <summary>
/// Statistic SerializedSignal.Aggregate takes over the pulses of a capture: MidSlamValue the
/// average, Maximum the lowest reading (the deepest drop); any other value the highest.
/// </summary>
public enum ChannelB
{
	MidSlamValue,
	Maximum
}
