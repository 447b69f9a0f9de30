/*
 * Builds a waveform as a buffer of 16-bit sample levels plus a list of Packet records that say how
 * each run of samples is played and repeated. Each public Add method opens a Packet at the current
 * sample index and appends PairWriter segments. Ramp steps also write explicit samples. The method
 * then records the end index and appends the packet to frames. Ramps start from the sample just
 * before the current index, so each step continues from the previous level; slot 0 holds the
 * starting level and index 1 is the first write position. Reset restores that state, and
 * ClampSamples limits every sample to -2048..2047 once writing is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibSlammer.Data.Settings;
using UnitsNet;
using UnitsNet.Units;

public sealed class StepSequenceBuilder
{
  /// <summary>
  /// The constructor overwrites this value; together with the range argument it scales amperes to
  /// sample levels.
  /// </summary>
  private float gain = 2f;
  private readonly Frequency sampleRate = SlammerDevice2.ScaledFrequency;
  /// <summary>
  /// Next sample slot to write. It starts at 1 because ramps read the slot before it as their start
  /// level.
  /// </summary>
  private ushort currentIndex = 1;
  /// <summary>
  /// One fixed-size buffer is shared by all packets; ramp writes advance through it and never wrap.
  /// </summary>
  public short[] samples = new short[4096];
  public List<Packet> frames = new List<Packet>(16);

  public StepSequenceBuilder(float gain) => this.SetGain(gain);

  private float GetGain() => this.gain;

  private void SetGain(float value) => this.gain = value;

  public void UpdateGain(float value) => this.SetGain(value);

  /// <summary>
  /// Zeroing the whole buffer means the first ramp after a reset starts from level 0 in slot 0.
  /// </summary>
  public void Reset()
  {
    this.currentIndex = (ushort) 1;
    for (int i = 0; i < this.samples.Length; ++i)
      this.samples[i] = (short) 0;
    this.frames.Clear();
  }

  /// <summary>
  /// Builds one period of a pulsed load as two or three steps whose durations sum to the period,
  /// turns them into ramps, and records one packet that repeats that period.
  /// </summary>
  public void AddDynamicStep(
    float range,
    DynamicStepType stepType,
    Duration duration,
    ElectricCurrent highCurrent,
    ElectricCurrent lowCurrent,
    ElectricCurrent endCurrent,
    Ratio dutyCycle,
    Frequency frequency,
    Duration slewTime)
  {
    if ((double) range <= 0.0)
      throw new ArgumentException(string.Format(StringResolver.GetString(-1079739219), (object) StringResolver.GetString(-1079739318), (object) 0), StringResolver.GetString(-1079739328));
    if ((lowCurrent).CompareTo(highCurrent) > 0)
      throw new ArgumentException(StringResolver.GetString(-1079739307), StringResolver.GetString(-1079739380));
    if ((endCurrent).CompareTo(highCurrent) > 0)
      throw new ArgumentException(StringResolver.GetString(-1079739391), StringResolver.GetString(-1079739339));
    int segmentCount = 2;
    ElectricCurrent offset = ElectricCurrent.Zero;
    ElectricCurrent firstLevel = ElectricCurrent.Zero;
    ElectricCurrent secondLevel = ElectricCurrent.Zero;
    // In every case the first level equals lowCurrent. The second step's current is secondLevel
    // minus offset, which is zero for Low and Middle and lowCurrent minus endCurrent for High.
    // Example for High: 30 A high, 10 A low and 5 A end give an offset of 20 A, a secondLevel of
    // 25 A and a second step of 5 A. Because low differs from end, a third step at zero is added.
    switch (stepType)
    {
      case DynamicStepType.Low:
        offset = ElectricCurrent.FromAmperes(10);
        firstLevel = lowCurrent;
        secondLevel = ElectricCurrent.FromAmperes(10);
        break;
      case DynamicStepType.Middle:
        offset = (ElectricCurrent.FromAmperes(10) + highCurrent - lowCurrent) / 2.0;
        firstLevel = lowCurrent;
        secondLevel = (ElectricCurrent.FromAmperes(10) + highCurrent - lowCurrent) / 2.0;
        break;
      case DynamicStepType.High:
        offset = highCurrent - lowCurrent;
        firstLevel = highCurrent - offset;
        secondLevel = highCurrent - endCurrent;
        if ((lowCurrent).CompareTo(endCurrent) != 0)
        {
          segmentCount = 3;
          break;
        }
        break;
    }
    // A 10 kHz frequency gives a 100 µs period; both edges need a full slew, so twice the slew
    // time must fit in one period.
    Duration period = Duration.FromSeconds(1.0 / frequency.Hertz);
    if (2.0 * slewTime > period)
      throw new ArgumentException(StringResolver.GetString(-1079745590) + UnitHelpers.FormatQuantity(DurationUnit.Microsecond, period.Microseconds, 2));
    List<(ElectricCurrent, Duration)> steps = new List<(ElectricCurrent, Duration)>();
    double durationSeconds = duration.Seconds;
    Frequency rate = this.sampleRate;
    int totalSamples = (int) (durationSeconds * rate.Hertz);
    int repeatCount = 0;
    // The repeat count is computed only for durations up to 655 ms and otherwise stays 0; for
    // example, 5000 total samples at 100 samples per period give 50 repeats.
    if (duration <= Duration.FromMilliseconds(655))
    {
      int periodSamples = (int) (period.Seconds * this.sampleRate.Hertz);
      repeatCount = totalSamples / periodSamples;
    }
    if (segmentCount == 2)
    {
      // When the off time is shorter than the slew, the second step is stretched to the slew and
      // the first is shortened by the same amount, so the pair still spans one period. For
      // example, a 100 µs period, 0.9 duty and 20 µs slew give 80 µs and 20 µs. The next branch
      // mirrors this for a short on time.
      if ((period * (1.0 - dutyCycle.DecimalFractions)).CompareTo(slewTime) < 0)
      {
        Duration shortfall = slewTime - period * (1.0 - dutyCycle.DecimalFractions);
        steps.Add((firstLevel, period * dutyCycle.DecimalFractions - shortfall));
        steps.Add((secondLevel - offset, slewTime));
      }
      else if ((period * dutyCycle.DecimalFractions).CompareTo(slewTime) < 0)
      {
        Duration shortfall = slewTime - period * dutyCycle.DecimalFractions;
        steps.Add((firstLevel, slewTime));
        steps.Add((secondLevel - offset, period * (1.0 - dutyCycle.DecimalFractions) - shortfall));
      }
      else
      {
        steps.Add((firstLevel, period * dutyCycle.DecimalFractions));
        steps.Add((secondLevel - offset, period * (1.0 - dutyCycle.DecimalFractions)));
      }
    }
    else
    {
      // The third step returns to zero for 10% of the period. If that tail is shorter than the
      // slew, it is lengthened to the slew and the middle step gives up the difference
      // (tailShortfall), so the three steps still sum to one period.
      Duration tail = period * Ratio.FromPercent(10).DecimalFractions;
      if ((tail).CompareTo(slewTime) < 0)
      {
        Duration tailShortfall = slewTime - tail;
        if ((period * (1.0 - dutyCycle.DecimalFractions) - tail - tailShortfall).CompareTo(slewTime) < 0)
        {
          Duration shortfall = slewTime - (period * (1.0 - dutyCycle.DecimalFractions) - tail - tailShortfall);
          // A throw here means the on step, after absorbing the off step's shortfall, can no
          // longer hold a full slew.
          if ((period * dutyCycle.DecimalFractions - shortfall).CompareTo(slewTime) < 0)
            throw new ArgumentException(StringResolver.GetString(-1079745546));
          steps.Add((firstLevel, period * dutyCycle.DecimalFractions - shortfall));
          steps.Add((secondLevel - offset, slewTime));
          steps.Add((ElectricCurrent.Zero, slewTime));
        }
        else if ((period * dutyCycle.DecimalFractions).CompareTo(slewTime) < 0)
        {
          Duration shortfall = slewTime - period * dutyCycle.DecimalFractions;
          if ((period * (1.0 - dutyCycle.DecimalFractions) - tail - tailShortfall - shortfall).CompareTo(slewTime) < 0)
            throw new ArgumentException(StringResolver.GetString(-1079745546));
          steps.Add((firstLevel, slewTime));
          steps.Add((secondLevel - offset, period * (1.0 - dutyCycle.DecimalFractions) - tail - tailShortfall - shortfall));
          steps.Add((ElectricCurrent.Zero, slewTime));
        }
        else
        {
          steps.Add((firstLevel, period * dutyCycle.DecimalFractions));
          steps.Add((secondLevel - offset, period * (1.0 - dutyCycle.DecimalFractions) - tail - tailShortfall));
          steps.Add((ElectricCurrent.Zero, slewTime));
        }
      }
      else
      {
        steps.Add((firstLevel, period * dutyCycle.DecimalFractions));
        steps.Add((secondLevel - offset, period * (1.0 - dutyCycle.DecimalFractions) - tail));
        steps.Add((ElectricCurrent.Zero, tail));
      }
    }
    Packet packet = new Packet();
    packet.StartIndex = this.currentIndex;
    // The packet repeat count is 16-bit, so larger counts saturate at 65535.
    packet.RepeatCount = (ushort) Math.Min(repeatCount, 65535);
    // Steps over 15 µs become ramp-plus-hold segments. Shorter ones are written out as explicit
    // samples, because AddRamp rejects lengths under 15 µs.
    if (Enumerable.Min(steps, step => step.Item2) > Duration.FromMicroseconds(15))
    {
      foreach ((ElectricCurrent, Duration) step in steps)
      {
        ElectricCurrent current = step.Item1;
        Duration length = step.Item2;
        this.AddRamp(packet, slewTime, length, current, range, ref this.currentIndex);
      }
    }
    else
    {
      if ((period).CompareTo(Duration.FromMicroseconds(270)) > 0)
        throw new NotSupportedException();
      // Enough whole periods are written to cover at least 10 µs. One hold segment then spans
      // them, and the repeat count is divided by that number, rounding up. For example, a 4 µs
      // period gives 3 repetitions and a 12 µs hold, and 50 repeats become 17.
      double repetitions = Math.Ceiling(Duration.FromMicroseconds(10) / period);
      for (int repetition = 0; repetition < repetitions; ++repetition)
      {
        foreach ((ElectricCurrent, Duration) step in steps)
        {
          ElectricCurrent current = step.Item1;
          Duration length = step.Item2;
          this.AddRampWithHold(packet, slewTime, length, current, range, ref this.currentIndex);
        }
      }
      this.AddHold(packet, slewTime, period * repetitions);
      packet.RepeatCount = (ushort) Math.Ceiling(packet.RepeatCount / repetitions);
    }
    packet.EndIndex = this.currentIndex;
    this.frames.Add(packet);
  }

  /// <summary>
  /// Records arbitrary (current, duration) steps as one packet with the given repeat count.
  /// Sequences totalling 100 µs or less are written as explicit samples, each preceded by a hold
  /// segment of the step's length. An empty array sums to zero and yields a packet with no
  /// segments.
  /// </summary>
  public void AddSteps(float range, Duration slewTime, ushort repeatCount, (ElectricCurrent, Duration)[] steps)
  {
    Duration totalDuration = Duration.FromSeconds(Enumerable.Sum(steps, step => step.Item2.Seconds));
    Packet packet = new Packet();
    packet.StartIndex = this.currentIndex;
    packet.RepeatCount = repeatCount;
    if ((totalDuration).CompareTo(Duration.FromMicroseconds(100)) > 0)
    {
      foreach ((ElectricCurrent, Duration) step in steps)
      {
        ElectricCurrent current = step.Item1;
        Duration length = step.Item2;
        this.AddRamp(packet, slewTime, length, current, range, ref this.currentIndex);
      }
    }
    else
    {
      foreach ((ElectricCurrent, Duration) step in steps)
      {
        ElectricCurrent current = step.Item1;
        Duration length = step.Item2;
        this.AddHold(packet, slewTime, length);
        this.AddRampWithHold(packet, slewTime, length, current, range, ref this.currentIndex);
      }
    }
    packet.EndIndex = this.currentIndex;
    this.frames.Add(packet);
  }

  /// <summary>
  /// Writes no samples, so the start and end index are equal. Whole blocks of 32758 samples go into
  /// the repeat count and the remainder into one segment. For example, 100000 samples give
  /// RepeatCount 3 and a segment (0, 1726). The do-while adds that segment even when the remainder
  /// is 0.
  /// </summary>
  public void AddDelay(Duration delay)
  {
    int totalSamples = (int) (delay.Seconds * this.sampleRate.Hertz);
    int repeat = totalSamples / 32758;
    totalSamples -= 32758 * repeat;
    Packet packet = new Packet();
    packet.StartIndex = this.currentIndex;
    packet.RepeatCount = (ushort) repeat;
    int remaining;
    do
    {
      List<PairWriter> segments = packet.Segments;
      PairWriter entry = new PairWriter();
      entry.firstValue = (ushort) 0;
      entry.secondValue = (ushort) (totalSamples > 32758 ? 32758 : totalSamples);
      segments.Add(entry);
      remaining = totalSamples - 32758;
      totalSamples = remaining;
    }
    while (remaining > 0);
    packet.EndIndex = this.currentIndex;
    this.frames.Add(packet);
  }

  /// <summary>
  /// Writes a linear ramp of slew-time samples from the previous sample to the target level. It
  /// then adds segments whose first value is the ramp sample count and whose second value is the
  /// step length in samples, split into chunks of at most 32758.
  /// </summary>
  private void AddRamp(
    Packet packet,
    Duration slewTime,
    Duration length,
    ElectricCurrent current,
    float range,
    ref ushort index)
  {
    if (length < Duration.FromMicroseconds(15))
      throw new ArgumentException(string.Empty, StringResolver.GetString(-1079745630));
    if ((slewTime).CompareTo(length) > 0)
      throw new ArgumentException(StringResolver.GetString(-1079745609), StringResolver.GetString(-1079745712));
    if (packet.Segments.Count == 64)
      throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079745691), string.Format(StringResolver.GetString(-1079745674), (object) 64));
    if (range <= 0.0f)
      throw new ArgumentException(StringResolver.GetString(-1079745757), StringResolver.GetString(-1079745854));
    short startLevel = this.samples[index - 1];
    // Current is mapped against range times gain onto ±2047. For example, 10 A with range 20 and
    // gain 2 gives 2047*10/40, truncated to 511; larger values are left for ClampSamples.
    int targetLevel = (int) (2047.0 * current.Amperes / (range * this.GetGain()));
    int delta = targetLevel - startLevel;
    // Ramp sample count is truncated; a count of 1 writes the target level directly.
    ushort rampSamples = (ushort) (slewTime.Seconds * this.sampleRate.Hertz);
    int holdSamples = (int) (length.Seconds * this.sampleRate.Hertz);
    // Both formulas go from startLevel at i = 0 to targetLevel at i = rampSamples-1 using integer
    // division; for example, 0 to 100 over 5 samples writes 0, 25, 50, 75, 100. The falling branch
    // counts up from the target so the numerator stays non-negative.
    if (delta > 0)
    {
      for (int i = 0; i < rampSamples; ++i)
        this.samples[index++] = (short) (rampSamples == 1 ? targetLevel : i * delta / (rampSamples - 1) + startLevel);
    }
    else
    {
      for (int i = 0; i < rampSamples; ++i)
        this.samples[index++] = (short) (rampSamples == 1 ? targetLevel : (rampSamples - i - 1) * Math.Abs(delta) / (rampSamples - 1) + targetLevel);
    }
    bool first = true;
    int remaining;
    do
    {
      List<PairWriter> segments = packet.Segments;
      PairWriter entry = new PairWriter();
      // Only the first chunk carries the ramp count; for example, a length of 70000 samples gives
      // (ramp, 32758), (0, 32758) and (0, 4484).
      entry.firstValue = (ushort) (first ? rampSamples : 0);
      entry.secondValue = (ushort) (holdSamples > 32758 ? 32758 : holdSamples);
      segments.Add(entry);
      first = false;
      remaining = holdSamples - 32758;
      holdSamples = remaining;
    }
    while (remaining > 0);
  }

  /// <summary>
  /// Adds one segment with both values set to the length in samples; it writes no samples and
  /// leaves the index unchanged.
  /// </summary>
  private void AddHold(Packet packet, Duration slewTime, Duration length)
  {
    if ((slewTime).CompareTo(length) > 0)
      throw new ArgumentException(StringResolver.GetString(-1079745609), StringResolver.GetString(-1079745833));
    if (packet.Segments.Count == 64)
      throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079745691), string.Format(StringResolver.GetString(-1079745812), (object) 64));
    ushort holdSamples = (ushort) (length.Seconds * this.sampleRate.Hertz);
    PairWriter entry = new PairWriter();
    entry.firstValue = holdSamples;
    entry.secondValue = holdSamples;
    packet.Segments.Add(entry);
  }

  /// <summary>
  /// Writes the ramp and then pads the buffer until the step's full length in samples is covered,
  /// so the whole step lives in the buffer. Unlike AddRamp, it adds no segment.
  /// </summary>
  private void AddRampWithHold(
    Packet packet,
    Duration slewTime,
    Duration length,
    ElectricCurrent current,
    float range,
    ref ushort index)
  {
    if (slewTime > length)
      throw new ArgumentException(StringResolver.GetString(-1079745609), StringResolver.GetString(-1079745894));
    if (packet.Segments.Count == 64)
      throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079745691), string.Format(StringResolver.GetString(-1079745812), (object) 64));
    if (range <= 0.0f)
      throw new ArgumentException(StringResolver.GetString(-1079745757), StringResolver.GetString(-1079745873));
    short startLevel = this.samples[index - 1];
    int targetLevel = (int) (2047.0 * current.Amperes / (range * this.GetGain()));
    int delta = targetLevel - startLevel;
    ushort rampSamples = (ushort) (slewTime.Seconds * this.sampleRate.Hertz);
    ushort totalSamples = (ushort) (length.Seconds * this.sampleRate.Hertz);
    if (delta > 0)
    {
      for (int i = 0; i < rampSamples; ++i)
        this.samples[index++] = (short) (i * delta / (rampSamples - 1) + startLevel);
    }
    else
    {
      for (int i = 0; i < rampSamples; ++i)
        this.samples[index++] = (short) ((rampSamples - i - 1) * Math.Abs(delta) / (rampSamples - 1) + targetLevel);
    }
    // Each copy reads the slot just written, so the level the ramp reached is held flat to the end
    // of the step.
    for (int i = 0; i < totalSamples - rampSamples; ++i)
    {
      this.samples[index] = this.samples[index - 1];
      ++index;
    }
  }

  /// <summary>
  /// The limits match the 2047 scale used for target levels. Currents above range times gain would
  /// otherwise produce samples outside the signed 12-bit range.
  /// </summary>
  public void ClampSamples()
  {
    for (int i = 0; i < this.samples.Length; ++i)
      this.samples[i] = (short) Math.Max(-2048, Math.Min((int) this.samples[i], 2047));
  }
}
