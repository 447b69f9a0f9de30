/*
 * Read-only description of a device's limits and defaults. It covers base frequency, pattern cell
 * count, sample gain and feature flags, plus UnitsNet-typed durations, frequencies, ratios and
 * currents. It also exposes the frame settings, the current waveform request and the lock state,
 * and holds no state of its own.
 */
using UnitsNet;

public interface IDeviceCapabilities
{
    float GetBaseFrequencyHertz();
    int GetPatternCellCount();
    double GetUnsupportedValue();
    float GetSampleGain();
    bool HasRailControl();
    bool HasCellInfo();
    bool HasPatternMemory();
    bool HasCalibration();
    bool HasTriggerInput();
    Duration GetShortDuration();
    Duration GetPulseDuration();
    Duration GetMediumDuration();
    Duration GetRecoveryDuration();
    Duration GetDefaultTimeout();
    Frequency GetDefaultFrequency();
    Frequency GetMaxFrequency();
    Ratio GetRatioScale();
    Ratio GetDefaultRatio();
    Duration GetLongDuration();
    Duration GetExtraLongDuration();
    ElectricCurrent GetLowCurrent();
    ElectricCurrent GetMidCurrent();
    ElectricCurrent GetHighCurrent();
    FrameSettings GetFrameSettings();
    ActionRequest GetCurrentWaveform();
    bool IsLocked();
}
