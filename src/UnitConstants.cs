/// <summary>
/// The LSP-AD's fixed levels (SlammerDevice2), as quantity texts in the invariant culture.
/// </summary>
internal static class UnitConstants
{
	public static string ShortDuration() => "10 µs";
	public static string MediumDuration() => "2.4 ms";
	public static string LongDuration() => "10 ms";
	public static string ExtraLongDuration() => "2.5 h";
	public static string PulseDuration() => "200 ns";
	public static string RecoveryDuration() => "1 ms";
	public static string LowCurrent() => "0.5 A";
	public static string MidCurrent() => "5 A";
	public static string HighCurrent() => "50 A";
	public static string DefaultTimeout() => "1 s";
	public static string DefaultFrequency() => "1 kHz";
	public static string MaxFrequency() => "500 kHz";
	public static string DefaultRatio() => "50 %";
	public static string RatioLimit() => "99 %";
	public static string RatioScale() => "1 %";
}
