using UnitsNet;

/// <summary>
/// A device's fixed current levels, durations and duty limit, as the views ask for them.
/// </summary>
public interface CurrentProvider
{
	Ratio GetRatioLimit();

	Duration GetLongDuration();

	Duration GetExtraLongDuration();

	Duration GetShortDuration();

	Duration GetMediumDuration();

	Duration GetPulseDuration();

	Duration GetRecoveryDuration();

	ElectricCurrent GetLowCurrent();

	ElectricCurrent GetMidCurrent();
}
