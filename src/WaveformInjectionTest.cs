using System;
using System.IO;
using LibSlammer;
using LibSlammer.Data.Settings;
using UnitsNet;

/// <summary>
/// Settings of a waveform injection: the dynamic step the load plays (StepSequenceBuilder's
/// AddDynamicStep): its kind, the high, low and end currents, frequency, duty cycle and slew time,
/// and how long it is played.
/// </summary>
public sealed class WaveformInjectionTest : IDeviceConnection, IDisposable, ISerializableRecord
{
	private int port;
	private LSDeviceType deviceType;
	private string address = string.Empty;
	private bool isOpen;
	public DynamicStepType StepType;
	private readonly BoundedValue<ElectricCurrent> highCurrent = Current(10);
	private readonly BoundedValue<ElectricCurrent> lowCurrent = Current(0);
	private readonly BoundedValue<ElectricCurrent> endCurrent = Current(0);
	private readonly BoundedValue<Frequency> frequency = new BoundedValue<Frequency>
	{
		ReadValue = reader => Frequency.FromHertz(reader.ReadDouble()),
		WriteValue = (writer, value) => writer.Write(value.Hertz)
	};
	private readonly BoundedValue<Ratio> dutyCycle = new BoundedValue<Ratio>
	{
		ReadValue = reader => Ratio.FromPercent(reader.ReadDouble()),
		WriteValue = (writer, value) => writer.Write(value.Percent)
	};
	private readonly BoundedValue<Duration> slewTime = Time(Duration.FromMicroseconds(1));
	private readonly BoundedValue<Duration> duration = Time(Duration.FromMilliseconds(100));

	public WaveformInjectionTest()
	{
		frequency.SetValue(Frequency.FromKilohertz(1));
		dutyCycle.SetValue(Ratio.FromPercent(50));
	}

	private static BoundedValue<ElectricCurrent> Current(double amperes)
	{
		var value = new BoundedValue<ElectricCurrent>
		{
			ReadValue = reader => ElectricCurrent.FromAmperes(reader.ReadDouble()),
			WriteValue = (writer, current) => writer.Write(current.Amperes)
		};
		value.SetValue(ElectricCurrent.FromAmperes(amperes));
		return value;
	}

	private static BoundedValue<Duration> Time(Duration initial)
	{
		var value = new BoundedValue<Duration>
		{
			ReadValue = reader => Duration.FromMicroseconds(reader.ReadDouble()),
			WriteValue = (writer, time) => writer.Write(time.Microseconds)
		};
		value.SetValue(initial);
		return value;
	}

	public int GetPort() => port;
	public void SetPort(int value) => port = value;
	public LSDeviceType GetDeviceType() => deviceType;
	public void SetDeviceType(LSDeviceType value) => deviceType = value;
	public string GetAddress() => address;
	public void SetAddress(string value) => address = value;
	public bool IsOpen() => isOpen;
	public string GetName() => nameof(WaveformInjectionTest);

	public BoundedValue<ElectricCurrent> GetHighCurrent() => highCurrent;
	public BoundedValue<ElectricCurrent> GetLowCurrent() => lowCurrent;
	public BoundedValue<ElectricCurrent> GetEndCurrent() => endCurrent;
	public BoundedValue<Frequency> GetFrequency() => frequency;
	public BoundedValue<Ratio> GetDutyCycle() => dutyCycle;
	public BoundedValue<Duration> GetSlewTime() => slewTime;
	public BoundedValue<Duration> GetDuration() => duration;

	public ITypeQuery[] GetChannels()
	{
		return new ITypeQuery[] { GetHighCurrent(), GetLowCurrent(), GetEndCurrent(), GetFrequency(), GetDutyCycle(), GetSlewTime(), GetDuration() };
	}

	/// <summary>
	/// Currents range up to the reading's primary current, else to the device's maximum (times the
	/// channel count) on port 64 and 500 A elsewhere.
	/// </summary>
	public bool Send(int portNumber, LSDeviceType type, byte channels, PowerModuleReading reading)
	{
		SetPort(portNumber);
		SetDeviceType(type);
		ElectricCurrent maximum = reading != null && reading.GetPrimaryCurrent() != ElectricCurrent.Zero ? reading.GetPrimaryCurrent()
			: portNumber == 64 ? SlammerDevice3.GetMaxCurrentForDevice(type) * channels : ElectricCurrent.FromAmperes(500);
		foreach (var current in new[] { GetHighCurrent(), GetLowCurrent(), GetEndCurrent() })
			current.SetRange(ElectricCurrent.Zero, maximum);
		GetFrequency().SetRange(Frequency.FromHertz(1), Frequency.FromKilohertz(500));
		GetDutyCycle().SetRange(Ratio.FromPercent(1), Ratio.FromPercent(99));
		GetSlewTime().SetRange(Duration.FromNanoseconds(100), Duration.FromMilliseconds(1));
		GetDuration().SetRange(Duration.FromMilliseconds(1), Duration.FromHours(2.5));
		return portNumber > 0;
	}

	public IDeviceConnection Duplicate()
	{
		var copy = new WaveformInjectionTest();
		copy.SetPort(GetPort());
		copy.SetDeviceType(GetDeviceType());
		copy.SetAddress(GetAddress());
		copy.StepType = StepType;
		copy.GetHighCurrent().CopyFrom(GetHighCurrent());
		copy.GetLowCurrent().CopyFrom(GetLowCurrent());
		copy.GetEndCurrent().CopyFrom(GetEndCurrent());
		copy.GetFrequency().CopyFrom(GetFrequency());
		copy.GetDutyCycle().CopyFrom(GetDutyCycle());
		copy.GetSlewTime().CopyFrom(GetSlewTime());
		copy.GetDuration().CopyFrom(GetDuration());
		return copy;
	}

	public void Save(BinaryWriter writer)
	{
		writer.Write(GetPort().ToString());
		writer.Write(GetDeviceType().ToString());
		writer.Write(GetAddress());
		writer.Write(StepType.ToString());
		foreach (ITypeQuery value in GetChannels())
			writer.Write(value.ToString());
		writer.Write(string.Empty);
	}

	/// <summary>
	/// Port, type, address, step kind, then the seven values in GetChannels' order.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		SetPort(reader.ReadInt32());
		SetDeviceType((LSDeviceType)reader.ReadInt32());
		SetAddress(reader.ReadString());
		StepType = (DynamicStepType)reader.ReadInt32();
		GetHighCurrent().ReadFrom(reader);
		GetLowCurrent().ReadFrom(reader);
		GetEndCurrent().ReadFrom(reader);
		GetFrequency().ReadFrom(reader);
		GetDutyCycle().ReadFrom(reader);
		GetSlewTime().ReadFrom(reader);
		GetDuration().ReadFrom(reader);
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(GetPort());
		writer.Write((int)GetDeviceType());
		writer.Write(GetAddress());
		writer.Write((int)StepType);
		GetHighCurrent().WriteTo(writer);
		GetLowCurrent().WriteTo(writer);
		GetEndCurrent().WriteTo(writer);
		GetFrequency().WriteTo(writer);
		GetDutyCycle().WriteTo(writer);
		GetSlewTime().WriteTo(writer);
		GetDuration().WriteTo(writer);
	}

	public void Dispose()
	{
		isOpen = true;
	}
}
