/// <summary>
/// The shape of an instrument's captures: channels, time between samples in microseconds, and the
/// ADC code of full scale.
/// </summary>
public sealed class FrameSettings
{
	public int ChannelCount;
	public float SampleInterval;
	public float FullScale;
}
