using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Lists the session's named values (TestSession.Sessions) with their current values. The main
/// window's worker loop asks for a refresh about every 300 ms.
/// </summary>
public sealed class ValueTreePanel : XtraUserControl
{
	private static ValueTreePanel instance;

	private DockPanel dockPanel;

	private ExplorerThemedTreeView valueTree;

	private int refreshing;

	public ValueTreePanel()
	{
		valueTree = new ExplorerThemedTreeView();
		valueTree.Dock = DockStyle.Fill;
		Controls.Add(valueTree);
		Text = "Values";
	}

	public static ValueTreePanel GetInstance()
	{
		return instance;
	}

	public static ValueTreePanel CreateDocked()
	{
		instance = new ValueTreePanel();
		instance.dockPanel = MainForm.AddDockedPanel(instance, DockingStyle.Right, null);
		instance.dockPanel.ClosedPanel += OnPanelClosed;
		return instance;
	}

	private static void OnPanelClosed(object sender, DockPanelEventArgs e)
	{
		instance.dockPanel.Dispose();
		instance = null;
	}

	/// <summary>
	/// Called from the worker thread; the tree is updated on the UI thread, and a refresh that is
	/// still queued makes this call do nothing.
	/// </summary>
	public void ScheduleRefresh(uint tick)
	{
		if (!IsHandleCreated || System.Threading.Interlocked.Exchange(ref refreshing, 1) == 1)
		{
			return;
		}
		BeginInvoke(new Action(() =>
		{
			RefreshValues();
			refreshing = 0;
		}));
	}

	private void RefreshValues()
	{
		TestSession session = MainForm.Current.session;
		if (session == null)
		{
			return;
		}
		SortedDictionary<string, ValueSource> values = new SortedDictionary<string, ValueSource>(session.Sessions);
		valueTree.BeginUpdate();
		while (valueTree.Nodes.Count > values.Count)
		{
			valueTree.Nodes.RemoveAt(valueTree.Nodes.Count - 1);
		}
		int index = 0;
		foreach (KeyValuePair<string, ValueSource> value in values)
		{
			string text = value.Key + " = " + value.Value.GetValue();
			if (index < valueTree.Nodes.Count)
			{
				valueTree.Nodes[index].Text = text;
			}
			else
			{
				valueTree.Nodes.Add(text);
			}
			index++;
		}
		valueTree.EndUpdate();
	}
}
