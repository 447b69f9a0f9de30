using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.ToolbarForm;
using DevExpress.XtraEditors;
using LibSlammer;
using SlamminGUI.Slamming;
using UnitsNet;

public sealed class MainForm : DevExpress.XtraBars.ToolbarForm.ToolbarForm
{
	internal static MainForm Current;

	private static DeviceConnection activeProject;

	public TestSession session;

	private bool modified;

	private bool saveFullData;

	private bool compressSession;

	private bool skipLayoutSave;

	private CompressionLevel3 compressionLevel;

	private IContainer components;

	private Bar mainBar;

	private BarButtonItem newButton;

	private Bar statusBar;

	private BarStaticItem statusHiddenItem;

	private BarStaticItem deviceItem;

	private BarStaticItem statusItem;

	private BarDockControl barDockControlTop;

	private BarDockControl barDockControlBottom;

	private BarDockControl barDockControlLeft;

	private BarDockControl barDockControlRight;

	private BarButtonItem openButton;

	private BarButtonItem saveButton;

	private Bar helpBar;

	private BarButtonItem helpBarButton;

	private BarSubItem fileMenu;

	private BarButtonItem saveAsButton;

	private BarSubItem viewMenu;

	private BarSubItem testsMenu;

	private BarSubItem helpMenu;

	private BarButtonItem helpButton;

	private BarButtonItem addTestButton;

	private BarButtonItem startButton;

	private BarButtonItem stopButton;

	private BarSubItem extrasMenu;

	private BarButtonItem hiddenHelpButton;

	private BarButtonItem updateButton;

	private BarButtonItem proxyButton;

	private BarButtonItem aboutButton;

	private BarDockingMenuItem dockingMenuItem;

	private BarButtonItem logViewerButton;

	private BarButtonItem unusedViewButton;

	private BarButtonItem accountPanelButton;

	private BarButtonItem extrasFirstButton;

	private BarButtonItem extrasSecondButton;

	internal BarSubItem testMenu;

	private BarWorkspaceMenuItem workspaceMenuItem;

	private WorkspaceManager workspaceManager;

	private SkinBarSubItem skinSubItem;

	private DockManager dockManager;

	private DocumentManager documentManager;

	private TabbedView tabbedView;

	private ToolbarFormControl toolbarFormControl;

	public ToolbarFormManager toolbarManager;

	private BarDockControl barDockControl1;

	private BarDockControl barDockControl2;

	private BarDockControl barDockControl3;

	private BarDockControl barDockControl4;

	private BarStaticItem titleItem;

	private BarButtonItem unusedButton;

	private BarSubItem appearanceMenu;

	private BarSubItem uiModeMenu;

	private BarButtonItem compactModeButton;

	private BarButtonItem normalModeButton;

	private BarButtonItem touchModeButton;

	private SkinBarSubItem secondSkinSubItem;

	private SkinPaletteDropDownButtonItem skinPaletteItem;

	private SkinDropDownButtonItem skinDropDownItem;

	private BarButtonItem accountItem;

	private BarSubItem resetLayoutItem;

	private BarButtonItem importButton;

	private BarButtonItem testSettingsButton;

	private BarButtonItem valueTreeButton;

	private readonly BackgroundWorker worker = new BackgroundWorker();

	/// <summary>
	/// Maps a persisted dock panel ID to the routine that refills that panel after a layout is
	/// loaded. A panel type missing here is dropped on restore.
	/// </summary>
	public Dictionary<Guid, Action<DockPanel>> panelHandlers = new Dictionary<Guid, Action<DockPanel>>
	{
		{ DockPanelHost.ViewId, new Action<DockPanel>(DockPanelHost.Show) },
		{ AccountPanel.PanelId, new Action<DockPanel>(AccountPanel.ShowInPanel) },
		{ LogViewerControl.ViewIdentifier, new Action<DockPanel>(LogViewerControl.CreateDocked) },
		{ ScenarioPanel.PanelId, new Action<DockPanel>(ScenarioPanel.ShowInPanel) },
		{ SequencePanel.qty, new Action<DockPanel>(SequencePanel.ShowIn) }
	};

	/// <summary>
	/// A session exists before InitializeComponent, because handlers wired there may touch it.
	/// </summary>
	public MainForm()
	{
		session = new TestSession(false);
		InitializeComponent();
		Current = this;
		try
		{
			// If proxy settings cannot be applied, the app falls back to a direct connection
			// instead of failing at startup.
			ApplyProxySettings();
		}
		catch (Exception ex)
		{
			DeviceSession.SetSettings(null);
			Logger.LogError(StringResolver.GetString(-1079627534) + ex.Message, ex.StackTrace);
		}
		DeviceConnection.AddStatusChanged(new EventHandler<ProgressKind>(OnDeviceStatusChanged));
		DeviceSession.AddStatusChanged(new EventHandler<EventArgs>(OnConnectionStatusChanged));
		DeviceSession.ValidateLicense();
		ImageRenderer.Initialize();
		worker.DoWork += WorkerDoWork;
		worker.WorkerSupportsCancellation = true;
		DeviceRegistry.AddDeviceRemoved(new EventHandler<DeviceConnection>(OnDeviceRemoved));
		tabbedView.QueryControl += OnQueryControl;
	}

	public override ISite Site
	{
		get
		{
			return base.Site;
		}
		set
		{
			base.Site = value;
			SiteHelper.Register(value);
		}
	}

	public static DeviceConnection GetActiveProject()
	{
		return activeProject;
	}

	private static void SetActiveProject(DeviceConnection project)
	{
		activeProject = project;
	}

	private static void ApplyProxySettings()
	{
		switch (UiSettingsStore.aead.Proxy)
		{
		case ProxyConfig.None:
			DeviceSession.SetSettings(null);
			break;
		case ProxyConfig.Host:
			DeviceSession.SetSettings(new HostProxy(UiSettingsStore.aead.Host, (int)UiSettingsStore.aead.Port, UiSettingsStore.aead.Username));
			break;
		case ProxyConfig.HostWithCredentials:
			DeviceSession.SetSettings(new HostCredentialProxy(UiSettingsStore.aead.Host, (int)UiSettingsStore.aead.Port, UiSettingsStore.aead.Username, UiSettingsStore.aead.Password));
			break;
		case ProxyConfig.Raw:
			DeviceSession.SetSettings(new RawHttpClient(UiSettingsStore.aead.Host, (int)UiSettingsStore.aead.Port, UiSettingsStore.aead.Username, UiSettingsStore.aead.Password));
			break;
		}
	}

	private void OnConnectionStatusChanged(object sender, EventArgs e)
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(RefreshSignIn));
	}

	private static async void RefreshSignIn(MainForm form)
	{
		try
		{
			await SignInService.TrySignInAsync(form.Handle, false);
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	private void OnDeviceStatusChanged(object sender, ProgressKind e)
	{
		session.AssignDeviceToTests();
		RefreshTestMenu();
	}

	/// <summary>
	/// A running session is finished before the device is unregistered, so no run keeps using a
	/// removed device.
	/// </summary>
	private void OnDeviceRemoved(object sender, DeviceConnection device)
	{
		if (session.IsLocked())
		{
			session.FinishRun();
		}
		session.UnregisterDevice(device);
		RefreshTestMenu();
	}

	/// <summary>
	/// Locks out editing and file commands while tests run. Only Stop stays enabled.
	/// ExitRunningState reverses exactly this set.
	/// </summary>
	internal void EnterRunningState()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			addTestButton.Enabled = false;
			startButton.Enabled = false;
			testMenu.Enabled = false;
			stopButton.Enabled = true;
			openButton.Enabled = false;
			newButton.Enabled = false;
			saveAsButton.Enabled = false;
			saveButton.Enabled = false;
		}));
		MarkModified();
		ScenarioPanel.Instance?.SetBusy(true);
		session.SuspendTests();
	}

	internal void ExitRunningState()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			addTestButton.Enabled = true;
			startButton.Enabled = true;
			testMenu.Enabled = true;
			stopButton.Enabled = false;
			openButton.Enabled = true;
			newButton.Enabled = true;
			saveAsButton.Enabled = true;
			saveButton.Enabled = true;
		}));
		ScenarioPanel.Instance?.SetBusy(false);
		session.ResumeTests();
	}

	internal void EnableForm()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			Enabled = true;
		}));
	}

	internal void DisableForm()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			Enabled = false;
		}));
	}

	internal void RefreshTestMenu()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(UpdateTestMenuItems));
	}

	/// <summary>
	/// If the saved layout cannot be loaded, docking and documents are cleared so a clean default
	/// can be built below.
	/// </summary>
	private async void MainFormLoad(object sender, EventArgs e)
	{
		try
		{
			string layoutPath = Path.Combine(DeviceSession.GetDataFolder(), StringResolver.GetString(-1079627484).PadLeft(1, '_'));
			workspaceManager.LoadWorkspaces(layoutPath);
			workspaceManager.ApplyWorkspace(StringResolver.GetString(-1079627466));
		}
		catch (Exception ex)
		{
			dockManager.Clear();
			tabbedView.Documents.Clear();
			Logger.LogError(string.Format(StringResolver.GetString(-1079627579), ex), string.Empty);
		}
		if (ScenarioPanel.Instance == null)
		{
			ScenarioPanel.CreateDocked();
		}
		if (SequencePanel.Instance == null)
		{
			session.Initialize();
		}
		await SignInService.InitializeAsync();
		SignInService.AddStatusHandler(new EventHandler<string>(OnSignInStatus));
		OnSignInStatus(null, SignInService.GetStatusMessage());
		if (await SignInService.TrySignInAsync(Handle, false))
		{
			RefreshLogo();
		}
		DeviceRegistry.StartScanning(Handle);
		AccountPanel.GetCurrent()?.RefreshSessions();
		DockPanelHost.GetInstance()?.Reload();
		// The background loop starts only after sign-in and panel setup have finished.
		worker.RunWorkerAsync();
	}

	/// <summary>
	/// The float size is read before Dock = Fill changes the control's size. Fill-docked panels
	/// become MDI documents.
	/// </summary>
	public static DockPanel AddDockedPanel(Control control, DockingStyle dock, SvgImage image)
	{
		Size floatSize = control.Size;
		control.Dock = DockStyle.Fill;
		DockPanel panel = Current.dockManager.AddPanel(dock);
		panel.Text = control.Text;
		panel.FloatSize = floatSize;
		panel.ControlContainer.Controls.Add(control);
		IChartForm view = control as IChartForm;
		if (view != null)
		{
			panel.ID = view.GetPanelId();
		}
		if (dock == DockingStyle.Fill)
		{
			panel.DockAsMdiDocument();
		}
		if (image != null)
		{
			panel.ImageOptions.SvgImage = image;
		}
		return panel;
	}

	public static BaseDocument AddDocument2(Control control)
	{
		return ((BaseView)Current.tabbedView).AddDocument(control, (string)null);
	}

	public static DockPanel FillDockPanel(DockPanel targetPanel, Control control, SvgImage image)
	{
		control.Dock = DockStyle.Fill;
		targetPanel.Text = control.Text;
		targetPanel.ControlContainer.Controls.Add(control);
		IChartForm view = control as IChartForm;
		if (view != null)
		{
			targetPanel.ID = view.GetPanelId();
		}
		else
		{
			Debugger.Break();
		}
		if (image != null)
		{
			targetPanel.ImageOptions.SvgImage = image;
		}
		return targetPanel;
	}

	private void OnSignInStatus(object sender, string status)
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			if (SignInService.HasCachedResult())
			{
				accountItem.Caption = SignInService.GetStoredToken() + StringResolver.GetString(-1079627410);
			}
			RefreshLogo();
			statusItem.Caption = status;
		}));
	}

	public void RefreshLogo()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(UpdateAccountImage));
	}

	/// <summary>
	/// Polls about every 300 ms until cancelled. An exception in one pass is logged and the loop
	/// keeps going. The tick is captured once per pass, so the refresh sees one consistent time
	/// value.
	/// </summary>
	private void WorkerDoWork(object sender, DoWorkEventArgs e)
	{
		while (!worker.CancellationPending)
		{
			try
			{
				uint tick = (uint)Environment.TickCount;
				session?.StopCurrentTest();
				ValueTreePanel.GetInstance()?.ScheduleRefresh(tick);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
			Thread.Sleep(300);
		}
	}

	/// <summary>
	/// Test forms are closed first so their panels are not captured in the saved layout. After a
	/// layout reset, skipLayoutSave keeps the file just deleted from being written again.
	/// </summary>
	private void MainFormClosing(object sender, FormClosingEventArgs e)
	{
		if (skipLayoutSave)
		{
			return;
		}
		foreach (SlamTestSession test in session.GetTests())
		{
			if (test.TestForm != null)
			{
				((Form)test.TestForm).Close();
			}
		}
		using (FileStream stream = File.Create(Path.Combine(DeviceSession.GetDataFolder(), StringResolver.GetString(-1079627484).PadLeft(1, '_'))))
		{
			// The named workspace is removed before capture so the saved file holds a single copy
			// of it.
			workspaceManager.RemoveWorkspace(StringResolver.GetString(-1079627466));
			workspaceManager.CaptureWorkspace(StringResolver.GetString(-1079627466), true);
			workspaceManager.SaveWorkspaces(stream);
		}
	}

	private void NewSessionClick(object sender, ItemClickEventArgs e)
	{
		if (modified && MessageBox.Show(StringResolver.GetString(-1079627603), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
		{
			return;
		}
		session?.Shutdown();
		session = new TestSession(true);
		ScenarioPanel.Instance?.RequestClear();
		testMenu.ClearLinks();
	}

	private void ImportClick(object sender, ItemClickEventArgs e)
	{
		if (modified && MessageBox.Show(StringResolver.GetString(-1079627603), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
		{
			return;
		}
		session?.Shutdown();
		session = new TestSession(true);
		ScenarioPanel.Instance?.RequestClear();
		testMenu.ClearLinks();
		string fileName = string.Empty;
		using (OpenFileDialog dialog = new OpenFileDialog())
		{
			dialog.Filter = StringResolver.GetString(-1079627666);
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			fileName = dialog.FileName;
		}
		// The import branch depends on the file extension. The comparison ignores case, so
		// ".XML"-style variants match too.
		if (Path.GetExtension(fileName).Equals(StringResolver.GetString(-1079625755), StringComparison.InvariantCultureIgnoreCase))
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the imported file are not
			// fetched.
			document.XmlResolver = null;
			document.LoadXml(File.ReadAllText(fileName));
			using (ResistorBalanceForm balanceForm = new ResistorBalanceForm(document))
			{
				if (balanceForm.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				if (balanceForm.SelectedKey == null)
				{
					return;
				}
				ElectricPotential firstVoltage = balanceForm.ExpectedVoltageDrop;
				ElectricPotential secondVoltage = balanceForm.ExpectedMinimumVoltageLimit;
				ElectricPotential thirdVoltage = balanceForm.ExpectedMaximumVoltageLimit;
				// The new reading is the only channel in a new session, which is why index 0 is
				// used.
				session.GetChannels().Add(new PowerModuleReading());
				session.GetChannels()[0].Tail.SetNominal((decimal)firstVoltage.Volts);
				session.GetChannels()[0].Tail.SetMinimum((decimal)secondVoltage.Volts);
				session.GetChannels()[0].Tail.SetMaximum((decimal)thirdVoltage.Volts);
				List<LSDeviceType> deviceTypes = new List<LSDeviceType>();
				// A device type is kept only when the difference current falls within that
				// device's limit and step bounds. The input current is checked the same way only
				// when it is positive. The output current is checked only when it is positive and
				// larger than the difference current.
				foreach (LSDeviceType deviceType in Enum.GetValues(typeof(LSDeviceType)).Cast<LSDeviceType>())
				{
					if (balanceForm.SumDifferenceCurrent > SlammerDevice3.GetCurrentStepForDevice(deviceType) || balanceForm.SumDifferenceCurrent < SlammerDevice3.GetCurrentLimitForDevice(deviceType))
					{
						continue;
					}
					if (balanceForm.SumInputCurrent > ElectricCurrent.Zero && (balanceForm.SumInputCurrent > SlammerDevice3.GetCurrentStepForDevice(deviceType) || balanceForm.SumInputCurrent < SlammerDevice3.GetCurrentLimitForDevice(deviceType)))
					{
						continue;
					}
					if (balanceForm.SumOutputCurrent > ElectricCurrent.Zero && balanceForm.SumOutputCurrent > balanceForm.SumDifferenceCurrent && (balanceForm.SumOutputCurrent > SlammerDevice3.GetCurrentStepForDevice(deviceType) || balanceForm.SumOutputCurrent < SlammerDevice3.GetCurrentLimitForDevice(deviceType)))
					{
						continue;
					}
					deviceTypes.Add(deviceType);
				}
				// A separate output test is created only when the output current exceeds the
				// difference current. Its sweeps use the output current.
				if (balanceForm.SumOutputCurrent > balanceForm.SumDifferenceCurrent)
				{
					SlamTestSession outputTest = session.AddTest(balanceForm.SelectedKey + StringResolver.GetString(-1079625734), TestMode.Transient);
					foreach (LSDeviceType deviceType in deviceTypes)
					{
						SweepController controller = outputTest.GetOrCreateDeviceTest(TestMode.Transient, deviceType) as SweepController;
						controller.Send(64, deviceType, 1, null);
						controller.CurrentSweep().SetValue(balanceForm.SumOutputCurrent);
						controller.CurrentBaseline().SetValue(balanceForm.SumInputCurrent);
						controller.GetPulseDurationSweep().SetValue(balanceForm.BrushPeriod);
						// Delay is 50 µs, so hold is 2.5 ms minus 0.05 ms, which is 2.45 ms.
						controller.GetDelayTime().SetValue(Duration.FromMicroseconds(50));
						controller.GetHoldTime().SetValue(Duration.FromMilliseconds(2.5) - controller.GetDelayTime().GetValue());
					}
				}
				SlamTestSession test = session.AddTest(balanceForm.SelectedKey ?? string.Empty, TestMode.Transient);
				foreach (LSDeviceType deviceType in deviceTypes)
				{
					SweepController controller = test.GetOrCreateDeviceTest(TestMode.Transient, deviceType) as SweepController;
					controller.Send(64, deviceType, 1, null);
					controller.CurrentSweep().SetValue(balanceForm.SumDifferenceCurrent);
					controller.CurrentBaseline().SetValue(balanceForm.SumInputCurrent);
					controller.GetPulseDurationSweep().SetValue(balanceForm.BrushPeriod);
					// Delay is 1 ms here, so hold is 2.5 − 1 = 1.5 ms. Every pulse window
					// therefore still totals 2.5 ms.
					controller.GetDelayTime().SetValue(Duration.FromMilliseconds(1));
					controller.GetHoldTime().SetValue(Duration.FromMilliseconds(2.5) - controller.GetDelayTime().GetValue());
					controller.GetSampleCount().SetValue(100);
				}
				StringBuilder message = new StringBuilder(StringResolver.GetString(-1079625847) + balanceForm.SelectedKey + StringResolver.GetString(-1079625837));
				foreach (LSDeviceType deviceType in deviceTypes)
				{
					message.Append(string.Format(StringResolver.GetString(-1079625802), deviceType));
				}
				// Each appended device entry ends with a two-character separator. The last one is
				// trimmed, but only when at least one entry exists.
				if (deviceTypes.Count > 0)
				{
					message = message.Remove(message.Length - 2, 2);
				}
				Logger.LogSuccess(message.ToString());
				RebuildTestMenu();
				SequencePanel.Instance?.QueueRefresh();
			}
		}
		else if (Path.GetExtension(fileName).Equals(StringResolver.GetString(-1079654550), StringComparison.InvariantCultureIgnoreCase))
		{
			using (TestSettingsForm settingsForm = new TestSettingsForm())
			{
				settingsForm.LoadSettingsFile(fileName);
				settingsForm.ConfirmSettings();
			}
		}
		else
		{
			MessageBox.Show(StringResolver.GetString(-1079625910), StringResolver.GetString(-1079651664), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	private void OpenClick(object sender, ItemClickEventArgs e)
	{
		if (modified && MessageBox.Show(StringResolver.GetString(-1079627603), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
		{
			return;
		}
		string filePath = string.Empty;
		using (OpenFileDialog dialog = new OpenFileDialog())
		{
			dialog.FilterIndex = 3;
			dialog.Filter = StringResolver.GetString(-1079625897);
			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			filePath = dialog.FileName;
		}
		// The old session is shut down before the new one is created. Reading then happens off the
		// UI thread through the busy indicator.
		session?.Shutdown();
		session = null;
		session = new TestSession(true);
		BusyIndicator.Show(StringResolver.GetString(-1079626002), StringResolver.GetString(-1079626016), () => ReadSession(filePath), -1);
	}

	/// <summary>
	/// Runs under the busy indicator, so UI changes go through the InvokeOnUiThread helpers. The
	/// file starts with a 3-byte header (compress flag, full-data flag, compression level) in the
	/// same order WriteSession writes it. Reordering either side breaks every existing file.
	/// </summary>
	private void ReadSession(string filePath)
	{
		try
		{
			DisableForm();
			using (FileStream stream = File.Open(filePath, FileMode.Open))
			{
				// Any non-zero byte counts as true. Only the bytes 0 and 1 are ever written for
				// these flags.
				compressSession = stream.ReadByte() > 0;
				saveFullData = stream.ReadByte() > 0;
				compressionLevel = (CompressionLevel3)stream.ReadByte();
				if (compressSession)
				{
					// The header bytes were read straight from the raw stream, so decoding starts
					// exactly at the body.
					using (DecodingStream decoding = StreamFactory.CreateAsyncReader(stream, (SharedIndex)null, false, false))
					using (BinaryReader reader = new BinaryReader(decoding))
					{
						if (!session.Deserialize(reader))
						{
							throw new FileFormatException();
						}
					}
				}
				else
				{
					using (BinaryReader reader = new BinaryReader(stream))
					{
						if (!session.Deserialize(reader))
						{
							throw new FileFormatException();
						}
					}
				}
			}
			session.Description = filePath;
			if (string.IsNullOrWhiteSpace(session.GetRunName()))
			{
				session.SetRunName(Path.GetFileNameWithoutExtension(filePath));
			}
			SetSessionName(session.GetRunName());
			RebuildTestMenu();
		}
		catch (Exception ex)
		{
			// On failure the partly read session is thrown away. A fresh empty one is built on the
			// UI thread, so the form never keeps a half-deserialized session.
			Thread.Sleep(TimeSpan.FromSeconds(1.0));
			Logger.LogError(StringResolver.GetString(-1079627398) + ex.Message, string.Empty);
			Logger.LogException(ex);
			ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
			{
				session?.Shutdown();
				session = new TestSession(true);
				RebuildTestMenu();
			}));
		}
		finally
		{
			// These run whether or not the read succeeded, so the form is never left disabled and
			// the busy indicator always closes.
			SequencePanel.Instance?.QueueRefresh();
			EnableForm();
			BusyIndicator.Close();
		}
	}

	private void SaveClick(object sender, ItemClickEventArgs e)
	{
		SaveSession(false);
	}

	private void SaveAsClick(object sender, ItemClickEventArgs e)
	{
		SaveSession(true);
	}

	/// <summary>
	/// Save reuses the path stored in Description. A dialog appears only for Save As or when no
	/// path is known yet.
	/// </summary>
	private void SaveSession(bool saveAs)
	{
		string filePath = session.Description;
		if (saveAs || string.IsNullOrWhiteSpace(filePath))
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = StringResolver.GetString(-1079626097);
				if (dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				filePath = dialog.FileName;
				session.Description = filePath;
				session.SetRunName(Path.GetFileNameWithoutExtension(filePath));
				SetSessionName(session.GetRunName());
				// FilterIndex is 1-based. Index 1 means full data, compressed. Index 2 means full
				// data, uncompressed. Index 3 and above mean reduced data, uncompressed.
				saveFullData = dialog.FilterIndex < 3;
				compressSession = dialog.FilterIndex == 1;
				// If the level dialog is cancelled, the previous compressionLevel stays in effect.
				if (compressSession)
				{
					using (ChoiceDialog choiceDialog = new ChoiceDialog())
					{
						if (choiceDialog.ShowDialog() == DialogResult.OK)
						{
							compressionLevel = choiceDialog.Choice;
						}
					}
				}
			}
		}
		// Each open test form is told to flush before serialization starts, so the file reflects
		// its current state.
		foreach (SlamTestSession test in session.GetTests())
		{
			test.TestForm?.RunPending();
		}
		// The step total passed here is the progress maximum. OpenClick passes -1 because the
		// length of a read is not known in advance.
		BusyIndicator.Show(StringResolver.GetString(-1079626130), StringResolver.GetString(-1079626143), () => WriteSession(filePath), session.SumTestSteps());
	}

	/// <summary>
	/// Mirror of ReadSession. The 3 header bytes go out uncompressed, and only the body after them
	/// passes through the compressed stream.
	/// </summary>
	private void WriteSession(string filePath)
	{
		try
		{
			DisableForm();
			using (FileStream stream = File.Create(filePath))
			{
				// Header order is compress flag, full-data flag, level. ReadSession reads them
				// back in this order.
				stream.Write(new byte[3]
				{
					(byte)(compressSession ? 1 : 0),
					(byte)(saveFullData ? 1 : 0),
					(byte)compressionLevel
				}, 0, 3);
				if (compressSession)
				{
					// The buffer is 262144 bytes (256 KiB). The level is whatever compressionLevel
					// holds at this point.
					RuntimeOptions options = new RuntimeOptions();
					options.SetBufferSize(262144);
					options.SetEnabled(true);
					options.SetHandler(compressionLevel);
					using (CompressedStream compressed = StreamFactory.CreateReader(stream, options, false))
					using (BinaryWriter writer = new BinaryWriter(compressed))
					{
						session.Serialize(writer, saveFullData);
					}
				}
				else
				{
					using (BinaryWriter writer = new BinaryWriter(stream))
					{
						session.Serialize(writer, saveFullData);
					}
				}
			}
			// Only a written file clears the flag; after a failed save the changes still prompt.
			modified = false;
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		finally
		{
			EnableForm();
			BusyIndicator.Close();
		}
	}

	private async void AccountClick(object sender, ItemClickEventArgs e)
	{
		if (!DeviceSession.IsConnected() && !DeviceSession.Connect())
		{
			MessageBox.Show(StringResolver.GetString(-1079651689), StringResolver.GetString(-1079651664), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return;
		}
		if (!SignInService.HasCachedResult())
		{
			await SignInService.TrySignInAsync(Handle, true);
			return;
		}
		RefreshLogo();
		using (TestWindow window = new TestWindow())
		{
			window.ShowDialog();
		}
	}

	private void LogViewerClick(object sender, ItemClickEventArgs e)
	{
		if (LogViewerControl.Current() != null)
		{
			LogViewerControl.Current().Focus();
			return;
		}
		LogViewerControl.Create();
	}

	private void AccountPanelClick(object sender, ItemClickEventArgs e)
	{
		if (AccountPanel.GetCurrent() != null)
		{
			AccountPanel.GetCurrent().Focus();
			return;
		}
		AccountPanel.CreateDocked();
	}

	private void ValueTreeClick(object sender, ItemClickEventArgs e)
	{
		if (ValueTreePanel.GetInstance() != null)
		{
			ValueTreePanel.GetInstance().Focus();
			return;
		}
		ValueTreePanel.CreateDocked();
	}

	private void AddTestClick(object sender, ItemClickEventArgs e)
	{
		ScenarioPanel.Instance?.RequestAdd();
	}

	private void TestSettingsClick(object sender, ItemClickEventArgs e)
	{
		using (TestSettingsForm settingsForm = new TestSettingsForm())
		{
			settingsForm.ShowDialog();
		}
	}

	private void CompactModeClick(object sender, ItemClickEventArgs e)
	{
		WindowsFormsSettings.TouchUIMode = TouchUIMode.False;
		WindowsFormsSettings.CompactUIMode = DefaultBoolean.True;
	}

	private void NormalModeClick(object sender, ItemClickEventArgs e)
	{
		WindowsFormsSettings.TouchUIMode = TouchUIMode.False;
		WindowsFormsSettings.CompactUIMode = DefaultBoolean.False;
	}

	private void TouchModeClick(object sender, ItemClickEventArgs e)
	{
		WindowsFormsSettings.TouchUIMode = TouchUIMode.True;
		WindowsFormsSettings.CompactUIMode = DefaultBoolean.False;
	}

	private void HelpClick(object sender, ItemClickEventArgs e)
	{
		if (StringResolver.GetString(-1079626127) is { Length: > 0 } target) Process.Start(target);
	}

	private void AboutClick(object sender, ItemClickEventArgs e)
	{
		using (AboutForm aboutForm = new AboutForm())
		{
			aboutForm.ShowDialog();
		}
	}

	private void UpdateClick(object sender, ItemClickEventArgs e)
	{
		new UpdateProgressForm().Show();
	}

	/// <summary>
	/// Proxy settings are applied again only when they changed and the user confirms. A failure
	/// falls back to no proxy, and Ping is always called afterwards.
	/// </summary>
	private void ProxySettingsClick(object sender, ItemClickEventArgs e)
	{
		bool settingsChanged;
		using (ProxySettingsForm proxyForm = new ProxySettingsForm())
		{
			if (proxyForm.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			settingsChanged = proxyForm.SettingsChanged;
		}
		if (!settingsChanged || MessageBox.Show(StringResolver.GetString(-1079626179), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
		{
			return;
		}
		try
		{
			ApplyProxySettings();
		}
		catch (Exception)
		{
			Logger.LogError(StringResolver.GetString(-1079626249), string.Empty);
			DeviceSession.SetSettings(null);
		}
		DeviceSession.Ping();
	}

	private void ResetLayoutClick(object sender, ItemClickEventArgs e)
	{
		if (MessageBox.Show(StringResolver.GetString(-1079626349), string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
		{
			return;
		}
		// Deleting the layout file and closing means the next start falls back to the default
		// layout.
		File.Delete(Path.Combine(DeviceSession.GetDataFolder(), StringResolver.GetString(-1079627484).PadLeft(1, '_')));
		skipLayoutSave = true;
		Close();
	}

	/// <summary>
	/// Guard against starting twice. StopRunClick mirrors it and only finishes a run that is
	/// actually locked.
	/// </summary>
	private void StartRunClick(object sender, ItemClickEventArgs e)
	{
		if (session.IsLocked())
		{
			return;
		}
		session.StartRun();
	}

	private void StopRunClick(object sender, ItemClickEventArgs e)
	{
		if (!session.IsLocked())
		{
			return;
		}
		session.FinishRun();
	}

	public void SetSessionName(string name)
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			// An empty name resets the title to the default and clears the modified flag.
			if (string.IsNullOrWhiteSpace(name))
			{
				modified = false;
				Text = StringResolver.GetString(-1079738599);
				titleItem.Caption = Text;
				return;
			}
			Text = StringResolver.GetString(-1079627495) + name;
			titleItem.Caption = Text;
		}));
	}

	public void MarkModified()
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(ApplyModified));
	}

	public void RebuildTestMenu()
	{
		ScenarioPanel.Instance?.ReloadNodes();
		testMenu.ClearLinks();
		foreach (SlamTestSession test in session.GetTests())
		{
			AddTestMenuItem(test);
		}
	}

	/// <summary>
	/// New items start disabled. UpdateTestMenuItems enables an item only when its test is active
	/// and a valid device type is known.
	/// </summary>
	public void AddTestMenuItem(SlamTestSession test)
	{
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			BarButtonItem item = new BarButtonItem(toolbarManager, test.GetSessionName());
			item.ImageOptions.SvgImage = IconResources.gso();
			item.ItemClick += TestMenuItemClick;
			item.Enabled = false;
			item.Name = test.GetSessionId().ToString();
			item.Tag = test;
			testMenu.AddItem(item);
			UpdateTestMenuItems(form);
		}));
	}

	private void TestMenuItemClick(object sender, ItemClickEventArgs e)
	{
		SlamTestSession test = e.Item?.Tag as SlamTestSession;
		if (test == null)
		{
			return;
		}
		session.RunTest(test);
	}

	/// <summary>
	/// The static project is set right away. Only the caption update is sent to the UI thread, and
	/// a null project shows the default caption.
	/// </summary>
	public void ApplyProjectInfo(DeviceConnection project)
	{
		SetActiveProject(project);
		ControlExtensions.InvokeOnUiThread(this, new ControlExtensions.ControlAction<MainForm>(form =>
		{
			deviceItem.Caption = project?.modelCode ?? StringResolver.GetString(-1079769673);
		}));
	}

	/// <summary>
	/// Documents restored from a saved workspace may come back without a control. A blank
	/// placeholder keeps the tabbed view from failing on them.
	/// </summary>
	private void OnQueryControl(object sender, QueryControlEventArgs e)
	{
		if (e.Control == null)
		{
			e.Control = new Control();
		}
	}

	/// <summary>
	/// After a workspace is restored, a panel whose container is empty gets rebuilt by the handler
	/// registered for its ID. A panel with no handler, or one that is still empty afterwards, is
	/// removed. Removal is collected in a list first because dockManager.Panels cannot change
	/// during the loop.
	/// </summary>
	private void OnAfterApplyWorkspace(object sender, EventArgs e)
	{
		List<DockPanel> emptyPanels = new List<DockPanel>();
		foreach (DockPanel panel in dockManager.Panels)
		{
			if (panel.Controls[0].Controls.Count == 0)
			{
				Action<DockPanel> handler;
				if (!panelHandlers.TryGetValue(panel.ID, out handler))
				{
					emptyPanels.Add(panel);
				}
				else
				{
					handler?.Invoke(panel);
				}
			}
			if (panel.Controls[0].Controls.Count == 0)
			{
				emptyPanels.Add(panel);
			}
		}
		foreach (DockPanel panel in emptyPanels)
		{
			dockManager.RemovePanel(panel);
		}
	}

	/// <summary>
	/// For the custom message the window is restored if minimized. TopMost is set to true and then
	/// back to its old value, which brings the window to the front without leaving it topmost.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		if (m.Msg == NativeMethods2.RegisteredMessageId)
		{
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
			}
			bool topMost = TopMost;
			TopMost = true;
			TopMost = topMost;
		}
		base.WndProc(ref m);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
		FadeTransition fadeTransition = new FadeTransition();
		mainBar = new Bar();
		newButton = new BarButtonItem();
		openButton = new BarButtonItem();
		saveButton = new BarButtonItem();
		saveAsButton = new BarButtonItem();
		fileMenu = new BarSubItem();
		importButton = new BarButtonItem();
		viewMenu = new BarSubItem();
		logViewerButton = new BarButtonItem();
		accountPanelButton = new BarButtonItem();
		valueTreeButton = new BarButtonItem();
		unusedViewButton = new BarButtonItem();
		testsMenu = new BarSubItem();
		addTestButton = new BarButtonItem();
		testSettingsButton = new BarButtonItem();
		testMenu = new BarSubItem();
		startButton = new BarButtonItem();
		stopButton = new BarButtonItem();
		dockingMenuItem = new BarDockingMenuItem();
		workspaceMenuItem = new BarWorkspaceMenuItem();
		workspaceManager = new WorkspaceManager(components);
		helpMenu = new BarSubItem();
		helpButton = new BarButtonItem();
		extrasMenu = new BarSubItem();
		extrasFirstButton = new BarButtonItem();
		extrasSecondButton = new BarButtonItem();
		hiddenHelpButton = new BarButtonItem();
		updateButton = new BarButtonItem();
		proxyButton = new BarButtonItem();
		resetLayoutItem = new BarSubItem();
		aboutButton = new BarButtonItem();
		statusBar = new Bar();
		statusHiddenItem = new BarStaticItem();
		deviceItem = new BarStaticItem();
		statusItem = new BarStaticItem();
		helpBar = new Bar();
		helpBarButton = new BarButtonItem();
		barDockControlTop = new BarDockControl();
		toolbarManager = new ToolbarFormManager(components);
		barDockControlBottom = new BarDockControl();
		barDockControlLeft = new BarDockControl();
		barDockControlRight = new BarDockControl();
		barDockControl1 = new BarDockControl();
		barDockControl2 = new BarDockControl();
		barDockControl3 = new BarDockControl();
		barDockControl4 = new BarDockControl();
		dockManager = new DockManager(components);
		skinSubItem = new SkinBarSubItem();
		titleItem = new BarStaticItem();
		appearanceMenu = new BarSubItem();
		uiModeMenu = new BarSubItem();
		compactModeButton = new BarButtonItem();
		normalModeButton = new BarButtonItem();
		touchModeButton = new BarButtonItem();
		skinDropDownItem = new SkinDropDownButtonItem();
		skinPaletteItem = new SkinPaletteDropDownButtonItem();
		secondSkinSubItem = new SkinBarSubItem();
		accountItem = new BarButtonItem();
		documentManager = new DocumentManager(components);
		tabbedView = new TabbedView(components);
		toolbarFormControl = new ToolbarFormControl();
		unusedButton = new BarButtonItem();
		((ISupportInitialize)toolbarManager).BeginInit();
		((ISupportInitialize)dockManager).BeginInit();
		((ISupportInitialize)documentManager).BeginInit();
		((ISupportInitialize)tabbedView).BeginInit();
		((ISupportInitialize)toolbarFormControl).BeginInit();
		SuspendLayout();
		mainBar.BarName = StringResolver.GetString(-1079626415);
		mainBar.DockCol = 0;
		mainBar.DockRow = 0;
		mainBar.DockStyle = BarDockStyle.Top;
		mainBar.LinksPersistInfo.AddRange(new LinkPersistInfo[4]
		{
			new LinkPersistInfo(newButton),
			new LinkPersistInfo(openButton),
			new LinkPersistInfo(saveButton, true),
			new LinkPersistInfo(saveAsButton)
		});
		mainBar.OptionsBar.AllowQuickCustomization = false;
		mainBar.OptionsBar.DisableClose = true;
		mainBar.OptionsBar.DisableCustomization = true;
		mainBar.Text = StringResolver.GetString(-1079626415);
		newButton.Caption = StringResolver.GetString(-1079626394);
		newButton.Id = 3;
		newButton.ImageOptions.SvgImage = IconResources.gqw();
		newButton.Name = StringResolver.GetString(-1079626372);
		newButton.ItemClick += NewSessionClick;
		openButton.Caption = StringResolver.GetString(-1079626488);
		openButton.Id = 4;
		openButton.ImageOptions.SvgImage = IconResources.grb();
		openButton.Name = StringResolver.GetString(-1079626467);
		openButton.ItemClick += OpenClick;
		saveButton.Caption = StringResolver.GetString(-1079652210);
		saveButton.Id = 5;
		saveButton.ImageOptions.SvgImage = IconResources.grs();
		saveButton.Name = StringResolver.GetString(-1079626456);
		saveButton.ItemClick += SaveClick;
		saveAsButton.Caption = StringResolver.GetString(-1079626445);
		saveAsButton.Id = 18;
		saveAsButton.ImageOptions.SvgImage = IconResources.gru();
		saveAsButton.Name = StringResolver.GetString(-1079626555);
		saveAsButton.ItemClick += SaveAsClick;
		fileMenu.Caption = StringResolver.GetString(-1079626415);
		fileMenu.Id = 9;
		fileMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[5]
		{
			new LinkPersistInfo(newButton),
			new LinkPersistInfo(importButton),
			new LinkPersistInfo(openButton),
			new LinkPersistInfo(saveButton, true),
			new LinkPersistInfo(saveAsButton)
		});
		fileMenu.Name = StringResolver.GetString(-1079626514);
		importButton.Caption = StringResolver.GetString(-1079626500);
		importButton.Id = 55;
		importButton.ImageOptions.SvgImage = IconResources.gpz();
		importButton.Name = StringResolver.GetString(-1079626609);
		importButton.ItemClick += ImportClick;
		viewMenu.Caption = StringResolver.GetString(-1079626600);
		viewMenu.Id = 10;
		viewMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[3]
		{
			new LinkPersistInfo(logViewerButton),
			new LinkPersistInfo(accountPanelButton),
			new LinkPersistInfo(valueTreeButton)
		});
		viewMenu.Name = StringResolver.GetString(-1079626579);
		logViewerButton.Caption = StringResolver.GetString(-1079649806);
		logViewerButton.Id = 32;
		logViewerButton.ImageOptions.SvgImage = IconResources.grd();
		logViewerButton.Name = StringResolver.GetString(-1079626565);
		logViewerButton.ItemClick += LogViewerClick;
		accountPanelButton.Caption = StringResolver.GetString(-1079651772);
		accountPanelButton.Id = 35;
		accountPanelButton.ImageOptions.SvgImage = IconResources.gqs();
		accountPanelButton.Name = StringResolver.GetString(-1079626684);
		accountPanelButton.ItemClick += AccountPanelClick;
		valueTreeButton.Caption = StringResolver.GetString(-1079741935);
		valueTreeButton.Id = 57;
		valueTreeButton.ImageOptions.SvgImage = IconResources.gpw();
		valueTreeButton.Name = StringResolver.GetString(-1079626653);
		valueTreeButton.ItemClick += ValueTreeClick;
		unusedViewButton.Caption = StringResolver.GetString(-1079626738);
		unusedViewButton.Id = 33;
		unusedViewButton.ImageOptions.SvgImage = IconResources.gpc();
		unusedViewButton.Name = StringResolver.GetString(-1079626728);
		testsMenu.Caption = StringResolver.GetString(-1079626695);
		testsMenu.Id = 11;
		testsMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[5]
		{
			new LinkPersistInfo(addTestButton, true),
			new LinkPersistInfo(testSettingsButton, true),
			new LinkPersistInfo(testMenu, true),
			new LinkPersistInfo(startButton),
			new LinkPersistInfo(stopButton)
		});
		testsMenu.Name = StringResolver.GetString(-1079624754);
		addTestButton.Caption = StringResolver.GetString(-1079655291);
		addTestButton.Id = 20;
		addTestButton.ImageOptions.SvgImage = IconResources.gow();
		addTestButton.Name = StringResolver.GetString(-1079624740);
		addTestButton.ItemClick += AddTestClick;
		testSettingsButton.Caption = StringResolver.GetString(-1079624732);
		testSettingsButton.Id = 56;
		testSettingsButton.ImageOptions.SvgImage = IconResources.gsq();
		testSettingsButton.Name = StringResolver.GetString(-1079624713);
		testSettingsButton.ItemClick += TestSettingsClick;
		testMenu.Caption = StringResolver.GetString(-1079624823);
		testMenu.Id = 23;
		testMenu.ImageOptions.SvgImage = IconResources.gsd();
		testMenu.Name = StringResolver.GetString(-1079624806);
		startButton.Caption = StringResolver.GetString(-1079624795);
		startButton.Id = 21;
		startButton.ImageOptions.SvgImage = IconResources.grq();
		startButton.Name = StringResolver.GetString(-1079624783);
		startButton.ItemClick += StartRunClick;
		stopButton.Caption = StringResolver.GetString(-1079624870);
		stopButton.Enabled = false;
		stopButton.Id = 24;
		stopButton.ImageOptions.SvgImage = IconResources.gsl();
		stopButton.Name = StringResolver.GetString(-1079624854);
		stopButton.ItemClick += StopRunClick;
		dockingMenuItem.Caption = StringResolver.GetString(-1079624843);
		dockingMenuItem.Id = 31;
		dockingMenuItem.Name = StringResolver.GetString(-1079624952);
		workspaceMenuItem.Caption = StringResolver.GetString(-1079624941);
		workspaceMenuItem.Id = 38;
		workspaceMenuItem.Name = StringResolver.GetString(-1079624922);
		workspaceMenuItem.WorkspaceManager = workspaceManager;
		workspaceManager.AllowTransitionAnimation = DefaultBoolean.False;
		workspaceManager.TargetControl = this;
		workspaceManager.TransitionType = fadeTransition;
		workspaceManager.AfterApplyWorkspace += OnAfterApplyWorkspace;
		helpMenu.Caption = StringResolver.GetString(-1079625010);
		helpMenu.Id = 13;
		helpMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[7]
		{
			new LinkPersistInfo(helpButton, true),
			new LinkPersistInfo(extrasMenu, true),
			new LinkPersistInfo(hiddenHelpButton, true),
			new LinkPersistInfo(updateButton, true),
			new LinkPersistInfo(proxyButton),
			new LinkPersistInfo(resetLayoutItem, true),
			new LinkPersistInfo(aboutButton)
		});
		helpMenu.Name = StringResolver.GetString(-1079625021);
		helpButton.Caption = StringResolver.GetString(-1079625007);
		helpButton.Id = 14;
		helpButton.ImageOptions.SvgImage = IconResources.gsg();
		helpButton.Name = StringResolver.GetString(-1079624991);
		helpButton.ItemClick += HelpClick;
		extrasMenu.Caption = StringResolver.GetString(-1079625077);
		extrasMenu.Id = 27;
		extrasMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[2]
		{
			new LinkPersistInfo(extrasFirstButton),
			new LinkPersistInfo(extrasSecondButton)
		});
		extrasMenu.Name = StringResolver.GetString(-1079625065);
		extrasMenu.Visibility = BarItemVisibility.Never;
		extrasFirstButton.Caption = StringResolver.GetString(-1079625055);
		extrasFirstButton.Id = 36;
		extrasFirstButton.ImageOptions.SvgImage = IconResources.gpt();
		extrasFirstButton.Name = StringResolver.GetString(-1079625142);
		extrasSecondButton.Caption = StringResolver.GetString(-1079625133);
		extrasSecondButton.Id = 37;
		extrasSecondButton.ImageOptions.SvgImage = IconResources.gsy();
		extrasSecondButton.Name = StringResolver.GetString(-1079625093);
		hiddenHelpButton.Caption = StringResolver.GetString(-1079625213);
		hiddenHelpButton.Id = 26;
		hiddenHelpButton.ImageOptions.SvgImage = IconResources.grw();
		hiddenHelpButton.Name = StringResolver.GetString(-1079625198);
		hiddenHelpButton.Visibility = BarItemVisibility.Never;
		updateButton.Caption = StringResolver.GetString(-1079625157);
		updateButton.Id = 28;
		updateButton.ImageOptions.SvgImage = IconResources.gry();
		updateButton.Name = StringResolver.GetString(-1079625277);
		updateButton.Visibility = BarItemVisibility.Never;
		updateButton.ItemClick += UpdateClick;
		proxyButton.Caption = StringResolver.GetString(-1079625241);
		proxyButton.Id = 29;
		proxyButton.ImageOptions.SvgImage = IconResources.gsa();
		proxyButton.Name = StringResolver.GetString(-1079625231);
		proxyButton.ItemClick += ProxySettingsClick;
		resetLayoutItem.AllowDrawArrow = DefaultBoolean.False;
		resetLayoutItem.Caption = StringResolver.GetString(-1079625326);
		resetLayoutItem.Id = 53;
		resetLayoutItem.Name = StringResolver.GetString(-1079625282);
		resetLayoutItem.ItemClick += ResetLayoutClick;
		aboutButton.Caption = StringResolver.GetString(-1079625401);
		aboutButton.Id = 30;
		aboutButton.ImageOptions.SvgImage = IconResources.gsu();
		aboutButton.Name = StringResolver.GetString(-1079625381);
		aboutButton.ItemClick += AboutClick;
		statusBar.BarName = StringResolver.GetString(-1079625371);
		statusBar.CanDockStyle = BarCanDockStyle.Bottom;
		statusBar.DockCol = 0;
		statusBar.DockRow = 0;
		statusBar.DockStyle = BarDockStyle.Bottom;
		statusBar.LinksPersistInfo.AddRange(new LinkPersistInfo[3]
		{
			new LinkPersistInfo(statusHiddenItem),
			new LinkPersistInfo(deviceItem),
			new LinkPersistInfo(statusItem)
		});
		statusBar.OptionsBar.AllowQuickCustomization = false;
		statusBar.OptionsBar.DisableClose = true;
		statusBar.OptionsBar.DisableCustomization = true;
		statusBar.OptionsBar.DrawDragBorder = false;
		statusBar.OptionsBar.UseWholeRow = true;
		statusBar.Text = StringResolver.GetString(-1079625352);
		statusHiddenItem.Caption = StringResolver.GetString(-1079625465);
		statusHiddenItem.Id = 0;
		statusHiddenItem.Name = StringResolver.GetString(-1079625425);
		statusHiddenItem.Visibility = BarItemVisibility.Never;
		deviceItem.Caption = StringResolver.GetString(-1079769673);
		deviceItem.Id = 1;
		deviceItem.ImageOptions.Image = IconResources.gsw();
		deviceItem.Name = StringResolver.GetString(-1079625413);
		deviceItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
		statusItem.Alignment = BarItemLinkAlignment.Right;
		statusItem.Caption = StringResolver.GetString(-1079625508);
		statusItem.Id = 2;
		statusItem.Name = StringResolver.GetString(-1079625490);
		helpBar.BarName = StringResolver.GetString(-1079625010);
		helpBar.DockCol = 1;
		helpBar.DockRow = 0;
		helpBar.DockStyle = BarDockStyle.Top;
		helpBar.LinksPersistInfo.AddRange(new LinkPersistInfo[1]
		{
			new LinkPersistInfo(helpBarButton)
		});
		helpBar.OptionsBar.AllowQuickCustomization = false;
		helpBar.OptionsBar.DisableClose = true;
		helpBar.OptionsBar.DisableCustomization = true;
		helpBar.Text = StringResolver.GetString(-1079625010);
		helpBarButton.Caption = StringResolver.GetString(-1079625010);
		helpBarButton.Id = 8;
		helpBarButton.ImageOptions.SvgImage = IconResources.gsg();
		helpBarButton.Name = StringResolver.GetString(-1079625587);
		helpBarButton.ItemClick += HelpClick;
		barDockControlTop.CausesValidation = false;
		barDockControlTop.Dock = DockStyle.Top;
		barDockControlTop.Location = new Point(0, 31);
		barDockControlTop.Manager = toolbarManager;
		barDockControlTop.Size = new Size(802, 27);
		toolbarManager.AllowCustomization = false;
		toolbarManager.AllowQuickCustomization = false;
		toolbarManager.Bars.AddRange(new Bar[3] { mainBar, statusBar, helpBar });
		toolbarManager.DockControls.Add(barDockControlTop);
		toolbarManager.DockControls.Add(barDockControlBottom);
		toolbarManager.DockControls.Add(barDockControlLeft);
		toolbarManager.DockControls.Add(barDockControlRight);
		toolbarManager.DockControls.Add(barDockControl1);
		toolbarManager.DockControls.Add(barDockControl2);
		toolbarManager.DockControls.Add(barDockControl3);
		toolbarManager.DockControls.Add(barDockControl4);
		toolbarManager.DockManager = dockManager;
		toolbarManager.Form = this;
		toolbarManager.Items.AddRange(new BarItem[44]
		{
			statusHiddenItem, deviceItem, statusItem, newButton, openButton, saveButton, helpBarButton, fileMenu, viewMenu, testsMenu,
			helpMenu, helpButton, saveAsButton, addTestButton, startButton, testMenu, stopButton, hiddenHelpButton, extrasMenu, updateButton,
			proxyButton, aboutButton, dockingMenuItem, logViewerButton, unusedViewButton, accountPanelButton, extrasFirstButton, extrasSecondButton, workspaceMenuItem, skinSubItem,
			titleItem, appearanceMenu, uiModeMenu, compactModeButton, normalModeButton, touchModeButton, secondSkinSubItem, skinPaletteItem, skinDropDownItem, accountItem,
			resetLayoutItem, importButton, testSettingsButton, valueTreeButton
		});
		toolbarManager.MaxItemId = 58;
		toolbarManager.StatusBar = statusBar;
		barDockControlBottom.CausesValidation = false;
		barDockControlBottom.Dock = DockStyle.Bottom;
		barDockControlBottom.Location = new Point(0, 570);
		barDockControlBottom.Manager = toolbarManager;
		barDockControlBottom.Size = new Size(802, 25);
		barDockControlLeft.CausesValidation = false;
		barDockControlLeft.Dock = DockStyle.Left;
		barDockControlLeft.Location = new Point(0, 58);
		barDockControlLeft.Manager = toolbarManager;
		barDockControlLeft.Size = new Size(0, 512);
		barDockControlRight.CausesValidation = false;
		barDockControlRight.Dock = DockStyle.Right;
		barDockControlRight.Location = new Point(802, 58);
		barDockControlRight.Manager = toolbarManager;
		barDockControlRight.Size = new Size(0, 512);
		barDockControl1.CausesValidation = false;
		barDockControl1.Location = new Point(0, 40);
		barDockControl1.Manager = toolbarManager;
		barDockControl1.Size = new Size(774, 0);
		barDockControl2.CausesValidation = false;
		barDockControl2.Location = new Point(0, 581);
		barDockControl2.Manager = toolbarManager;
		barDockControl2.Size = new Size(774, 0);
		barDockControl3.CausesValidation = false;
		barDockControl3.Location = new Point(0, 40);
		barDockControl3.Manager = toolbarManager;
		barDockControl3.Size = new Size(0, 541);
		barDockControl4.CausesValidation = false;
		barDockControl4.Location = new Point(774, 40);
		barDockControl4.Manager = toolbarManager;
		barDockControl4.Size = new Size(0, 541);
		dockManager.DockingOptions.FloatOnDblClick = false;
		dockManager.DockingOptions.SnapMode = SnapMode.All;
		dockManager.Form = this;
		dockManager.MenuManager = toolbarManager;
		dockManager.TopZIndexControls.AddRange(new string[12]
		{
			StringResolver.GetString(-1079625576),
			StringResolver.GetString(-1079625649),
			StringResolver.GetString(-1079625604),
			StringResolver.GetString(-1079625705),
			StringResolver.GetString(-1079625680),
			StringResolver.GetString(-1079623701),
			StringResolver.GetString(-1079623782),
			StringResolver.GetString(-1079623861),
			StringResolver.GetString(-1079623822),
			StringResolver.GetString(-1079623903),
			StringResolver.GetString(-1079623976),
			StringResolver.GetString(-1079624045)
		});
		skinSubItem.Caption = StringResolver.GetString(-1079624102);
		skinSubItem.Id = 39;
		skinSubItem.Name = StringResolver.GetString(-1079624081);
		titleItem.Caption = StringResolver.GetString(-1079738599);
		titleItem.Id = 40;
		titleItem.LeftIndent = 21;
		titleItem.Name = StringResolver.GetString(-1079624070);
		appearanceMenu.Caption = StringResolver.GetString(-1079624180);
		appearanceMenu.Id = 41;
		appearanceMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[3]
		{
			new LinkPersistInfo(uiModeMenu),
			new LinkPersistInfo(skinDropDownItem),
			new LinkPersistInfo(skinPaletteItem)
		});
		appearanceMenu.Name = StringResolver.GetString(-1079624191);
		uiModeMenu.Caption = StringResolver.GetString(-1079624145);
		uiModeMenu.Id = 42;
		uiModeMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[3]
		{
			new LinkPersistInfo(compactModeButton),
			new LinkPersistInfo(normalModeButton),
			new LinkPersistInfo(touchModeButton)
		});
		uiModeMenu.Name = StringResolver.GetString(-1079624159);
		compactModeButton.Caption = StringResolver.GetString(-1079624241);
		compactModeButton.Id = 43;
		compactModeButton.Name = StringResolver.GetString(-1079624255);
		compactModeButton.ItemClick += CompactModeClick;
		normalModeButton.Caption = StringResolver.GetString(-1079624219);
		normalModeButton.Id = 44;
		normalModeButton.Name = StringResolver.GetString(-1079624200);
		normalModeButton.ItemClick += NormalModeClick;
		touchModeButton.Caption = StringResolver.GetString(-1079624291);
		touchModeButton.Id = 45;
		touchModeButton.Name = StringResolver.GetString(-1079624303);
		touchModeButton.ItemClick += TouchModeClick;
		skinDropDownItem.Id = 49;
		skinDropDownItem.Name = StringResolver.GetString(-1079624265);
		skinDropDownItem.Visibility = BarItemVisibility.Never;
		skinPaletteItem.Enabled = false;
		skinPaletteItem.Id = 48;
		skinPaletteItem.Name = StringResolver.GetString(-1079624358);
		secondSkinSubItem.Caption = StringResolver.GetString(-1079624102);
		secondSkinSubItem.Id = 47;
		secondSkinSubItem.Name = StringResolver.GetString(-1079624330);
		accountItem.Alignment = BarItemLinkAlignment.Right;
		accountItem.Caption = StringResolver.GetString(-1079624448);
		accountItem.Id = 52;
		accountItem.ImageOptions.Image = IconResources.gqn();
		accountItem.Name = StringResolver.GetString(-1079624429);
		accountItem.ItemClick += AccountClick;
		documentManager.MdiParent = this;
		documentManager.MenuManager = toolbarManager;
		documentManager.View = tabbedView;
		documentManager.ViewCollection.AddRange(new BaseView[1] { tabbedView });
		toolbarFormControl.Location = new Point(0, 0);
		toolbarFormControl.Manager = toolbarManager;
		toolbarFormControl.Name = StringResolver.GetString(-1079624386);
		toolbarFormControl.Size = new Size(802, 31);
		toolbarFormControl.TabIndex = 5;
		toolbarFormControl.TabStop = false;
		toolbarFormControl.TitleItemLinks.Add(fileMenu);
		toolbarFormControl.TitleItemLinks.Add(viewMenu);
		toolbarFormControl.TitleItemLinks.Add(testsMenu);
		toolbarFormControl.TitleItemLinks.Add(appearanceMenu);
		toolbarFormControl.TitleItemLinks.Add(dockingMenuItem);
		toolbarFormControl.TitleItemLinks.Add(workspaceMenuItem);
		toolbarFormControl.TitleItemLinks.Add(helpMenu);
		toolbarFormControl.TitleItemLinks.Add(titleItem);
		toolbarFormControl.TitleItemLinks.Add(accountItem);
		toolbarFormControl.ToolbarForm = this;
		unusedButton.Caption = StringResolver.GetString(-1079624508);
		unusedButton.Id = 22;
		unusedButton.Name = StringResolver.GetString(-1079624508);
		Appearance.Options.UseFont = true;
		AutoScaleDimensions = new SizeF(96f, 96f);
		AutoScaleMode = AutoScaleMode.Dpi;
		ClientSize = new Size(802, 595);
		Controls.Add(barDockControl3);
		Controls.Add(barDockControl4);
		Controls.Add(barDockControl2);
		Controls.Add(barDockControl1);
		Controls.Add(barDockControlLeft);
		Controls.Add(barDockControlRight);
		Controls.Add(barDockControlBottom);
		Controls.Add(barDockControlTop);
		Controls.Add(toolbarFormControl);
		HelpButton = true;
		IconOptions.SvgImage = IconResources.gqm();
		IsMdiContainer = true;
		MinimumSize = new Size(258, 561);
		Name = StringResolver.GetString(-1079624465);
		ShowText = false;
		Text = StringResolver.GetString(-1079738599);
		ToolbarFormControl = toolbarFormControl;
		FormClosing += MainFormClosing;
		Load += MainFormLoad;
		((ISupportInitialize)toolbarManager).EndInit();
		((ISupportInitialize)dockManager).EndInit();
		((ISupportInitialize)documentManager).EndInit();
		((ISupportInitialize)tabbedView).EndInit();
		((ISupportInitialize)toolbarFormControl).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}

	private void UpdateTestMenuItems(MainForm form)
	{
		for (int i = 0; i < testMenu.ItemLinks.Count; i++)
		{
			BarItem item = testMenu.ItemLinks[i].Item;
			SlamTestSession test = item.Tag as SlamTestSession;
			if (test == null)
			{
				continue;
			}
			item.Enabled = test.IsActive() && session.GetDeviceType() != LSDeviceType.Invalid;
		}
	}

	private void UpdateAccountImage(MainForm form)
	{
		if (SignInService.HasCachedResult())
		{
			Color? foreground = UiSettingsStore.ForegroundColor;
			accountItem.ImageOptions.Image = ImageRenderer.RenderInitials(SignInService.GetStoredToken(), 20, new Size(32, 32), in foreground);
			return;
		}
		accountItem.ImageOptions.Image = IconResources.gqn();
	}

	/// <summary>
	/// The marker is appended only once. The check for '*' in the title keeps repeated calls from
	/// stacking markers.
	/// </summary>
	private void ApplyModified(MainForm form)
	{
		if (!modified && Text.IndexOf('*') == -1)
		{
			Text = Text + StringResolver.GetString(-1079675992);
			titleItem.Caption = Text;
		}
		modified = true;
	}
}
