/*
 * Groups independent helpers: a name-normalizing string filter, a looping four-stage envelope
 * generator, a text-to-key type converter, an error handler that registers a description index, a
 * WSOLA time stretcher for sample series, and a JSON converter between Unix seconds and DateTime
 * or DateTimeOffset. The envelope advances one sample per NextSample call through attack, decay,
 * sustain and release ranges, recomputing one-pole coefficients whenever its stage or a timing
 * parameter changes. The stretcher cuts overlapping Hann-windowed frames from the input, shifts
 * each by the offset that best correlates with the expected continuation, and overlap-adds them at
 * a different hop.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed class TextNormalizer : StringFilterBase
{
	public TextNormalizer(System.Boolean firstOption, System.Boolean secondOption)
	{
		SetFirstOption(firstOption);
		SetSecondOption(secondOption);
	}

	public TextNormalizer(System.Boolean firstOption, System.Boolean secondOption, System.Boolean thirdOption)
	:this(firstOption, secondOption)
	{
		SetThirdOption(thirdOption);
	}

	/// <summary>
	/// Each input string is mapped through MessageBuilder.ToNormalizedName; the option flags from
	/// the constructors only go to the base class setters.
	/// </summary>
	protected override System.String Transform(System.String text)
	{
		return MessageBuilder.ToNormalizedName(text);
	}
}
internal sealed partial class EnvelopeFollower
{
	private EnvelopeStage stage;

	public EnvelopeStage GetStage()
	{
		return stage;
	}

	/// <summary>
	/// Every stage change recomputes feedback and gain, because each stage uses its own length and
	/// time constant.
	/// </summary>
	private void SetStage(EnvelopeStage newStage)
	{
		stage = newStage;
		UpdateCoefficients();
	}
}
partial class EnvelopeFollower : IModel
{
	public EnvelopeFollower(System.Int32 attackLength, System.Int32 decayLength, System.Int32 sustainLength, System.Int32 releaseLength)
	{
		// Parameter setters are registered by name; the sustain entry is an inline lambda that
		// sets sustainTime and refreshes the coefficients. The lengths are cumulative: lengths
		// 100, 50, 200, 100 give stage ends 100, 150, 350 and 450.
		AddActions(new System.Collections.Generic.Dictionary<System.String, System.Action<System.Double>>
		{
			{ StringResolver.GetString(-1079719125), SetAttackTime },
			{ StringResolver.GetString(-1079719109), SetDecayTime },
			{ StringResolver.GetString(-1079719220), value => { sustainTime = value; UpdateCoefficients(); } },
			{ StringResolver.GetString(-1079719205), SetReleaseTime },
			{ StringResolver.GetString(-1079719190), SetAttackLevel },
		});
		attackEnd = attackLength;
		decayEnd = attackEnd + decayLength;
		sustainEnd = decayEnd + sustainLength;
		releaseEnd = sustainEnd + releaseLength;
		Reset();
	}

	public EnvelopeFollower(System.Double attackLength, System.Double decayLength, System.Double sustainLength, System.Double releaseLength)
	{
		attackEnd = attackLength;
		decayEnd = attackEnd + decayLength;
		sustainEnd = decayEnd + sustainLength;
		releaseEnd = sustainEnd + releaseLength;
		AddActions(new System.Collections.Generic.Dictionary<System.String, System.Action<System.Double>>
		{
			{ StringResolver.GetString(-1079719125), ApplyAttackTime },
			{ StringResolver.GetString(-1079719109), ApplyDecayTime },
			{ StringResolver.GetString(-1079719220), ApplySustainTime },
			{ StringResolver.GetString(-1079719205), ApplyReleaseTime },
			{ StringResolver.GetString(-1079719190), ApplyAttackLevel },
		});
		Reset();
	}

	private System.Double attackEnd;
	private System.Double decayEnd;
	private System.Double sustainEnd;
	private System.Double releaseEnd;
	private System.Single feedback;
	private System.Single gain;
	/// <summary>
	/// Sample counter compared against the cumulative stage ends; set back to 0 by Reset and when a
	/// cycle completes.
	/// </summary>
	private System.Int32 sampleIndex;
	private System.Single output;
	/// <summary>
	/// By default attack aims at 1.5, above the target of 1 used in decay and sustain, so the decay
	/// stage pulls the level back down.
	/// </summary>
	private System.Single attackLevel = 1.5f;
	private System.Double attackTime = 0.2;
	private System.Double decayTime = 0.2;
	private System.Double sustainTime = 0.2;
	private System.Double releaseTime = 0.2;
	public override System.Single NextSample()
	{
		System.Single target;
		// Stages are tested from the last end backwards, so a sample belongs to the first stage
		// whose end it has not passed: with ends 100, 150, 350, 450, sample 120 is Decay and 400
		// is Release. SetStage runs only on a change, so coefficients are not recomputed every
		// sample.
		if (sampleIndex > sustainEnd)
		{
			if (stage != EnvelopeStage.Release)
			{
				SetStage(EnvelopeStage.Release);
			}

			target = 0F;
		}
		else if (sampleIndex > decayEnd)
		{
			if (stage != EnvelopeStage.Sustain)
			{
				SetStage(EnvelopeStage.Sustain);
			}

			target = 1F;
		}
		else if (sampleIndex > attackEnd)
		{
			if (stage != EnvelopeStage.Decay)
			{
				SetStage(EnvelopeStage.Decay);
			}

			target = 1F;
		}
		else
		{
			if (stage != EnvelopeStage.Attack)
			{
				SetStage(EnvelopeStage.Attack);
			}

			target = attackLevel;
		}

		// One-pole lowpass step: since gain is 1 + feedback, output moves from its previous value
		// toward target by the fraction gain each sample.
		output = gain * target - feedback * output;
		System.Int32 next = ++sampleIndex;
		// The index wraps to 0 once it reaches the release end, so the envelope loops without
		// clearing output. The next cycle starts from the current level.
		if (next >= releaseEnd)
		{
			sampleIndex = 0;
		}

		return output;
	}

	public override void Reset()
	{
		sampleIndex = 0;
		output = 0f;
		SetStage(EnvelopeStage.Attack);
	}

	public override IModel Scale(System.Int32 factor)
	{
		// Stage ends are multiplied in place, so scaling by 2 twice multiplies them by 4;
		// coefficients are refreshed because they depend on stage lengths.
		attackEnd *= factor;
		decayEnd *= factor;
		sustainEnd *= factor;
		releaseEnd *= factor;
		UpdateCoefficients();
		return base.Scale(factor);
	}

	private void UpdateCoefficients()
	{
		// The pole is exp(-1 / (stage length * time)); for an attack length of 100 samples and
		// attackTime 0.2 that is exp(-0.05), about 0.951, giving feedback -0.951 and gain 0.049,
		// so about 4.9 percent of the remaining gap is closed per sample.
		switch (stage)
		{
		case EnvelopeStage.Release:
			feedback = (System.Single)(-Math.Exp(-1.0 / ((releaseEnd - sustainEnd) * releaseTime)));
			break;
		case EnvelopeStage.Sustain:
			feedback = (System.Single)(-Math.Exp(-1.0 / ((sustainEnd - decayEnd) * sustainTime)));
			break;
		case EnvelopeStage.Decay:
			feedback = (System.Single)(-Math.Exp(-1.0 / ((decayEnd - attackEnd) * decayTime)));
			break;
		default:
			feedback = (System.Single)(-Math.Exp(-1.0 / (attackEnd * attackTime)));
			break;
		}

		gain = 1f + feedback;
	}

	private void SetAttackTime(System.Double value)
	{
		attackTime = value;
		UpdateCoefficients();
	}

	private void SetDecayTime(System.Double value)
	{
		decayTime = value;
		UpdateCoefficients();
	}

	private void SetReleaseTime(System.Double value)
	{
		releaseTime = value;
		UpdateCoefficients();
	}

	/// <summary>
	/// Attack level only sets the target, so it needs no coefficient update and takes effect on the
	/// next Attack-stage sample.
	/// </summary>
	private void SetAttackLevel(System.Double value)
	{
		attackLevel = (System.Single)value;
	}

	private void ApplyAttackTime(System.Double value)
	{
		attackTime = value;
		UpdateCoefficients();
	}

	private void ApplyDecayTime(System.Double value)
	{
		decayTime = value;
		UpdateCoefficients();
	}

	private void ApplySustainTime(System.Double value)
	{
		sustainTime = value;
		UpdateCoefficients();
	}

	private void ApplyReleaseTime(System.Double value)
	{
		releaseTime = value;
		UpdateCoefficients();
	}

	private void ApplyAttackLevel(System.Double value)
	{
		attackLevel = (System.Single)value;
	}
}
internal sealed class CaseInsensitiveTextConverter : System.ComponentModel.TypeConverter
{
	public override System.Boolean CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
	{
		return sourceType == typeof(System.String);
	}

	public override System.Object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value)
	{
		// CanConvertFrom accepts only strings; the value becomes a CaseInsensitiveKey compared
		// with OrdinalIgnoreCase.
		return new CaseInsensitiveKey((System.String)value, StringComparison.OrdinalIgnoreCase);
	}
}
internal sealed class ExceptionLoggingHandler : IErrorHandler2
{
	/// <summary>
	/// Registration is skipped when FeatureFlags.HasValuePrefix reports true for Features.Default.
	/// An exception from the check or the registration is logged against the context rather than
	/// rethrown.
	/// </summary>
	public void Handle(IWorkflowHost host, Context2 context)
	{
		try
		{
			if (!FeatureFlags.HasValuePrefix(Features.Default))
			{
				SequenceSource.Register(context, new DescriptionIndex(context));
			}
		}
		catch (Exception exception)
		{
			LoggerExtensions.WriteError(context, StringResolver.GetString(-1079660629), exception);
		}
	}
}
internal sealed class WsolaTimeStretcher : IChainTransformer
{
	protected readonly double ratio;
	private int windowSize;
	private int analysisHop;
	private int synthesisHop;
	private int searchRange;
	private readonly bool fixedSizes;
	private readonly int baseWindowSize;
	private readonly int baseAnalysisHop;
	private readonly int baseSearchRange;
	private int sizedRate = 22050;
	private FftConvolver convolver;
	private float[] correlation;
	/// <summary>
	/// Explicit sizes are clamped to at least 32 and 10 samples and marked fixed, so Execute does
	/// not rescale them; a search length of 2 or less falls back to the synthesis hop.
	/// </summary>
	public WsolaTimeStretcher(double stretch, int frameSize, int hopSize, int searchLength = 0)
	{
		ratio = stretch;
		windowSize = Math.Max(frameSize, 32);
		analysisHop = Math.Max(hopSize, 10);
		synthesisHop = (int)(analysisHop * stretch);
		searchRange = searchLength > 2 ? searchLength : synthesisHop;
		fixedSizes = true;
		AllocateBuffers();
	}

	/// <summary>
	/// Presets pick window and analysis hop from the stretch ratio; for ratio 1.0 the band above
	/// 0.6 gives a 1536-sample window and hop 690, so synthesis hop and search range are both 690.
	/// The base values are kept for rate rescaling in Execute.
	/// </summary>
	public WsolaTimeStretcher(double stretch)
	{
		ratio = stretch;
		if (ratio > 1.5)
		{
			windowSize = 1024;
			analysisHop = 128;
		}
		else if (ratio > 1.1)
		{
			windowSize = 1536;
			analysisHop = 256;
		}
		else if (ratio > 0.6)
		{
			windowSize = 1536;
			analysisHop = 690;
		}
		else
		{
			windowSize = 1024;
			analysisHop = 896;
		}

		synthesisHop = (int)(analysisHop * stretch);
		searchRange = synthesisHop;
		baseWindowSize = windowSize;
		baseAnalysisHop = analysisHop;
		baseSearchRange = searchRange;
		AllocateBuffers();
	}

	private void AllocateBuffers()
	{
		// Below a correlation length of 512 no convolver is created, leaving convolver null so
		// FindBestOffset uses the direct dot-product search.
		System.Int32 size = MathUtil.NextPowerOfTwo(windowSize + searchRange - 1);
		if (size >= 512)
		{
			convolver = new FftConvolver(size);
			correlation = new float[size];
		}
	}

	public DataSeries Execute(DataSeries series, ApplyMode mode = default)
	{
		System.Int32 position;
		System.Int32 index;
		System.Single[] input;
		System.Int32 outputPosition;
		float[] output, frame;
		System.Int32 hopIndex;
		System.Single rateFactor;
		// Preset sizes are rescaled by rate over 22050, so 44100 doubles them. A later call at
		// another rate scales from the preset values.
		if (series.GetDimension() != sizedRate && !fixedSizes)
		{
			sizedRate = series.GetDimension();
			rateFactor = series.GetDimension() / 22050f;
			windowSize = (int)(baseWindowSize * rateFactor);
			analysisHop = (int)(baseAnalysisHop * rateFactor);
			synthesisHop = (int)(analysisHop * ratio);
			searchRange = (int)(baseSearchRange * rateFactor);
			AllocateBuffers();
		}

		System.Int32 offset;
		System.Single[] window = WindowFactory.Create(WindowType.Hann, windowSize);
		System.Single scale = synthesisHop / window.Select(x => x * x).Sum() * 0.75f;
		input = series.GetValues();
		output = new float[(int)(ratio * (input.Length + windowSize))];
		frame = new float[windowSize + searchRange];
		float[] reference = new float[windowSize];
		outputPosition = 0;
		// Frames advance by analysisHop in the input while output advances by synthesisHop, which
		// stretches the signal by ratio.
		for (position = 0; position + windowSize + searchRange + synthesisHop < input.Length; position += analysisHop)
		{
			offset = 0;
			// Near the start there is no earlier reference to match, so the frame is taken at
			// position with offset 0; later frames start half a search range early and are shifted
			// by the best match.
			if (position > searchRange / 2)
			{
				ArrayCopier.Copy(input, frame, windowSize + searchRange, position - searchRange / 2, 0);
				offset = FindBestOffset(frame, reference, searchRange);
			}
			else
			{
				ArrayCopier.Copy(input, frame, windowSize + searchRange, position, 0);
			}

			{
				System.Int32 count = Math.Min(windowSize, output.Length - outputPosition);
				index = 0;
				for (; index < count; index++)
				{
					output[outputPosition + index] += frame[offset + index] * window[index];
				}
			}
			// Later frames are added starting synthesisHop further on, so these first synthesisHop
			// samples are complete and are scaled exactly once.
			for (hopIndex = 0; hopIndex < synthesisHop; hopIndex++)
			{
				output[outputPosition + hopIndex] *= scale;
			}

			// The next reference is the input that follows the chosen segment by synthesisHop, in
			// the same half-range-shifted coordinates as the next frame.
			ArrayCopier.Copy(input, reference, windowSize, position + offset - searchRange / 2 + synthesisHop, 0);
			outputPosition += synthesisHop;
		}

		return new DataSeries(series.GetDimension(), output, false);
	}

	/// <summary>
	/// Returns the shift from 0 to range-1 whose slice of frame has the largest dot product with
	/// reference; best starts at 0, so if no shift scores positive the result is 0. The FFT branch
	/// reads correlation from index reference.Length - 1 upward, counting that index as shift 0,
	/// and bounds the scan by searchRange rather than range.
	/// </summary>
	protected int FindBestOffset(float[] frame, float[] reference, int range)
	{
		System.Int32 shift, index, lag;
		System.Single best, sum;
		System.Int32 bestOffset = 0;
		best = 0f;
		if (convolver == null)
		{
			for (shift = 0; shift < range; shift++)
			{
				sum = 0f;
				for (index = 0; index < reference.Length; index++)
				{
					sum += frame[shift + index] * reference[index];
				}

				if (sum > best)
				{
					best = sum;
					bestOffset = shift;
				}
			}
		}
		else
		{
			convolver.Correlate(frame, reference, correlation);
			lag = reference.Length - 1;
			System.Int32 candidate = 0;
			while (lag < reference.Length + searchRange - 1)
			{
				if (correlation[lag] > best)
				{
					best = correlation[lag];
					bestOffset = candidate;
				}

				lag++;
				candidate++;
			}
		}

		return bestOffset;
	}
}
internal sealed class UnixTimeConverter : JsonConverterBase
{
	internal static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public UnixTimeConverter(System.Boolean allowPreEpoch)
	{
		SetAllowPreEpoch(allowPreEpoch);
	}

	public bool AllowsPreEpoch()
	{
		return allowPreEpoch;
	}

	public void SetAllowPreEpoch(System.Boolean value)
	{
		allowPreEpoch = value;
	}

	private System.Boolean allowPreEpoch;
	/// <summary>
	/// A DateTime is converted to UTC first, so local times are stored by their UTC instant, and
	/// the cast drops fractional seconds toward zero.
	/// </summary>
	public override void Write(JsonOutput writer, System.Object value, JsonSerializerContext context)
	{
		Int64 seconds;
		if (value is DateTime)
		{
			DateTime dateTime = (DateTime)value;
			seconds = (Int64)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
		}
		else if (value is DateTimeOffset)
		{
			DateTimeOffset dateTimeOffset = (DateTimeOffset)value;
			seconds = (Int64)(dateTimeOffset.ToUniversalTime() - UnixEpoch).TotalSeconds;
		}
		else
		{
			throw new LocatedException(StringResolver.GetString(-1079691243));
		}

		if (!AllowsPreEpoch() && seconds < 0)
		{
			throw new LocatedException(StringResolver.GetString(-1079689778));
		}

		writer.WriteValue(seconds);
	}

	/// <summary>
	/// A JSON null is accepted only for nullable target types. Integer tokens and strings holding
	/// an integer are read as seconds after UnixEpoch, so 86400 becomes one day after the epoch.
	/// </summary>
	public override System.Object Read(JsonInput reader, System.Type objectType, object existingValue, JsonSerializerContext context)
	{
		Boolean nullable = NullableTypes.IsNullable(objectType);
		if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
		{
			if (!nullable)
			{
				throw LocatedException.Create(reader,
					MessageBuilder.FormatWith(StringResolver.GetString(-1079691948), CultureInfo.InvariantCulture, objectType));
			}

			return null;
		}

		System.Int64 seconds;
		if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
		{
			seconds = (System.Int64)reader.Value;
		}
		else if (reader.TokenType == Newtonsoft.Json.JsonToken.String)
		{
			if (!System.Int64.TryParse((System.String)reader.Value, out seconds))
			{
				throw LocatedException.Create(reader,
					MessageBuilder.FormatWith(StringResolver.GetString(-1079689839), CultureInfo.InvariantCulture, objectType));
			}
		}
		else
		{
			throw LocatedException.Create(reader,
				MessageBuilder.FormatWith(StringResolver.GetString(-1079689914), CultureInfo.InvariantCulture, reader.TokenType));
		}

		if (!AllowsPreEpoch() && seconds < 0)
		{
			throw LocatedException.Create(reader,
				MessageBuilder.FormatWith(StringResolver.GetString(-1079689956), CultureInfo.InvariantCulture, objectType));
		}

		DateTime dateTime = UnixEpoch.AddSeconds(seconds);
		// Nullable targets are unwrapped first, so both DateTimeOffset and DateTimeOffset? get a
		// zero offset; any other target gets a UTC DateTime.
		if ((nullable ? (Type)Nullable.GetUnderlyingType(objectType) : objectType) == typeof(DateTimeOffset))
		{
			return new DateTimeOffset(dateTime, TimeSpan.Zero);
		}

		return dateTime;
	}
}
