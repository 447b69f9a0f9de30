using System;
using System.IO;
using System.Linq;
using System.Threading;
using LibSlammer;
using SlamminGUI.Slamming;
using UnitsNet;
using Xunit;

/// <summary>
/// Runs on the simulated instrument through the program's own classes (MainForm's session, the
/// tests and their runners), then the analysis and the session file's model side.
/// </summary>
[Collection("program")]
public class RunTests
{
	/// <summary>
	/// The program's main window with its session, and the simulated LSP-8A (USB id 64) active.
	/// </summary>
	internal static TestSession Session()
	{
		TestSession session = MainForm.Current.session;
		DeviceRegistry.StartScanning(IntPtr.Zero);
		TestProgram.Until(() => DeviceRegistry.GetDevices().Values.Any(c => c.GetDevice() is SlammerDevice3 && c.GetState() == ConnectionState.Firmware));
		DeviceConnection connection = DeviceRegistry.GetDevices().Values.First(c => c.GetDevice() is SlammerDevice3);
		if (!session.HasDevice(connection.modelCode))
			session.RegisterDevice(connection);
		session.TryActivateDevice(connection);
		session.GetTests().Clear();
		return session;
	}

	internal static SlamTestSession Add(TestSession session, TestMode mode)
	{
		SlamTestSession test = session.AddTest(mode.ToString(), mode);
		test.ApplyDeviceInfo(session.GetActiveDevice());
		return test;
	}

	/// <summary>
	/// Starts a run and waits for its end: the current test is set as the run starts and cleared
	/// by FinishRun, which also unlocks and sets the index back to -1 last.
	/// </summary>
	internal static void Run(TestSession session, Action start)
	{
		start();
		TestProgram.Until(() => session.GetCurrentTest() == null && !session.IsLocked() && session.GetCurrentIndex() == -1);
	}

	[Fact]
	public void StartRunsTheActiveTestsInOrderAndUnlocks()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			SlamTestSession first = Add(session, TestMode.Transient), skipped = Add(session, TestMode.Transient), second = Add(session, TestMode.Transient);
			skipped.SetIsActive(false);
			Run(session, session.StartRun);
			Assert.Single(first.GetCaptureGroups());
			Assert.Empty(skipped.GetCaptureGroups());
			Assert.Single(second.GetCaptureGroups());
			Assert.True(first.GetCaptureGroups().Values.Single().Single().Key.Timestamp() < second.GetCaptureGroups().Values.Single().Single().Key.Timestamp());
		});
	}

	[Fact]
	public void StopEndsTheRunAndTestsMenuRunsOneTestAlone()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			SlamTestSession waiting = Add(session, TestMode.Delay), alone = Add(session, TestMode.Transient);
			((DelayTest)waiting.GetCurrentDevice()).GetSeries().SetValue(Duration.FromHours(1));
			session.StartRun();
			TestProgram.Until(session.IsLocked, 10);
			Assert.Null(session.AddTest("refused"));
			session.FinishRun();
			TestProgram.Until(() => !session.IsLocked(), 10);
			Run(session, () => session.RunTest(alone));
			Assert.Single(alone.GetCaptureGroups());
		});
	}

	[Fact]
	public void TransientStepsOverCurrentsAndWidths()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			SlamTestSession test = Add(session, TestMode.Transient);
			SweepController settings = (SweepController)test.GetCurrentDevice();
			SweepParameter<ElectricCurrent> current = settings.CurrentSweep();
			current.SetLowerBound(current.GetMinimum());
			current.SetUpperBound(current.GetMinimum() * 3);
			current.SetStep(3);
			current.SetSweepKind(SweepType.Linear);
			current.SetActive(true);
			settings.GetPulseDurationSweep().SetValue(Duration.FromMicroseconds(20));
			settings.GetSampleCount().SetValue(1);
			Run(session, session.StartRun);
			var steps = test.GetCaptureGroups().Values.Single().ToList();
			Assert.Equal(3, steps.Count);
			foreach (var step in steps)
			{
				CurveResult curve = (CurveResult)step.Value.Single().Result;
				Assert.True(curve.LoadedLevel < curve.RestingLevel);
				Assert.True(curve.FallTime > Duration.Zero && curve.RiseTime > Duration.Zero);
			}
			Assert.Equal(current.GetMinimum() * 3, ((SignalReading)steps.Last().Key).GetFirstCurrent());
		});
	}

	[Fact]
	public void PulseTrainSweepsFrequencyAndDutyWithStatistics()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			SlamTestSession test = Add(session, TestMode.PulseTrain);
			SweepSettings2 settings = (SweepSettings2)test.GetCurrentDevice();
			settings.GetFrequencySweep().SetLowerBound(Frequency.FromKilohertz(10));
			settings.GetFrequencySweep().SetUpperBound(Frequency.FromKilohertz(100));
			settings.GetFrequencySweep().SetStep(1);
			settings.GetRatioSweep().SetStep(2);
			settings.GetSampleCount().SetValue(1);
			Run(session, session.StartRun);
			var steps = test.GetCaptureGroups().Values.Single().ToList();
			Assert.Equal(4, steps.Count);
			SerializedSignal pulses = (SerializedSignal)steps[0].Value.Single().Result;
			double average = pulses.Aggregate(AggregateMode.Nominal, ChannelB.MidSlamValue);
			Assert.InRange(average, pulses.Aggregate(AggregateMode.Nominal, ChannelB.Maximum), pulses.Aggregate(AggregateMode.Nominal, (ChannelB)2));
		});
	}

	/// <summary>
	/// At its defaults, a PulseTrain test's sweep gives a frequency and a duty in their ranges at
	/// each step, and ends.
	/// </summary>
	[Fact]
	public void APulseTrainAtItsDefaultsSweepsStepsInRangeAndEnds()
	{
		SweepSettings2 settings = new SweepSettings2();
		int steps = 0;
		do
		{
			Assert.InRange(settings.NextFrequency().Kilohertz, 5, 900);
			Assert.InRange(settings.NextRatio().Percent, 20, 80);
		}
		while (!settings.Step() && ++steps < 1000);
		Assert.True(steps < 1000);
	}

	[Fact]
	public void ImpedanceSweepsTheFrequencyAndFitsEachStep()
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			SlamTestSession test = Add(session, TestMode.Impedance);
			SweepParameter<Frequency> frequency = ((SweepChannel)test.GetCurrentDevice()).GetFrequency();
			frequency.SetUpperBound(Frequency.FromKilohertz(10));
			frequency.SetStep(1);
			Run(session, session.StartRun);
			var steps = test.GetCaptureGroups().Values.Single().ToList();
			Assert.Equal(2, steps.Count);
			Assert.All(steps, step => Assert.True(((SampleSet)step.Value.Single().Result).GetResistance().Ohms > 0));
			Assert.Equal(Frequency.FromKilohertz(10), ((ImpedanceEntry)steps[1].Key).GetFrequency());
		});
	}

	/// <summary>
	/// A DC load or a waveform injection on the LSP-AD, the load instrument: it draws its current
	/// (or plays its pattern) for the test's duration, reports the slam finished, and the run ends;
	/// a pattern's slew as short as one sample too.
	/// </summary>
	[Theory]
	[InlineData(TestMode.DCLoad)]
	[InlineData(TestMode.WaveformInjection)]
	[InlineData(TestMode.WaveformInjection, 100)]
	public void ALoadRunsOnTheLoadInstrumentForItsDuration(TestMode mode, double slewNanoseconds = 1000)
	{
		TestProgram.Run(() =>
		{
			TestSession session = Session();
			DeviceConnection lsp = session.GetActiveDevice();
			TestProgram.Until(() => DeviceRegistry.GetDevices().Values.Any(c => c.GetDevice() is SlammerDevice2 && c.GetState() == ConnectionState.Firmware));
			DeviceConnection ad = DeviceRegistry.GetDevices().Values.First(c => c.GetDevice() is SlammerDevice2);
			session.UnregisterDevice(lsp);
			session.RegisterDevice(ad);
			session.TryActivateDevice(ad);
			SlamTestSession test = Add(session, mode);
			if (test.GetCurrentDevice() is SlammerDeviceConfig load)
			{
				load.GetCurrentParameter().SetValue(ElectricCurrent.FromAmperes(2));
				load.GetDurationParameter().SetValue(Duration.FromMilliseconds(500));
			}
			else
			{
				((WaveformInjectionTest)test.GetCurrentDevice()).GetHighCurrent().SetValue(ElectricCurrent.FromAmperes(2));
				((WaveformInjectionTest)test.GetCurrentDevice()).GetDuration().SetValue(Duration.FromMilliseconds(500));
				((WaveformInjectionTest)test.GetCurrentDevice()).GetSlewTime().SetValue(Duration.FromNanoseconds(slewNanoseconds));
			}
			bool finished = false;
			((SlammerDevice2)ad.GetDevice()).AddActiveStateChangedHandler((sender, active) => finished |= !active);
			DateTime start = DateTime.Now;
			Run(session, session.StartRun);
			Assert.True(finished);
			Assert.InRange((DateTime.Now - start).TotalSeconds, 0.5, 10);
			session.GetTests().Clear();
			session.UnregisterDevice(ad);
		});
	}

	/// <summary>
	/// A capture at 10 MHz: current (A) and voltage (V) as the instrument's ADC codes.
	/// </summary>
	private static ActionRequest Capture(Func<double, (double current, double voltage)> signal)
	{
		var request = new ActionRequest { Samples = new[] { new ushort[20000], new ushort[20000] } };
		request.Settings.SampleInterval = 0.1f;
		request.Settings.FullScale = 65535;
		double amperes = SlammerDevice3.GetMaxCurrentForDevice(LSDeviceType.LSP_8).Amperes;
		for (int i = 0; i < 20000; i++)
		{
			var (current, voltage) = signal(i * 1e-7);
			request.Samples[0][i] = (ushort)Math.Round(32767.5 * (1 + current / amperes));
			request.Samples[1][i] = (ushort)Math.Round(32767.5 * (1 + voltage / DeviceCalibrator.VoltageRange));
		}
		return request;
	}

	private static readonly IBulkProcessor[] Calibration = { new DeviceCalibrator { deviceType = LSDeviceType.LSP_8 } };

	[Fact]
	public void TransientCaptureGivesLevelsOvershootAndTiming()
	{
		// 10 A for 1 ms from 0.2 ms; the voltage follows with a 2 µs time constant and rings 5 mV
		// past the resting level for 20 µs after the release.
		ActionRequest request = Capture(t => (t > 200e-6 && t < 1200e-6 ? 10 : 0,
			1.0 - (t < 200e-6 ? 0 : t < 1200e-6 ? 0.05 * (1 - Math.Exp(-(t - 200e-6) / 2e-6)) : 0.05 * Math.Exp(-(t - 1200e-6) / 2e-6) - (t < 1220e-6 ? 0.005 : 0))));
		CurveParser.ExtractCurves(request, Calibration);
		CurveResult curve = (CurveResult)request.Result;
		Assert.Equal(1.0, curve.RestingLevel.Volts, 3);
		Assert.Equal(0.95, curve.LoadedLevel.Volts, 3);
		Assert.Equal(10, curve.Overshoot.Percent, 0);
		Assert.InRange(curve.FallTime.Seconds, 2.5e-6, 3.1e-6);
		Assert.InRange(curve.unm.Item1, 2000, 12000);
	}

	[Fact]
	public void PulseTrainCaptureGivesOneVoltagePairPerPulse()
	{
		ActionRequest request = Capture(t => t % 100e-6 < 25e-6 ? (6, 0.9) : (2, 0.99));
		SerializedSignal pulses = RequestMatcher.Match(request, Calibration);
		Assert.Equal(19, pulses.IndexPairs.Length);
		Assert.Equal(25e-6, pulses.TimeWindow.SlamDuration.Seconds, 6);
		Assert.Equal(0.9, pulses.Aggregate(AggregateMode.Nominal, ChannelB.MidSlamValue), 3);
		Assert.Null(RequestMatcher.Match(Capture(t => (5, 1.0)), Calibration));
	}

	[Fact]
	public void SineFitGivesResistanceAndReactance()
	{
		// v = 1 V - Z i with Z = 5 mΩ - j 2 mΩ at 10 kHz.
		double w = 2 * Math.PI * 10000;
		ActionRequest request = Capture(t => (4 + 3 * Math.Sin(w * t), 0.98 - 3 * (0.005 * Math.Sin(w * t) - 0.002 * Math.Cos(w * t))));
		// An impedance capture has its voltage first.
		request.Tag = (int)OperationMode.SteadyState;
		Array.Reverse(request.Samples);
		SampleSet found = SpectralEstimator.EstimateSinusoid(request, request.GetSeries(Calibration), Frequency.FromKilohertz(10));
		Assert.Equal(0.005, found.GetResistance().Ohms, 4);
		Assert.Equal(-0.002, found.GetReactance().Ohms, 4);
	}

	[Fact]
	public void SessionFileKeepsEverySettingSweepResultAndChannel()
	{
		TestSession session = new TestSession(false);
		foreach (TestMode mode in Enum.GetValues(typeof(TestMode)).Cast<TestMode>().Skip(1))
			session.AddTest(mode.ToString(), mode).GetOrCreateDeviceTest(mode, LSDeviceType.LSP_8);
		SweepParameter<Duration> width = ((SweepController)session.GetTests()[0].GetOrCreateDeviceTest(TestMode.Transient, LSDeviceType.LSP_8)).GetPulseDurationSweep();
		width.SetLowerBound(Duration.FromNanoseconds(200));
		width.SetUpperBound(Duration.FromMicroseconds(2));
		width.SetStep(5);
		width.SetActive(true);
		ActionRequest capture = Capture(t => (1, 1));
		capture.RunId = "run";
		SweepSettings2 pulses = new SweepSettings2();
		pulses.GetFrequencySweep().SetStep(10);
		capture.TestName = new BatchItem(new DateTime(2020, 1, 2), pulses);
		capture.Result = new SampleSet(Frequency.FromHertz(50), new System.Numerics.Complex(0.1, 0.2), true);
		session.GetTests()[1].GetCaptureGroups().TryAdd("run", new CaptureGroup<IDateStamped, ActionRequest>());
		session.GetTests()[1].GetCaptureGroups()["run"].Add(capture.TestName, capture);
		session.GetChannels().Add(new PowerModuleReading());
		session.GetChannels()[0].SetDeviceName("cell");
		session.GetChannels()[0].Tail.SetMinimum(0.9m);
		session.GetChannels()[0].Tail.SetMaximum(1.1m);

		MemoryStream file = new MemoryStream();
		session.Serialize(new BinaryWriter(file), true);
		file.Position = 0;
		TestSession loaded = new TestSession(false);
		Assert.True(loaded.Deserialize(new BinaryReader(file)));
		Assert.Equal(file.Length, file.Position);

		Assert.Equal(session.GetTests().Select(t => t.GetOrCreateDeviceTest(t.GetTestMode(), LSDeviceType.LSP_8).GetType()), loaded.GetTests().Select(t => t.GetCurrentDevice().GetType()));
		SweepParameter<Duration> loadedWidth = ((SweepController)loaded.GetTests()[0].GetCurrentDevice()).GetPulseDurationSweep();
		Assert.Equal((200.0, 2000.0, 5L, true), (Math.Round(loadedWidth.GetLowerBound().Nanoseconds, 6), Math.Round(loadedWidth.GetUpperBound().Nanoseconds, 6), loadedWidth.GetStep(), loadedWidth.IsActive()));
		ActionRequest result = loaded.GetTests()[1].GetCaptureGroups()["run"].Single().Value.Single();
		Assert.Equal(new DateTime(2020, 1, 2), result.Stamp.Timestamp());
		Assert.Equal(0.2, ((SampleSet)result.Result).GetReactance().Ohms, 9);
		Assert.Equal(capture.Samples[1], result.Samples[1]);
		Assert.Equal(1.1, loaded.GetChannels()[0].Tail.GetMaximum().Volts, 9);
	}

	[Fact]
	public void QuantityTextParsesAndFormatsWithPrefixes()
	{
		BoundedValue<ElectricCurrent> current = new BoundedValue<ElectricCurrent>();
		Assert.True(current.TryParseText("5 A"));
		Assert.Equal(5, current.GetValue().Amperes);
		Assert.True(current.TryParseText("250mA"));
		Assert.Equal(0.25, current.GetValue().Amperes, 9);
		Assert.Equal("2.5 ms", UnitHelpers.FormatQuantity(Duration.FromMilliseconds(2.5)));
	}

	[Fact]
	public void ACopiedDelayTestIsADelayTest()
	{
		DelayTest delay = new DelayTest();
		delay.GetSeries().SetValue(Duration.FromSeconds(3));
		Assert.Equal(Duration.FromSeconds(3), Assert.IsType<DelayTest>(delay.Duplicate()).GetSeries().GetValue());
	}
}
