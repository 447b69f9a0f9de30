/*
 * Smooths a current series and a voltage series in place with two exponential smoothers. Process
 * first scans current for up to two full swings between its extremes, feeding both smoothers to
 * warm them up. It then rewrites every sample of both series with the smoothers' output, starting
 * from index 0.
 */
using System;

internal sealed class SignalProcessor : IBulkProcessor
{
	private readonly ExponentialSmoother f_current_mV_coeffs;

	private readonly ExponentialSmoother f_voltage_mV_coeffs;

	private byte f_current_nominal_pct = 3;

	private byte f_current_limit_pct = 1;

	public SignalProcessor(int series_cells, double regulated_current)
	{
		// Both smoothers get the same parameter. For example, regulated_current 2000 with 4 cells
		// gives 20000 / 4 = 5000, and at 100000 or above the value is capped at 5,000,000 before
		// dividing.
		f_voltage_mV_coeffs = new ExponentialSmoother((regulated_current < 100000 ? regulated_current * 10 : 5 * 1000 * 1000) / series_cells, 1);

		f_current_mV_coeffs = new ExponentialSmoother((regulated_current < 100000 ? regulated_current * 10 : 5 * 1000 * 1000) / series_cells, 1);
	}

	public byte GetTolerancePercent()
	{
		return f_current_nominal_pct;
	}

	public void SetTolerancePercent(byte value)
	{
		if (value > 100) throw new ArgumentException(StringResolver.GetString(-1079745884));
		f_current_nominal_pct = value;
	}

	public byte GetMarginPercent()
	{
		return f_current_limit_pct;
	}

	public void SetMarginPercent(byte value)
	{
		if (value > 100) throw new ArgumentException(StringResolver.GetString(-1079745884));
		f_current_limit_pct = value;
	}

	public void Process(ActionRequest request, DataSeries2[] series)
	{
		DataSeries2 current_series = series[0];
		DataSeries2 voltage_series = series[1];

		var (jump_voltage, jump_voltage2) = SampleStatistics.MinMax((DataSeries)current_series, out _, out _, 0, -1);

		// With a maximum of 200 and 3%, the threshold is 6, so the top is reached at 194 or more.
		double trigger_threshold = jump_voltage2 * f_current_nominal_pct / 100d;

		float start_value = 0;
		double current_margin = 0;

		bool found_top = false;
		bool found_bottom = false;

		int crossovers = 0;

		for (int pos = 0; pos < current_series.GetLength(); pos++)
		{
			float current = current_series[pos];

			if (pos == 0)
			{
				start_value = current;
				current_margin = start_value * f_current_limit_pct / 100d;
			}

			if (current >= jump_voltage2 - trigger_threshold)
			{
				found_top = true;
			}

			if (current <= jump_voltage + trigger_threshold)
			{
				found_bottom = true;
			}

			// A swing counts once both extremes have been seen and current is back within the
			// margin of the first sample. The second such return ends the warm-up before that
			// sample is fed.
			if (found_top && found_bottom && current >= start_value - current_margin && current <= start_value + current_margin)
			{
				found_top = false;
				found_bottom = false;

				if (crossovers++ == 1)
					break;
			}

			f_current_mV_coeffs.UpdateAverage(current_series[pos]);
			f_voltage_mV_coeffs.UpdateAverage(voltage_series[pos]);
		}

		for (int pos = 0; pos < current_series.GetLength(); pos++)
		{
			((DataSeries)current_series)[pos] = f_current_mV_coeffs.UpdateAverage(current_series[pos]);
			((DataSeries)voltage_series)[pos] = f_voltage_mV_coeffs.UpdateAverage(voltage_series[pos]);
		}
	}
}
