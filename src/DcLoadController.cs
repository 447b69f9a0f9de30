using System;
using UnitsNet;

/// <summary>
/// Runs a DC load: the load instrument (SlammerDevice2) draws the configured current continuously
/// for the configured duration. The run ends when the instrument reports the slam finished, or once
/// the duration has passed.
/// </summary>
public class DcLoadController : ControllerBase
{
	private DateTime startTime;

	private bool finished;

	public SlamTestSession Session;

	public DcLoadController(SlamTestSession session)
	{
		Session = session;
	}

	public SlammerDeviceConfig GetConfig()
	{
		return Session.GetCurrentDevice() as SlammerDeviceConfig;
	}

	/// <summary>
	/// The current and the time the load is held.
	/// </summary>
	protected virtual (ElectricCurrent, Duration) GetLoad()
	{
		return (GetConfig().GetCurrentParameter().GetValue(), GetConfig().GetDurationParameter().GetValue());
	}

	/// <summary>
	/// Arms the instrument for the slam; DC load draws it continuously.
	/// </summary>
	protected virtual bool Arm(SlammerDevice2 device)
	{
		return device.StartSlam(OperationMode.Continuous);
	}

	public override bool TryStart(DeviceBase connection)
	{
		try
		{
			SlammerDevice2 device = connection as SlammerDevice2;
			if (device == null)
			{
				throw new NotSupportedException();
			}
			var (current, duration) = GetLoad();
			startTime = DateTime.Now;
			finished = false;
			device.RemoveActiveStateChangedHandler(OnActiveStateChanged);
			device.AddActiveStateChangedHandler(OnActiveStateChanged);
			device.SetSlamCurrent(current);
			device.SetMaxDuration(duration);
			device.SetTimeoutDuration(device.GetDefaultTimeout());
			return Arm(device);
		}
		catch (Exception exc)
		{
			Logger.LogException(exc);
			return false;
		}
	}

	private void OnActiveStateChanged(object sender, bool active)
	{
		finished |= !active;
	}

	public override void Begin()
	{
	}

	public override void OnTick()
	{
		finished = true;
	}

	/// <summary>
	/// Stops the slam and releases the rail.
	/// </summary>
	public override void Reset(DeviceBase connection)
	{
		startTime = default(DateTime);
		if (connection is SlammerDevice2 device)
		{
			device.RemoveActiveStateChangedHandler(OnActiveStateChanged);
			device.StopPattern();
			device.StartSlam(default(OperationMode));
		}
	}

	public override bool IsComplete()
	{
		return startTime != default(DateTime) && (finished || DateTime.Now - startTime > GetLoad().Item2.ToTimeSpan());
	}
}
