using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

/// <summary>
/// A dock panel kept in a saved layout; nothing in the menus opens it. It shows the sign-in state
/// like the account panel and reloads it after each sign-in.
/// </summary>
public sealed class DockPanelHost : XtraUserControl, IChartForm
{
	public static Guid ViewId = Guid.Parse("7D2E9F40-1B3C-4A85-8E6D-5C0F3B2A1D97");

	private static DockPanelHost instance;

	private DockPanel dockPanel;

	private LabelControl statusLabel;

	public DockPanelHost()
	{
		statusLabel = new LabelControl { Dock = DockStyle.Top };
		Controls.Add(statusLabel);
	}

	public static DockPanelHost GetInstance()
	{
		return instance;
	}

	public static void Show(DockPanel panel)
	{
		instance = new DockPanelHost();
		instance.dockPanel = panel;
		instance.dockPanel.ClosedPanel += OnPanelClosed;
		MainForm.FillDockPanel(panel, instance, null);
	}

	private static void OnPanelClosed(object sender, DockPanelEventArgs e)
	{
		instance.dockPanel.Dispose();
		instance = null;
	}

	public Guid GetPanelId()
	{
		return ViewId;
	}

	public void Reload()
	{
		this.InvokeOnUiThread(host => statusLabel.Text = SignInService.GetStatusMessage());
	}
}
