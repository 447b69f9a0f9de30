/// <summary>
/// Device readings: measured voltage, voltage limit, two current maxima, and recording, streaming
/// and run-mode flags.
/// </summary>
internal interface IDeviceStatus
{
    double GetMeasuredVoltage();
    double GetVoltageLimit();
    double GetMaxCurrentA();
    double GetMaxCurrentB();
    bool IsRecording();
    bool IsStreaming();
    bool IsRunModeActive();
}
