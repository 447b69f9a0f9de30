/*
 * Defines a set-member binder that rewrites its bound expression, a device connection record built
 * around one duration-valued time-step series, and a plain holder of sweep parameters. DelayTest
 * builds its series in the constructor, Send fills port and device type and widens the series
 * range, and Save, Write and Read persist the state.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using LibSlammer;
using UnitsNet;

internal sealed class SetMemberRedirect : SetMemberBinder
{
	private readonly SetMemberBinder binder;

	public SetMemberRedirect(SetMemberBinder innerBinder)
		: base(innerBinder.Name, innerBinder.IgnoreCase)
	{
		binder = innerBinder;
	}

	/// <summary>
	/// Binds the assignment with the wrapped binder, then passes the resulting expression through
	/// ConditionalThrowRewriter while keeping the original restrictions, so the bound rule applies
	/// under the same conditions.
	/// </summary>
	public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion)
	{
		DynamicMetaObject dynamicMetaObject = binder.Bind(target, new DynamicMetaObject[1] { value });
		return new DynamicMetaObject(new ConditionalThrowRewriter().Visit(dynamicMetaObject.Expression), dynamicMetaObject.Restrictions);
	}
}
public sealed class DelayTest : IDeviceConnection, IDisposable, ISerializableRecord
{
	private int port;

	private LSDeviceType deviceType;

	private string address = string.Empty;

	private bool isOpen;

	/// <summary>
	/// The single channel of this connection; the delay, on-time and duration accessors and
	/// GetChannels all read this same object.
	/// </summary>
	private BoundedValue<Duration> series;

	public DelayTest()
	{
		// The series stores durations as microseconds: reading turns a double into a Duration and
		// writing emits its microsecond value, so the two callbacks must stay symmetric.
		BoundedValue<Duration> timeStep = new BoundedValue<Duration>();
		timeStep.ReadValue = reader => Duration.FromMicroseconds(reader.ReadDouble());
		timeStep.WriteValue = (writer, value) => writer.Write(value.Microseconds);
		SweepSettings settings = new SweepSettings();
		settings.PointCount = 9;
		settings.SampleCount = 2;
		settings.IsAutoRange = true;
		settings.StepValue = 0.01;
		settings.StepSize = new decimal(100);
		settings.IsDirty = true;
		settings.Title = "Time Step (ms)";
		settings.LogProgress = true;
		timeStep.SetUnit(settings);
		SetSeries(timeStep);
	}

	public int GetPort()
	{
		return port;
	}

	public void SetPort(int value)
	{
		port = value;
	}

	public LSDeviceType GetDeviceType()
	{
		return deviceType;
	}

	public void SetDeviceType(LSDeviceType value)
	{
		deviceType = value;
	}

	public string GetAddress()
	{
		return address;
	}

	public void SetAddress(string value)
	{
		address = value;
	}

	public bool IsOpen()
	{
		return isOpen;
	}

	private void SetIsOpen(bool value)
	{
		isOpen = value;
	}

	public BoundedValue<Duration> GetSeries()
	{
		return series;
	}

	public void SetSeries(BoundedValue<Duration> value)
	{
		series = value;
	}

	public string GetName()
	{
		return "Time Step";
	}

	public BoundedValue<Duration> GetDelayTime() => GetSeries();
	public BoundedValue<Duration> GetOnTimeParameter() => GetSeries();
	public DelayTest GetSettings() => this;
	public Duration GetDuration() => GetSeries().GetValue();

	public ElectricCurrent GetCurrent()
	{
		// Only the six listed LSP models get a maximum current from SlammerDevice3; any other
		// device type yields zero.
		switch (GetDeviceType())
		{
		case LSDeviceType.LSP_8:
		case LSDeviceType.LSP_40:
		case LSDeviceType.LSP_200:
		case LSDeviceType.LSP_1000:
		case LSDeviceType.LSP_JR:
		case LSDeviceType.LSP_RS:
			return SlammerDevice3.GetMaxCurrentForDevice(GetDeviceType());
		default:
			return ElectricCurrent.Zero;
		}
	}

	public ITypeQuery[] GetChannels()
	{
		return new ITypeQuery[1] { GetSeries() };
	}

	/// <summary>
	/// Records port and device type and resets the series range to 1 ms up to one 365-day year; the
	/// result is true only for a positive port, so port 0 gives false.
	/// </summary>
	public bool Send(int portNumber, LSDeviceType type, byte channel, PowerModuleReading reading)
	{
		SetPort(portNumber);
		SetDeviceType(type);
		GetSeries().SetRange(Duration.FromMilliseconds(1.0), Duration.FromYears365(1.0));
		return portNumber > 0;
	}

	/// <summary>
	/// The copy starts from constructor defaults, then takes port, device type, address and series
	/// state from this instance.
	/// </summary>
	public IDeviceConnection Duplicate()
	{
		DelayTest config = new DelayTest();
		config.SetPort(GetPort());
		config.SetDeviceType(GetDeviceType());
		config.SetAddress(GetAddress());
		config.GetSeries().CopyFrom(GetSeries());
		return config;
	}

	/// <summary>
	/// Writes label-then-value string pairs, then the series under the name Time Step, then an
	/// empty string that ends the record; port and device type are stored as text here.
	/// </summary>
	public void Save(BinaryWriter writer)
	{
		writer.Write("ID");
		writer.Write(GetPort().ToString());
		writer.Write("Device Type");
		writer.Write(GetDeviceType().ToString());
		writer.Write("Comment");
		writer.Write(GetAddress().ToString());
		GetSeries().WriteNamedValue("Time Step", writer);
		writer.Write(string.Empty);
	}

	/// <summary>
	/// Reads fields in the order Write emits them: port, device type as int, address, then series;
	/// the version argument is not consulted.
	/// </summary>
	public void Read(BinaryReader reader, int version)
	{
		SetPort(reader.ReadInt32());
		SetDeviceType((LSDeviceType)reader.ReadInt32());
		SetAddress(reader.ReadString());
		GetSeries().ReadFrom(reader);
	}

	public void Write(BinaryWriter writer)
	{
		writer.Write(GetPort());
		writer.Write((int)GetDeviceType());
		writer.Write(GetAddress());
		GetSeries().WriteTo(writer);
	}

	public void Dispose()
	{
		if (!IsOpen())
		{
			SetIsOpen(true);
		}
	}
}
/// <summary>
/// Holds a current sweep (start, end, step), a duration window, and lists of potential objects and
/// raw bytes handed out by reference.
/// </summary>
internal sealed class StaticLoadParameters
{
	public ElectricCurrent StartCurrent;

	public ElectricCurrent EndCurrent;

	public ElectricCurrent StepCurrent;

	public Duration MinDuration;

	public Duration MaxDuration;

	private List<LibSlammer.ElectricPotentialObject> potentials = new List<LibSlammer.ElectricPotentialObject>();

	private List<byte> bytes = new List<byte>();

	public List<LibSlammer.ElectricPotentialObject> GetPotentials()
	{
		return potentials;
	}

	public void SetPotentials(List<LibSlammer.ElectricPotentialObject> value)
	{
		potentials = value;
	}

	public List<byte> GetBytes()
	{
		return bytes;
	}

	public void SetBytes(List<byte> value)
	{
		bytes = value;
	}
}
