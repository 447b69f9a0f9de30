using System;
using UnitsNet;

/// <summary>
/// Runs a waveform injection: the load instrument's pattern memory is filled with the dynamic step
/// of the test's settings (a current stepping between two levels at a frequency and duty, with its
/// slew), then played for the test's duration. It ends as a DC load does.
/// </summary>
public sealed class WaveformController : DcLoadController
{
	public WaveformController(SlamTestSession session) : base(session)
	{
	}

	public WaveformInjectionTest GetSettings()
	{
		return Session.GetCurrentDevice() as WaveformInjectionTest;
	}

	protected override (ElectricCurrent, Duration) GetLoad()
	{
		return (GetSettings().GetHighCurrent().GetValue(), GetSettings().GetDuration().GetValue());
	}

	protected override bool Arm(SlammerDevice2 device)
	{
		WaveformInjectionTest settings = GetSettings();
		StepSequenceBuilder pattern = device.GetPattern();
		pattern.Reset();
		pattern.AddDynamicStep(device.GetLevelOne(), settings.StepType, settings.GetDuration().GetValue(), settings.GetHighCurrent().GetValue(), settings.GetLowCurrent().GetValue(), settings.GetEndCurrent().GetValue(), settings.GetDutyCycle().GetValue(), settings.GetFrequency().GetValue(), settings.GetSlewTime().GetValue());
		device.ApplyPattern(pattern);
		device.SetPatternIndex(0);
		return device.StartSlam(OperationMode.Predefined);
	}
}
