using System;
using System.Collections.Generic;
using NWaves.FeatureExtractors.Options;

/// <summary>
/// Generic multi-feature extractor
/// </summary>
internal sealed partial class MultiFeatureExtractor : FeatureExtractorBase
{
	private readonly List<string> features;
	protected List<Func<DataSeries, int, int, float>> featureFunctions;
	protected readonly Dictionary<string, object> parameters;

	public override List<string> GetFeatureNames() => features;

	public void AddFeature(string name, Func<DataSeries, int, int, float> feature)
	{
		int num = featureCount;
		SetFeatureCount(num + 1);
		GetFeatureNames().Add(name);
		this.featureFunctions.Add(feature);
	}

	//
	// Parameters:
	//   data:
	//     Data samples
	//   start:
	//     Start index in the "data"
	//   end:
	//     End index in the "data"
	//   features:
	//     Feature list, where each row is a feature vector
	// Returns:
	//     Returns number of computed frames.
	//
	// Remarks:
	//     IMPORTANT: feature list should be properly created beforehand.
	public override int ExtractFeatures(float[] data, int start, int end, IList<float[]> features)
	{
		// Frames start every hopSize samples; a frame is computed only while it ends strictly
		// before end.
		int num;
		int fftEnd;
		float[] array2;
		DataSeries context = new DataSeries(samplingRate, data, false);
		num = 0;
		fftEnd = start;
		while (fftEnd + frameSize < end)
		{
			array2 = features[num];
			for (int i = 0; i < array2.Length; ++i)
			{
				// Feature i of each row comes from the i-th function, so row length must not
				// exceed the function count.
				array2[i] = featureFunctions[i](context, fftEnd, fftEnd + frameSize);
			}
			fftEnd += hopSize;
			num++;
		}
		return num;
	}

	public override void Process(float[] data, float[] feature)
	{
		throw new NotSupportedException();
	}

	public override bool SupportsWholeComputation()
	{
		return true;
	}

	public override FeatureExtractorBase Clone()
	{
		MultiFeatureExtractor obj = new MultiFeatureExtractor(new MultiFeatureOptions
		{
			SamplingRate = samplingRate,
			FrameDuration = frameDuration,
			HopDuration = hopDuration,
			FeatureList = string.Join(",", GetFeatureNames()),
			Parameters = parameters
		});
		// The clone shares the same function list with the original, so features added to either
		// one change both.
		List<Func<DataSeries, int, int, float>> obj2 = featureFunctions;
		obj.featureFunctions = obj2;
		return obj;
	}
}
