using System;
using System.Linq;
using LibSlammer;

/// <summary>
/// Turns a capture's ADC codes into amperes and volts, in the order of its channels (see
/// ActionRequest.Samples). A code c of full
/// scale F reads (c - F/2) / (F/2) of the channel's range: the device type's maximum current for
/// the current channel, VoltageRange for the voltage channel. A calibrator with no device type
/// uses the one the capture was calibrated for before; with neither, the codes are left as they are.
/// </summary>
public sealed class DeviceCalibrator : IBulkProcessor
{
	public const double VoltageRange = 2.5;

	public LSDeviceType deviceType = LSDeviceType.Invalid;

	public void Process(ActionRequest request, DataSeries2[] series)
	{
		LSDeviceType type = deviceType != LSDeviceType.Invalid ? deviceType : request.DeviceType;
		if (type == LSDeviceType.Invalid)
			return;
		request.DeviceType = type;
		double half = request.Settings.FullScale / 2.0;
		double[] ranges = { SlammerDevice3.GetMaxCurrentForDevice(type).Amperes, VoltageRange };
		if (request.Tag == (int)OperationMode.SteadyState)
			Array.Reverse(ranges);
		foreach (var (data, range) in series.Zip(ranges, (data, range) => (data, range)))
		{
			for (int i = 0; i < data.GetLength(); i++)
				data[i] = (float)((data[i] - half) / half * range);
			data.Initialize();
		}
	}
}
