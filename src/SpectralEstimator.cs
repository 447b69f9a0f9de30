using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using UnitsNet;

/// <summary>
/// Fits a sine of a known frequency to the captured channels and gives the impedance they show.
/// </summary>
internal static class SpectralEstimator
{
	/// <summary>
	/// Fits voltage (series[0]) and current (series[1]) of an impedance capture at the frequency.
	/// The voltage falls as the current drawn rises (v = v0 - Z i), so the impedance is minus the
	/// ratio of the two phasors. Also records the capture's samples per second as its period count,
	/// by which the views show ten periods, and the fit on an ImpedanceEntry stamp.
	/// </summary>
	public static SampleSet EstimateSinusoid(ActionRequest request, DataSeries2[] series, Frequency frequency)
	{
		Complex voltage = FitSine(series[0], frequency.Hertz, out _);
		Complex current = FitSine(series[1], frequency.Hertz, out _);
		Complex impedance = current.Magnitude > 0 ? -voltage / current : Complex.Zero;
		request.PeriodCount = request.SampleRate;
		SampleSet result = new SampleSet(frequency, impedance, current.Magnitude > 0);
		if (request.Stamp is ImpedanceEntry entry)
		{
			entry.SetFit(result.GetPhase(), result.GetResistance(), result.GetReactance());
			request.Stamp = entry;
		}
		return result;
	}

	/// <summary>
	/// Least-squares fit of offset + a cos(wt) + b sin(wt); returns the phasor a - jb.
	/// </summary>
	public static Complex FitSine(DataSeries data, double hertz, out double offset)
	{
		double w = 2 * Math.PI * hertz / data.GetDimension();
		double[] x = Enumerable.Range(0, data.GetLength()).Select(i => (double)i).ToArray();
		double[] p = Fit.LinearCombination(x, data.GetValues().Select(v => (double)v).ToArray(), t => 1.0, t => Math.Cos(w * t), t => Math.Sin(w * t));
		offset = p[0];
		return new Complex(p[1], -p[2]);
	}
}
