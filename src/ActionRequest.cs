using System;
using System.IO;
using System.Linq;
using LibSlammer;

/// <summary>
/// One capture from the instrument. The device fills the frame settings, the raw samples and the
/// trigger details; the running mode adds the run id, the stamp (the settings of the step it was
/// taken at) and the result of its analysis.
/// Samples: Samples[0] the current channel, Samples[1] the voltage channel (the other way round in
/// an impedance capture, Tag OperationMode.SteadyState), each one ADC code per
/// sample from 0 to Settings.FullScale, mid-scale being zero (see DeviceCalibrator for the units).
/// Settings.SampleInterval is the time between samples in microseconds.
/// </summary>
public sealed class ActionRequest
{
	public FrameSettings Settings;
	public Coupling Coupling;
	public int Sequence;
	public int Tag;
	public float Scale = 1f;
	public Fractional.Fractional TimeScale;
	public ushort[][] Samples = new ushort[0][];
	public string RunId;
	public IDateStamped TestName;
	public object Result;
	public int PeriodCount;
	/// <summary>
	/// The device type the capture was calibrated for; a calibrator without a type of its own uses it.
	/// </summary>
	public LSDeviceType DeviceType = LSDeviceType.Invalid;
	private byte triggerChannel;
	private ushort triggerLevel;
	private DataSeries2[] series;

	public ActionRequest() : this(new FrameSettings())
	{
	}

	public ActionRequest(FrameSettings settings)
	{
		Settings = settings;
	}

	public string Key { get => RunId; set => RunId = value; }
	public string Name => RunId;
	public IDateStamped Stamp { get => TestName; set => TestName = value; }
	public IDateStamped Source => TestName;
	public ushort[][] SweepPoints => Samples;
	public object Restore_Metadata => Sequence;

	public void SetTriggerChannel(byte channel) => triggerChannel = channel;
	public void SetTriggerLevel(ushort level) => triggerLevel = level;
	public byte GetTriggerChannel() => triggerChannel;
	public ushort GetTriggerLevel() => triggerLevel;
	public object GetRestoreTimeDomain() => GetTriggerChannel();
	public object GetRestoreFrequencyDomain() => GetTriggerLevel();

	/// <summary>
	/// Samples per channel.
	/// </summary>
	public int GetLength() => Samples.Length > 0 ? Samples[0].Length : 0;

	/// <summary>
	/// Samples per second, from the sample interval in microseconds.
	/// </summary>
	public int SampleRate => (int)Math.Round(1e6 / Settings.SampleInterval);

	/// <summary>
	/// The series of the channels, built from the raw samples and passed through the processors in
	/// order. With no processors the capture's calibrated series are returned (calibrated once, for
	/// its device type), so views show volts and amperes.
	/// </summary>
	public DataSeries2[] GetSeries(IBulkProcessor[] processors)
	{
		if (processors.Length == 0)
			return series ??= GetSeries(new IBulkProcessor[] { new DeviceCalibrator() });
		var result = Samples.Select(channel => new DataSeries2(SampleRate, channel.Select(sample => (float)sample))).ToArray();
		foreach (var processor in processors)
			processor.Process(this, result);
		return result;
	}

	public DataSeries2[] SplitObjects(IBulkProcessor[] processors) => GetSeries(processors);

	/// <summary>
	/// Checks the capture for lost samples, taken as samples pinned at either end of the ADC range.
	/// The counts are per channel (in the order of Samples): the longest run of lost samples and the number
	/// of runs. A capture with a run longer than MaxLostRun is refused.
	/// </summary>
	public bool CheckLostSamples(out int consecutiveNeeded, out int nonConsecutiveNeeded, out int consecutiveWorst, out int nonConsecutiveWorst)
	{
		CountLost(0, out consecutiveNeeded, out nonConsecutiveNeeded);
		CountLost(1, out consecutiveWorst, out nonConsecutiveWorst);
		return consecutiveNeeded <= MaxLostRun && consecutiveWorst <= MaxLostRun;
	}

	private const int MaxLostRun = 10;

	private void CountLost(int channel, out int longest, out int runs)
	{
		longest = runs = 0;
		if (channel >= Samples.Length)
			return;
		int run = 0;
		foreach (var sample in Samples[channel])
		{
			if (sample == 0 || sample >= Settings.FullScale)
			{
				if (run++ == 0)
					runs++;
				longest = Math.Max(longest, run);
			}
			else
				run = 0;
		}
	}

	/// <summary>
	/// Reads what Write wrote. Results format 4 and lower carry no run id; the caller builds one.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		if (version >= 5)
			RunId = reader.ReadString();
		TestName = (IDateStamped)ReadRecord(reader, version);
		Coupling = (Coupling)reader.ReadInt32();
		Sequence = reader.ReadInt32();
		Tag = reader.ReadInt32();
		Scale = reader.ReadSingle();
		triggerChannel = reader.ReadByte();
		triggerLevel = reader.ReadUInt16();
		Settings.ChannelCount = reader.ReadInt32();
		Settings.SampleInterval = reader.ReadSingle();
		Settings.FullScale = reader.ReadSingle();
		DeviceType = (LSDeviceType)reader.ReadInt32();
		PeriodCount = reader.ReadInt32();
		Samples = new ushort[reader.ReadInt32()][];
		for (int channel = 0; channel < Samples.Length; channel++)
		{
			Samples[channel] = new ushort[reader.ReadInt32()];
			for (int i = 0; i < Samples[channel].Length; i++)
				Samples[channel][i] = reader.ReadUInt16();
		}
		Result = ReadRecord(reader, version);
		series = null;
	}

	/// <summary>
	/// Layout: run id, stamp, coupling, sequence, tag, scale, trigger channel and level, frame
	/// settings (channel count, sample interval, full scale), device type, period count, the
	/// channels (count, then per channel its length and samples), result. The stamp and the result
	/// are each written as their class name ("" for none) followed by their own record.
	/// </summary>
	public void Write(BinaryWriter writer)
	{
		writer.Write(RunId ?? string.Empty);
		WriteRecord(writer, TestName);
		writer.Write((int)Coupling);
		writer.Write(Sequence);
		writer.Write(Tag);
		writer.Write(Scale);
		writer.Write(triggerChannel);
		writer.Write(triggerLevel);
		writer.Write((int)Settings.ChannelCount);
		writer.Write((float)Settings.SampleInterval);
		writer.Write((float)Settings.FullScale);
		writer.Write((int)DeviceType);
		writer.Write(PeriodCount);
		writer.Write(Samples.Length);
		foreach (var channel in Samples)
		{
			writer.Write(channel.Length);
			foreach (var sample in channel)
				writer.Write(sample);
		}
		WriteRecord(writer, Result as ISerializableRecord);
	}

	private static void WriteRecord(BinaryWriter writer, ISerializableRecord record)
	{
		writer.Write(record?.GetType().Name ?? string.Empty);
		record?.Write(writer);
	}

	private static ISerializableRecord ReadRecord(BinaryReader reader, int version)
	{
		ISerializableRecord record;
		switch (reader.ReadString())
		{
			case nameof(SignalReading): record = new SignalReading(); break;
			case nameof(BatchItem): record = new BatchItem(); break;
			case nameof(ImpedanceEntry): record = new ImpedanceEntry(); break;
			case nameof(CurveResult): record = new CurveResult(); break;
			case nameof(SerializedSignal): record = new SerializedSignal(); break;
			case nameof(SampleSet): record = new SampleSet(); break;
			default: return null;
		}
		record.Read(reader, version);
		return record;
	}
}
