namespace Fractional
{
	/// <summary>
	/// A fraction of two integers, as an instrument sends a capture's time scale.
	/// </summary>
	public struct Fractional
	{
		public Fractional(long numerator, long denominator)
		{
			Numerator = numerator;
			Denominator = denominator;
		}

		public long Numerator { get; }

		public long Denominator { get; }
	}
}
