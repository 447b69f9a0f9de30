using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

/// <summary>
/// The session's dock of instruments and channels: the device list (DeviceTreeView), where
/// double-clicking an instrument opens it for the session's tests, above a tab per channel of the
/// session with its CellLimitsPanel. The session reaches it as its DeviceRegistry.
/// </summary>
public sealed class SequencePanel : XtraUserControl, IChartForm
{
	public static SequencePanel Instance;

	public static Guid qty = Guid.Parse("6E2B4F0D-93A7-4C58-B1D2-7F3A9C05E814");

	private readonly TestSession session;

	private readonly DeviceTreeView deviceTreeView;

	private readonly XtraTabControl channelTabs;

	private DockPanel dockPanel;

	private DeviceConnection checkedItem;

	private SequencePanel(TestSession session)
	{
		this.session = session;
		deviceTreeView = new DeviceTreeView { Dock = DockStyle.Fill };
		channelTabs = new XtraTabControl { Dock = DockStyle.Fill };
		SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
		split.Panel1.Controls.Add(deviceTreeView);
		split.Panel2.Controls.Add(channelTabs);
		Controls.Add(split);
		Text = "Devices";
		deviceTreeView.AddDeviceActivatedHandler(OnDeviceActivated);
		session.SetDeviceRegistry(this);
	}

	public static SequencePanel Create(TestSession session)
	{
		Instance = new SequencePanel(session);
		Instance.SetDockPanel(MainForm.AddDockedPanel(Instance, DockingStyle.Right, null));
		return Instance;
	}

	public static void ShowIn(DockPanel panel)
	{
		Instance = new SequencePanel(MainForm.Current.session);
		Instance.SetDockPanel(panel);
		MainForm.FillDockPanel(panel, Instance, null);
	}

	/// <summary>
	/// The close button is hidden, as the session needs the panel while it lives.
	/// </summary>
	private void SetDockPanel(DockPanel panel)
	{
		dockPanel = panel;
		dockPanel.Options.ShowCloseButton = false;
		dockPanel.ClosedPanel += (sender, e) => RequestClose();
	}

	public Guid GetPanelId()
	{
		return qty;
	}

	/// <summary>
	/// Rebuilds the channel tabs from the session's channels, each a CellLimitsPanel with the
	/// channel's readings and voltage limits and the open instrument's state.
	/// </summary>
	public void QueueRefresh()
	{
		ControlExtensions.InvokeOnUiThread(this, panel =>
		{
			session.UnsubscribeChannels();
			foreach (PowerModuleReading reading in session.GetChannels())
			{
				CellLimitsPanel limits = new CellLimitsPanel { Dock = DockStyle.Fill };
				limits.LoadDevice(session, reading);
				limits.RefreshEditors(checkedItem);
				XtraTabPage page = new XtraTabPage { Text = reading.GetDeviceName() };
				page.Controls.Add(limits);
				channelTabs.TabPages.Add(page);
				session.GetChannelBindings().Add(limits);
			}
			// With no instrument open (a session just opened), the tests keep the settings they hold.
			if (checkedItem != null)
				session.SubscribeChannelEvents(checkedItem);
		});
	}

	public void RequestClose()
	{
		ControlExtensions.InvokeOnUiThread(this, panel =>
		{
			dockPanel?.Dispose();
			if (Instance == this)
				Instance = null;
		});
	}

	/// <summary>
	/// Opens the instrument for the session's tests (TestSession.TryActivateDevice); false when it
	/// is open already or the session cannot take it.
	/// </summary>
	public bool TryOpen(DeviceConnection device)
	{
		if (session.HasDevice(device.modelCode) || !session.TryActivateDevice(device))
			return false;
		checkedItem = device;
		return true;
	}

	/// <summary>
	/// The instrument last opened; the session's tests run on it.
	/// </summary>
	public DeviceConnection GetCheckedItem()
	{
		return checkedItem;
	}

	public void RemoveItem(DeviceConnection device)
	{
		if (checkedItem == device)
			checkedItem = null;
	}

	public void RemoveTab(CellLimitsPanel binding)
	{
		ControlExtensions.InvokeOnUiThread(this, panel =>
		{
			XtraTabPage page = binding.Parent as XtraTabPage;
			channelTabs.TabPages.Remove(page);
			page?.Dispose();
		});
	}

	/// <summary>
	/// A double-clicked instrument is registered with the session; the Tests menu then follows its
	/// device type.
	/// </summary>
	private void OnDeviceActivated(object sender, DeviceConnection device)
	{
		session.RegisterDevice(device);
		MainForm.Current.RefreshTestMenu();
	}
}
