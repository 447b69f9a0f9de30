/// <summary>
/// Passes each input value through a BiquadFilter and mixes the filtered and raw value using Wet
/// and Dry. After every sample, the filter is retuned from the source model's next sample divided
/// by fftsPerTick, together with the overlap. Scale, cutoff and max frequency are kept locally and
/// also pushed to the source as named parameters. Reset clears the filter state and the source
/// phase together.
/// </summary>
internal sealed class StreamingFilter : ScalarTransform
{
	private float _overlap;
	private float _scale;
	private float _cutoff;
	private float _maxFrequency;
	private IModel _source;
	private readonly int _fftsPerTick;
	private readonly BiquadFilter _filter;

	public StreamingFilter(int fftsPerTick, float scale = 1f, float cutoff = 300f, float maxFrequency = 3000f, float overlap = 0.5f)
	{
		this._fftsPerTick = fftsPerTick;
		// The source is set first because SetScale, SetCutoff and SetMaxFrequency each write to
		// it.
		SetSource(new TriangleOscillator().SetPosition(fftsPerTick));
		SetScale(scale);
		SetCutoff(cutoff);
		SetMaxFrequency(maxFrequency);
		SetOverlap(overlap);
		_filter = new BiquadFilter(Source().NextSample() / this._fftsPerTick, Overlap());
	}

	public StreamingFilter(int fftsPerTick, IModel source, float overlap = 0.5f)
	{
		this._fftsPerTick = fftsPerTick;
		// This constructor leaves scale, cutoff and max frequency at 0 and pushes none of them to
		// the source.
		SetOverlap(overlap);
		SetSource(source);
		_filter = new BiquadFilter(Source().NextSample() / this._fftsPerTick, Overlap());
	}

	public float Overlap()
	{
		return _overlap;
	}

	public void SetOverlap(float value)
	{
		_overlap = value;
	}

	public float Scale()
	{
		return _scale;
	}

	public void SetScale(float value)
	{
		_scale = value;
		Source().SetParameter("Scale", value);
	}

	public float Cutoff()
	{
		return _cutoff;
	}

	public void SetCutoff(float value)
	{
		_cutoff = value;
		Source().SetParameter("Cutoff", value);
	}

	public float MaxFrequency()
	{
		return _maxFrequency;
	}

	public void SetMaxFrequency(float value)
	{
		_maxFrequency = value;
		Source().SetParameter("MaxFrequency", value);
	}

	public IModel Source()
	{
		return _source;
	}

	public void SetSource(IModel source)
	{
		_source = source;
	}

	public override float Scale(float current)
	{
		var filtered = _filter.Scale(current);
		// Retuning happens after filtering, so the new setting takes effect from the next sample.
		_filter.Configure(Source().NextSample() / _fftsPerTick, Overlap());
		return filtered * Wet + current * Dry;
	}

	public override void Reset()
	{
		_filter.Reset();
		Source().ResetPhase();
	}
}
