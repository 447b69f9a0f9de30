using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

/// <summary>
/// Shows the signed-in account and the sign-in state; refreshed after each sign-in.
/// </summary>
public sealed class AccountPanel : XtraUserControl, IChartForm
{
	public static Guid PanelId = Guid.Parse("0C4B8E1A-5F62-4C1E-9D36-2A8F4E7B9C10");

	private static AccountPanel current;

	private DockPanel dockPanel;

	private LabelControl accountLabel;

	private LabelControl statusLabel;

	public AccountPanel()
	{
		accountLabel = new LabelControl { Dock = DockStyle.Top };
		statusLabel = new LabelControl { Dock = DockStyle.Top };
		Controls.Add(statusLabel);
		Controls.Add(accountLabel);
		Text = "Account";
		RefreshSessions();
	}

	public static AccountPanel GetCurrent()
	{
		return current;
	}

	public static AccountPanel CreateDocked()
	{
		current = new AccountPanel();
		current.dockPanel = MainForm.AddDockedPanel(current, DockingStyle.Right, null);
		current.dockPanel.ClosedPanel += OnPanelClosed;
		return current;
	}

	public static void ShowInPanel(DockPanel panel)
	{
		current = new AccountPanel();
		current.dockPanel = panel;
		current.dockPanel.ClosedPanel += OnPanelClosed;
		MainForm.FillDockPanel(panel, current, null);
	}

	private static void OnPanelClosed(object sender, DockPanelEventArgs e)
	{
		current.dockPanel.Dispose();
		current = null;
	}

	public Guid GetPanelId()
	{
		return PanelId;
	}

	public void RefreshSessions()
	{
		this.InvokeOnUiThread(panel =>
		{
			accountLabel.Text = SignInService.HasCachedResult() ? SignInService.GetStoredToken() : string.Empty;
			statusLabel.Text = SignInService.GetStatusMessage();
		});
	}
}
