// Stands in for the instruments on the USB bus where winusb.dll is absent (Mono): an LSP-8A (USB id
// 64; it restarts into its bootloader, id 32, for a firmware upload) and an LSP-AD (id 65). It sees
// only the bytes the program's device classes send, answers in the framing they read, and computes
// every reading and capture from the settings it was sent and its SimulatedLoad.
//
// Framing: to the LSP-8A and the LSP-AD [u16 length][u8 command][payload], from them [u32 length]
// [u8 response type][payload]; the bootloader takes and gives bare transfers. All little-endian.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

public sealed class SimulatedInstrument
{
	// Response types, setting ids, states and operation modes, as the program numbers them.
	private const byte DeviceInfo = 1, Status = 2, Setting = 3, Voltage = 4, Power = 5, Waveform = 6, Stage = 10;
	private const int FirmwareChunk = 1, CalibrationCleared = 2, CalibrationChunk = 3, Rail = 4;
	private const int Idle = 0, Completed = 1, Aborted = 2;
	private const int RequestNextBlock = 1, ChecksumFailed = 2, VerifyFailed = 3;
	private const byte Actual = 5, Predefined = 6, Sweep = 3, SteadyState = 4;

	/// <summary>
	/// Capture samples are 0.1 µs apart (times a time scale), 16-bit codes with zero at mid-scale;
	/// the voltage channel spans ±2.5 V.
	/// </summary>
	private const double SampleTime = 1e-7, VoltageRange = 2.5;

	private static readonly SimulatedInstrument[] instruments =
	{
		// Type 8 is the device type LSP_8, and 8 A the current full scale of its captures (the
		// program's maximum current for it); 16708 is LSP_AD.
		new SimulatedInstrument("sim:lsp-8a0001", 64, "LSP-8A0001", 8, 8, 1),
		new SimulatedInstrument("sim:lsp-ad0002", 65, "LSP-AD0002", 16708, 500, 2)
	};

	private readonly string model;
	private readonly int typeCode;
	private readonly double currentRange;
	private readonly int serial;
	private readonly SimulatedLoad load;
	private readonly List<SimulatedLink> links = new List<SimulatedLink>();
	private readonly BlockingCollection<(SimulatedLink, byte[])> commands = new BlockingCollection<(SimulatedLink, byte[])>();
	private volatile bool present = true;
	private float[] transient = new float[5];
	private float[] pulseTrain = new float[5];
	private float[] impedance = new float[3];
	private bool coupled;
	private int shots;
	private double loadCurrent;
	private Timer slamTimer;
	private bool updating;
	private MemoryStream calibration = new MemoryStream();
	private MemoryStream image;
	private byte[] checksum;
	private int imageLength;
	private int blocksExpected;
	private int blocksReceived;
	private bool imageValid = true;

	private SimulatedInstrument(string path, ushort productId, string model, int typeCode, double currentRange, int serial)
	{
		Path = path;
		ProductId = productId;
		this.model = model;
		this.typeCode = typeCode;
		this.currentRange = currentRange;
		this.serial = serial;
		load = new SimulatedLoad(serial);
		new Thread(Run) { IsBackground = true, Name = model }.Start();
	}

	public string Path { get; }

	public ushort ProductId { get; private set; }

	internal static IEnumerable<SimulatedInstrument> Present() => instruments.Where(instrument => instrument.present);

	/// <summary>
	/// Plugs the instrument at path in or pulls it out.
	/// </summary>
	public static void SetPresent(string path, bool present)
	{
		SimulatedInstrument instrument = instruments.First(candidate => candidate.Path == path);
		if (!present)
			instrument.Unplug();
		instrument.present = present;
	}

	/// <summary>
	/// String descriptors: 2 the product, 3 the model code, 4 and 5 the firmware's build date and
	/// time, 6 the serial number as 16 characters, NUL for a 0 bit.
	/// </summary>
	internal string GetString(int index)
	{
		switch (index)
		{
			case 1:
				return "Simulated instrument";
			case 2:
				return "Simulated " + model.Substring(0, 6);
			case 3:
				return model;
			case 4:
				return "Jan 15 2025";
			case 5:
				return "12:00:00";
			case 6:
				return new string(Enumerable.Range(0, 16).Select(bit => (serial >> (15 - bit) & 1) != 0 ? '1' : '\0').ToArray());
			default:
				return null;
		}
	}

	internal SimulatedLink Connect()
	{
		SimulatedLink link = new SimulatedLink(this);
		lock (links)
			links.Add(link);
		return link;
	}

	internal void Disconnect(SimulatedLink link)
	{
		lock (links)
			links.Remove(link);
	}

	internal void Receive(SimulatedLink link, byte[] packet)
	{
		commands.Add((link, packet));
	}

	private void Unplug()
	{
		present = false;
		slamTimer?.Dispose();
		loadCurrent = 0;
		lock (links)
		{
			links.ForEach(link => link.Close());
			links.Clear();
		}
	}

	/// <summary>
	/// Leaves the bus and comes back a moment later as productId, as a restart does.
	/// </summary>
	private void Restart(ushort productId)
	{
		Unplug();
		new Thread(() =>
		{
			Thread.Sleep(1500);
			ProductId = productId;
			present = true;
		}) { IsBackground = true }.Start();
	}

	private void Run()
	{
		foreach ((SimulatedLink link, byte[] packet) in commands.GetConsumingEnumerable())
		{
			try
			{
				if (ProductId == 32)
				{
					Bootloader(link, packet);
					continue;
				}
				BinaryReader reader = new BinaryReader(new MemoryStream(packet));
				int length = reader.ReadUInt16();
				byte command = reader.ReadByte();
				if (ProductId == 64)
					Lsp(link, command, reader);
				else
					LspAd(link, command, reader, length - 1);
			}
			catch (Exception)
			{
				// A packet the device cannot make sense of is dropped.
			}
		}
	}

	private static void Reply(SimulatedLink link, byte type, Action<BinaryWriter> write)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(0);
		writer.Write(type);
		write(writer);
		writer.Seek(0, SeekOrigin.Begin);
		writer.Write((int)stream.Length - 4);
		link.Send(stream.ToArray());
	}

	private static void WriteString(BinaryWriter writer, string text)
	{
		writer.Write((ushort)text.Length);
		writer.Write(text.Select(character => (byte)character).ToArray());
	}

	private static float[] ReadSingles(BinaryReader reader, int count) => Enumerable.Range(0, count).Select(i => reader.ReadSingle()).ToArray();

	private ushort Code(double value, double range) => (ushort)Math.Max(0, Math.Min(65535, Math.Round(32767.5 + value / range * 32767.5)));

	#region LSP-8A (id 64)

	private void Lsp(SimulatedLink link, byte command, BinaryReader reader)
	{
		switch (command)
		{
			case 1:
				// INIT: the state (idle, 25 °C, no flags), then who the device is.
				Reply(link, Status, writer =>
				{
					writer.Write(Idle);
					writer.Write(25);
					writer.Write(0u);
				});
				Reply(link, DeviceInfo, writer =>
				{
					writer.Write(typeCode);
					writer.Write((byte)1);
					writer.Write((ushort)3);
					WriteString(writer, "LSP 3.1");
				});
				break;
			case 3:
				Reply(link, Voltage, writer =>
				{
					writer.Write((float)load.Settle(0));
					writer.Write(0f);
				});
				break;
			case 6:
				coupled = reader.ReadByte() != 0;
				break;
			case 16:
				transient = ReadSingles(reader, 5);
				break;
			case 17:
				pulseTrain = ReadSingles(reader, 5);
				break;
			case 18:
				impedance = ReadSingles(reader, 3);
				break;
			case 19:
				Shot(link, reader.ReadByte());
				break;
			case 22:
				Restart(32);
				break;
		}
	}

	/// <summary>
	/// Runs one shot of the mode through the load, taking as long as it does (at most 0.1 s), and
	/// sends its capture, then that the device is ready again.
	/// </summary>
	private void Shot(SimulatedLink link, byte mode)
	{
		Func<int, double> amperes;
		int count;
		int timeScale = 1;
		int skip = 0;
		double seconds;
		double baseline;
		if (mode == Actual || mode == Predefined)
		{
			// Baseline, then a ramp over the edge time to baseline plus step 0.2 µs in, held for
			// the on time, a ramp back, and as long again at the baseline.
			double start = transient[0], step = transient[1], on = transient[2] * 1e-6, off = transient[3] * 1e-6, edge = transient[4] * 1e-6;
			baseline = start;
			seconds = 2e-7 + 2 * edge + on + Math.Max(on, 1e-5);
			count = (int)Math.Min(32768, Math.Ceiling(seconds / SampleTime));
			amperes = i =>
			{
				double time = i * SampleTime - 2e-7;
				if (time < 0 || time >= 2 * edge + on)
					return start;
				if (time < edge)
					return start + step * time / edge;
				if (time < edge + on)
					return start + step;
				return start + step * (1 - (time - edge - on) / edge);
			};
			seconds += off;
		}
		else if (mode == Sweep)
		{
			// Offset, and from 2 µs in the pulses on top for the train's duration.
			double offset = pulseTrain[0], amplitude = pulseTrain[1], frequency = pulseTrain[2], duty = pulseTrain[3], duration = pulseTrain[4] * 1e-6;
			baseline = offset;
			seconds = 2e-6 + duration;
			count = (int)Math.Min(16384, Math.Ceiling(seconds / SampleTime));
			amperes = i =>
			{
				double time = i * SampleTime - 2e-6;
				return time >= 0 && time < duration && time * frequency % 1 < duty ? offset + amplitude : offset;
			};
		}
		else if (mode == SteadyState)
		{
			// The offset with a sine of the amplitude peak to peak on top (never below zero: the load
			// only draws), sampled so that 8192 samples hold at least ten periods, after the start
			// has died away.
			double amplitude = impedance[0] / 2, offset = impedance[1], frequency = impedance[2];
			baseline = offset;
			timeScale = (int)Math.Min(30000, Math.Max(1, Math.Ceiling(10 / (frequency * 8192 * SampleTime))));
			count = 8192;
			skip = (int)Math.Ceiling(10 * SimulatedLoad.R1 * SimulatedLoad.C1 / (timeScale * SampleTime));
			double dt = timeScale * SampleTime;
			amperes = i => Math.Max(0, offset + amplitude * Math.Sin(2 * Math.PI * frequency * i * dt));
			seconds = (count + skip) * dt;
		}
		else
		{
			return;
		}
		Thread.Sleep(TimeSpan.FromSeconds(Math.Min(seconds, 0.1)));
		load.Settle(baseline);
		double[] volts = load.Apply(amperes, count, timeScale * SampleTime, skip);
		bool acCoupled = coupled && mode == SteadyState;
		int shot = ++shots;
		Reply(link, Waveform, writer =>
		{
			writer.Write(acCoupled ? 1 : 0);
			writer.Write(shot);
			writer.Write((byte)0);
			writer.Write(Code(baseline, currentRange));
			writer.Write((int)mode);
			writer.Write((short)timeScale);
			writer.Write((short)1);
			writer.Write((byte)2);
			writer.Write(count);
			for (int i = 0; i < count; i++)
				writer.Write(Code(load.NoisyCurrent(amperes(i)), currentRange));
			// AC-coupled, the voltage sense loses the level it rests at.
			for (int i = 0; i < count; i++)
				writer.Write(Code(volts[i] - (acCoupled ? SimulatedLoad.OpenVoltage - (SimulatedLoad.R0 + SimulatedLoad.R1) * baseline : 0), VoltageRange));
		});
		Reply(link, Stage, writer =>
		{
			writer.Write(1);
			writer.Write(shot);
		});
	}

	#endregion

	#region Bootloader (id 32)

	/// <summary>
	/// [2][checksum][i32 length] starts an upload; the 512-byte blocks follow, each answered with a
	/// request for the next, the last one too once the image's SHA-256 matches the checksum. [3]
	/// runs the firmware, unless the last upload failed.
	/// </summary>
	private void Bootloader(SimulatedLink link, byte[] packet)
	{
		if (blocksReceived < blocksExpected)
		{
			if (packet.Length != 512)
			{
				blocksExpected = 0;
				imageValid = false;
				ReplyBoot(link, VerifyFailed);
				return;
			}
			image.Write(packet, 0, 512);
			if (++blocksReceived == blocksExpected)
			{
				byte[] hash;
				using (SHA256 sha = SHA256.Create())
					hash = sha.ComputeHash(image.GetBuffer(), 0, imageLength);
				imageValid = hash.SequenceEqual(checksum);
				if (!imageValid)
				{
					ReplyBoot(link, ChecksumFailed);
					return;
				}
			}
			ReplyBoot(link, RequestNextBlock);
			return;
		}
		switch (packet[0])
		{
			case 2:
				checksum = packet.Skip(1).Take(packet.Length - 5).ToArray();
				imageLength = BitConverter.ToInt32(packet, packet.Length - 4);
				blocksExpected = (imageLength + 511) / 512;
				blocksReceived = 0;
				image = new MemoryStream();
				ReplyBoot(link, RequestNextBlock);
				break;
			case 3:
				if (imageValid)
					Restart(64);
				break;
		}
	}

	private void ReplyBoot(SimulatedLink link, int status)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write((byte)1);
		writer.Write(status);
		writer.Write(blocksReceived);
		link.Send(stream.ToArray());
	}

	#endregion

	#region LSP-AD (id 65)

	private void LspAd(SimulatedLink link, byte command, BinaryReader reader, int length)
	{
		switch (command)
		{
			case 1:
				// INIT: [u8 first connection], or [2][header][i32 length] to start a file upload.
				if (length > 1 && reader.ReadByte() == 2)
				{
					updating = true;
					ReplySetting(link, FirmwareChunk, 0);
				}
				else
				{
					ReplyAdInfo(link);
				}
				break;
			case 2:
				// A 256-byte record while uploading.
				if (updating)
					ReplySetting(link, FirmwareChunk, 0);
				break;
			case 3:
				if (updating)
				{
					updating = false;
					break;
				}
				double volts = load.Settle(loadCurrent);
				Reply(link, Voltage, writer =>
				{
					writer.Write((float)volts);
					writer.Write((float)volts);
				});
				Reply(link, Power, writer =>
				{
					writer.Write((int)Math.Round(volts * loadCurrent));
					writer.Write(0);
					writer.Write(0);
				});
				break;
			case 5:
				// SLAM: i32 mA, i32 timeout µs, i32 pattern, u8 continuous, i32 longest µs (all ones:
				// no end). The load draws the current until then or STOP_PATTERN.
				loadCurrent = reader.ReadInt32() / 1000.0;
				reader.ReadInt32();
				reader.ReadInt32();
				reader.ReadByte();
				uint longest = reader.ReadUInt32();
				slamTimer?.Dispose();
				// When the time is up the timer queues command 0xFF, so the end is handled in turn.
				if (longest != uint.MaxValue)
					slamTimer = new Timer(state => commands.Add((link, new byte[] { 1, 0, 0xFF })), null, (long)(longest / 1000), Timeout.Infinite);
				break;
			case 0xFF:
				loadCurrent = 0;
				ReplyStatus(link, Completed);
				break;
			case 10:
				reader.ReadByte();
				ReplySetting(link, Rail, reader.ReadByte());
				break;
			case 11:
				slamTimer?.Dispose();
				loadCurrent = 0;
				ReplyStatus(link, Aborted);
				break;
			case 13:
				calibration = new MemoryStream();
				ReplySetting(link, CalibrationCleared, 6);
				break;
			case 14:
				calibration.Position = reader.ReadInt32();
				byte[] chunk = reader.ReadBytes(reader.ReadInt32());
				calibration.Write(chunk, 0, chunk.Length);
				ReplySetting(link, CalibrationChunk, 6);
				break;
			case 15:
				ReplySetting(link, CalibrationChunk, 0);
				break;
		}
	}

	private void ReplyAdInfo(SimulatedLink link)
	{
		Reply(link, DeviceInfo, writer =>
		{
			writer.Write(typeCode);
			writer.Write(new byte[] { (byte)'A', (byte)'D', (byte)'1', 0 });
			writer.Write(250f);
			writer.Write(1f);
			writer.Write((float)(load.Settle(loadCurrent) * loadCurrent));
			writer.Write(loadCurrent > 0);
			writer.Write(20f);
			writer.Write(2f);
			writer.Write(0f);
			writer.Write(0);
			writer.Write(2.5f);
		});
	}

	private static void ReplySetting(SimulatedLink link, int setting, int value)
	{
		Reply(link, Setting, writer =>
		{
			writer.Write(setting);
			writer.Write(value);
		});
	}

	private static void ReplyStatus(SimulatedLink link, int status)
	{
		Reply(link, Status, writer =>
		{
			writer.Write(status);
			writer.Write(0);
		});
	}

	#endregion
}
