/*
 * Runs a frequency-sweep measurement on a device connection: it configures the hardware once, then
 * turns each captured sample request into a stored estimate and steps to the next frequency. The
 * default value of startTime marks "not started", so it decides when TryStart does its one-time
 * setup and when ProcessSample does any work. TryStart must succeed before ProcessSample stores
 * anything. Reset clears the start time and the one-shot flags, so the next TryStart repeats the
 * setup.
 */
using System;
using System.Linq;
using System.Threading;
using DevExpress.XtraSplashScreen;
using LibSlammer;
using UnitsNet;
using UnitsNet.Units;

public sealed class MeasurementController : ControllerBase
{
	/// <summary>
	/// Setup time, and also the key shared by the header row, each request's Key and its capture
	/// group.
	/// </summary>
	private DateTime startTime;

	private bool headerAdded;

	private bool titleUpdated;

	/// <summary>
	/// Counts consecutive rejected captures at the current step; any accepted capture sets it back
	/// to zero.
	/// </summary>
	private int retryCount;

	public SlamTestSession Session;

	public MeasurementController(SlamTestSession session)
	{
		Session = session;
	}

	public bool IsFixedRange()
	{
		SweepChannel device = GetDevice();
		if (device == null)
		{
			return false;
		}
		return device.HasFixedRange();
	}

	public SweepChannel GetDevice()
	{
		return Session.GetCurrentDevice() as SweepChannel;
	}

	public string Describe()
	{
		return StringResolver.GetString(-1079627919);
	}

	public override bool TryStart(DeviceBase connection)
	{
		try
		{
			SlammerDevice3 device = connection as SlammerDevice3;
			if (device == null)
			{
				throw new NotSupportedException();
			}
			// The setup below runs only on the first call after construction or Reset; later calls
			// only reapply measurements and the operation mode.
			if (startTime == default(DateTime))
			{
				if (Session.TestForm != null)
				{
					SplashScreenManager.ShowForm(Session.TestForm, typeof(ProgressWaitForm), true, true, false);
				}
				if (device.GetDeviceType() == LSDeviceType.LSP_JR)
				{
					device.SetMinChannel(5);
					PowerModuleReading profile = Session.GetProfile();
					byte rail;
					if (profile == null)
					{
						// With no profile, the rail falls back to 255.
						rail = 255;
					}
					else
					{
						rail = profile.GetStatusCode();
					}
					device.DefaultRail = rail;
				}
				device.SetVsnsCoupling(true);
				// Blocks the calling thread for five seconds while the splash form stays open.
				Thread.Sleep(TimeSpan.FromSeconds(5.0));
				SplashScreenManager.CloseForm(false);
				startTime = DateTime.Now;
				if (!headerAdded)
				{
					headerAdded = true;
					string text = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetDevice().GetLowCurrent().GetValue().Amperes, 4);
					string text2 = UnitHelpers.FormatQuantity(ElectricCurrentUnit.Ampere, GetDevice().GetHighCurrent().GetValue().Amperes, 4);
					string text3;
					if (GetDevice().GetFrequency().IsActive())
					{
						string lower = UnitHelpers.FormatQuantity(FrequencyUnit.Kilohertz, GetDevice().GetFrequency().GetLowerBound().Kilohertz, 4);
						string upper = UnitHelpers.FormatQuantity(FrequencyUnit.Kilohertz, GetDevice().GetFrequency().GetUpperBound().Kilohertz, 4);
						text3 = lower + StringResolver.GetString(-1079747331) + upper;
					}
					else
					{
						text3 = UnitHelpers.FormatQuantity(FrequencyUnit.Kilohertz, GetDevice().GetFrequency().GetValue().Kilohertz, 4);
					}
					Session.TestForm?.activeView.BindDataSource();
					Session.TestForm?.detailView.BindDataSource();
					// The header row lists the high current before the low current, then the
					// frequency text: a range when the sweep is active, otherwise a single value.
					Session.TestForm?.QueueRowAppend(new object[]
						{
							string.Format(StringResolver.GetString(-1079741942), startTime),
							text2,
							text,
							text3
					}, startTime.ToString());
				}
			}
			device.SetMeasurements(GetDevice());
			return device.SetOperationMode(OperationMode.SteadyState);
		}
		catch (Exception exc)
		{
			// startTime is still unset only when the failure came during setup, so the splash form
			// may still be open and is closed here.
			if (startTime == default(DateTime))
			{
				SplashScreenManager.CloseForm(false);
			}
			Logger.LogException(exc);
			return false;
		}
	}

	public override bool ProcessSample(ActionRequest request)
	{
		if (startTime == default(DateTime))
		{
			// Returning true before setup has run reports this request as finished without reading
			// it.
			return true;
		}
		Frequency frequency = GetDevice().GetCurrentFrequency();
		if (!request.CheckLostSamples(out var consecutiveNeeded, out var nonConsecutiveNeeded, out var consecutiveWorst, out var nonConsecutiveWorst))
		{
			string text = StringResolver.GetString(-1079628003) + UnitHelpers.FormatQuantity(frequency) + StringResolver.GetString(-1079764627);
			if (consecutiveWorst > 0 || consecutiveNeeded > 0)
			{
				text += string.Format(StringResolver.GetString(-1079627994), consecutiveWorst, consecutiveNeeded);
			}
			if (nonConsecutiveWorst > 0 || nonConsecutiveNeeded > 0)
			{
				text += string.Format(StringResolver.GetString(-1079628071), nonConsecutiveWorst, nonConsecutiveNeeded);
			}
			// The post-increment makes this true on the sixth failure in a row: checks at counts 0
			// through 4 fail, and the one at 5 passes. If the sweep is already complete it ends;
			// otherwise the step is skipped.
			if (retryCount++ > 4)
			{
				if (GetDevice().IsSweepComplete())
				{
					GetDevice().ResetStep();
					return true;
				}
				retryCount = 0;
				GetDevice().AdvanceStep();
			}
			Logger.LogAttention(text ?? string.Empty, string.Empty);
			return false;
		}
		// Above three lost samples the capture is still used and only logged.
		if (consecutiveWorst > 3 || consecutiveNeeded > 3 || nonConsecutiveWorst > 3 || nonConsecutiveNeeded > 3)
		{
			string text2 = StringResolver.GetString(-1079628149) + UnitHelpers.FormatQuantity(frequency) + StringResolver.GetString(-1079764627);
			if (consecutiveWorst > 0 || consecutiveNeeded > 0)
			{
				text2 += string.Format(StringResolver.GetString(-1079627994), consecutiveWorst, consecutiveNeeded);
			}
			if (nonConsecutiveWorst > 0 || nonConsecutiveNeeded > 0)
			{
				text2 += string.Format(StringResolver.GetString(-1079628071), nonConsecutiveWorst, nonConsecutiveNeeded);
			}
			Logger.LogAttention(text2 ?? string.Empty, string.Empty);
		}
		retryCount = 0;
		request.Key = startTime.ToString();
		request.Stamp = new ImpedanceEntry(startTime, GetDevice());
		DataSeries2[] series = request.GetSeries(new IBulkProcessor[1] { Session.GetRunState() });
		DataSeries2 first = series[0];
		float minimum = first.GetValues().Min();
		float maximum = first.GetValues().Max();
		// Rejects the capture when the gap from the series' UpperBound down to its maximum exceeds
		// the sample spread (max minus min). For example, min 1.0, max 1.2 and UpperBound 2.0 give 0.8 >
		// 0.2, so nothing is stored and the step is not advanced.
		if (first.UpperBound - maximum > maximum - minimum)
		{
			Logger.LogAttention(string.Format(StringResolver.GetString(-1079628121), frequency), string.Empty);
			return false;
		}
		SampleSet estimate = SpectralEstimator.EstimateSinusoid(request, series, GetDevice().GetCurrentFrequency());
		request.Result = estimate;
		// Requests from one run share one group, keyed by the start-time string.
		if (!Session.GetCaptureGroups().TryGetValue(request.Key, out var group))
		{
			Session.GetCaptureGroups().TryAdd(request.Key, group = new CaptureGroup<IDateStamped, ActionRequest>());
		}
		group.Add(request.Stamp, request);
		Session.TestForm?.QueueEntryUpdate(string.Format(StringResolver.GetString(-1079741942), startTime), request);
		GetDevice().AdvanceStep();
		if (!titleUpdated)
		{
			titleUpdated = true;
			(Session?.TestForm?.activeView as MeasurementChartView)?.UpdateTitle(this);
		}
		// True ends the run: a single-frequency setup finishes after one accepted capture, and a
		// sweep finishes when its last step is done.
		if (!GetDevice().GetFrequency().IsActive() || GetDevice().IsSweepComplete())
		{
			GetDevice().ResetStep();
			return true;
		}
		return false;
	}

	public override void Reset(DeviceBase connection)
	{
		// Clearing these makes the next TryStart redo the hardware setup, the header row and the
		// chart title update.
		startTime = default(DateTime);
		headerAdded = false;
		titleUpdated = false;
		GetDevice().ResetStep();
		SlammerDevice3 device = connection as SlammerDevice3;
		// Connections that are not SlammerDevice3 get no idle, coupling or channel reset.
		if (device != null)
		{
			device.SetOperationMode(OperationMode.Idle);
			device.SetVsnsCoupling(false);
			device.SetMinChannel(0);
		}
	}

	public override void Begin()
	{
		// The result of TryStart is discarded here; a failure has already been logged there.
		TryStart(Session.GetDeviceHandle());
	}

	public override void OnTick()
	{
	}

	public bool IsContinuous()
	{
		return false;
	}

	/// <summary>
	/// Always false, since IsContinuous returns a constant.
	/// </summary>
	public override bool IsComplete() => IsContinuous();
}
