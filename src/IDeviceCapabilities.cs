using UnitsNet;

/// <summary>
/// Timing values are UnitsNet Duration, rates Frequency, currents ElectricCurrent and duty cycle
/// Ratio, so units are converted explicitly.
/// </summary>
public interface IDeviceCapabilities
{
    float Scale();
    int Channel();
    double Magnitude();
    float Gain();
    bool IsArmed();
    bool IsRunning();
    bool IsAcquiring();
    bool IsTriggered();
    bool IsPaused();
    Duration Delay();
    Duration PulseWidth();
    Duration RiseTime();
    Duration FallTime();
    Duration Timeout();
    Frequency SampleRate();
    Frequency Bandwidth();
    Ratio DutyCycle();
    Ratio Modulation();
    Duration Interval();
    Duration Period();
    ElectricCurrent Current();
    ElectricCurrent CurrentLimit();
    ElectricCurrent TriggerCurrent();
    FrameSettings Shape();
    ActionRequest Status();
    bool IsOverload();
}
