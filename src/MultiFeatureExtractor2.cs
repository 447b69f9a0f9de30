/*
 * Computes per-frame features from a block's magnitude spectrum. Process writes the block's FFT
 * magnitudes into WorkBuffer. It then either uses them as they are or gathers selected bins
 * through IndexMap into Input. Finally it calls each registered function with that spectrum and
 * Frequencies, writing results in order into features. AddFeature registers extra functions, and
 * StringToFunc maps a feature name to a function, with several names sharing one. GetNew builds a
 * new extractor from the same options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NWaves.Features;
using NWaves.FeatureExtractors.Options;

internal sealed partial class MultiFeatureExtractor2 : FeatureExtractorBase
{
	private readonly List<string> _featureNames;
	protected List<Func<float[], float[], float>> FeatureFunctions;
	protected readonly Dictionary<string, object> Parameters;
	protected readonly RealFft Resampler;
	protected readonly float[] Frequencies;

	protected readonly float[] WorkBuffer;
	protected float[] Input;
	protected readonly int[] IndexMap;

	public override List<string> FeatureNames => _featureNames;

	public void AddFeature(string name, Func<float[], float[], float> function)
	{
		var index = FeatureCount;
		EnsureCapacity(index + 1);
		// Inserting at FeatureFunctions.Count keeps each name at the same index as its function,
		// even when _featureNames already holds more names than there are functions.
		_featureNames.Insert(FeatureFunctions.Count, name);
		FeatureFunctions.Add(function);
	}

	public override void Process(float[] block, float[] features)
	{
		Resampler.Magnitude(block, WorkBuffer, false);

		// When the lengths match, Input becomes the same array as WorkBuffer rather than a copy.
		// Otherwise Input's length decides how many mapped bins are gathered, so IndexMap must
		// hold at least that many valid WorkBuffer indices.
		if (WorkBuffer.Length == Frequencies.Length)
		{
			Input = WorkBuffer;
		}
		else
		{
			for (int i = 0; i < Input.Length; i++)
			{
				Input[i] = WorkBuffer[IndexMap[i]];
			}
		}

		// features must be at least FeatureFunctions.Count long; slot i receives function i.
		for (int i = 0; i < FeatureFunctions.Count; i++)
		{
			features[i] = FeatureFunctions[i](Input, Frequencies);
		}
	}

	public override bool IsMultithreaded => true;

	public override FeatureExtractorBase GetNew()
	{
		// Only the names that have a function are passed on, joined by single spaces.
		var names = string.Join(" ", _featureNames.Take(FeatureFunctions.Count));

		var newExtractor = new MultiFeatureExtractor2(new MultiFeatureOptions
		{
			SamplingRate = SamplingRate,
			FeatureList = names,
			FrameDuration = FrameDuration,
			HopDuration = HopDuration,
			FftSize = FftSize,
			Frequencies = Frequencies,
			PreEmphasis = PreEmphasis,
			Window = Window,
			Parameters = Parameters
		})
		{
			// The new extractor gets this same list object, so functions added later through
			// either extractor show up in both.
			FeatureFunctions = FeatureFunctions
		};

		return newExtractor;
	}

	private Func<float[], float[], float> StringToFunc(string featureName)
	{
		switch (featureName)
		{
			case Defaults.Avg:
			case Defaults.Mean:
				return SignalStatistics.WeightedMean;

			case Defaults.Var:
			case Defaults.SqrtEnergy:
				return SignalStatistics.WeightedStandardDeviation;

			case Defaults.Flatness:
			case Defaults.Median:
				// A null Parameters counts as a missing key; the unboxing cast throws
				// InvalidCastException unless the stored value is a boxed float.
				if (Parameters?.ContainsKey(Defaults.Threshold) ?? false)
				{
					var threshold = (float)Parameters[Defaults.Threshold];
					return (f, _) => SignalStatistics.GeometricMean(f, threshold);
				}
				return (f, _) => SignalStatistics.GeometricMean(f, 1e-10f);

			case Defaults.Zeros:
			case Defaults.Range:
				if (Parameters?.ContainsKey(Defaults.Frequency) ?? false)
				{
					var freq = (float)Parameters[Defaults.Frequency];
					return (f, fs) => SignalStatistics.MeanBelowThreshold(f, fs, freq);
				}
				return (f, fs) => SignalStatistics.MeanBelowThreshold(f, fs, 3000f);

			case Defaults.Energy:
				if (Parameters?.ContainsKey(Defaults.Amplitude) ?? false)
				{
					var amp = (float)Parameters[Defaults.Amplitude];
					return (f, fs) => SignalStatistics.ValueAtCumulativeFraction(f, fs, amp);
				}
				return (f, fs) => SignalStatistics.ValueAtCumulativeFraction(f, fs, 0.85f);

			case Defaults.Crest:
				return (f, _) => SignalStatistics.PeakToAveragePowerRatio(f);

			case Defaults.Entropy:
			case Defaults.Mode:
				return (f, _) => SignalStatistics.ComputeSpectralEntropy(f);

			case Defaults.Skw:
			case Defaults.Kurt:
				return (f, _) => SignalStatistics.ComputeSlope(f);

			case Defaults.Min:
			case Defaults.Max:
			case Defaults.L0:
			case Defaults.L1:
			case Defaults.L2:
			case Defaults.Linf:
				// Everything after the name's first character is parsed as the integer argument;
				// int.Parse throws FormatException if that remainder is not an integer.
				return (f, fs) => SignalStatistics.ComputeDecayRate(f, fs, int.Parse(featureName.Substring(1)), 200f);
		}

		// Unrecognised names still get a function, one that always returns 0.
		return (f, fs) => 0f;
	}
}
