using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using SlamminGUI.Slamming;
using UnitsNet;

/// <summary>
/// The window of one test, shown as a tab document: a mode selector, the views of the test's mode
/// and the rows of its runs (a header row per run, a summary row per sweep step, a row per capture).
/// The runners call the row methods from the device thread; those calls are queued and run on the
/// UI thread by a timer, or at once by RunPending before the session is saved.
/// </summary>
public sealed class MainForm2 : XtraForm
{
	public SlamTestSession session;

	/// <summary>
	/// The run (capture group key) shown in the views; null follows the next run.
	/// </summary>
	public string selectedKey;

	public IEventRouter activeView;
	public IEventRouter detailView;
	private IDataView dataView;
	private TestMode viewMode;
	private string lastKey;
	private readonly Dictionary<string, TreeListNode> runs = new Dictionary<string, TreeListNode>();
	private readonly Dictionary<IDateStamped, TreeListNode> steps = new Dictionary<IDateStamped, TreeListNode>();
	private readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

	private IContainer components;
	private ComboBoxEdit modeSelector;
	private SplitContainerControl splitContainer;
	private SplitContainerControl pageSplit;
	private TreeList rowList;
	private Timer queueTimer;

	public MainForm2(SlamTestSession session)
	{
		this.session = session;
		InitializeComponent();
		Text = session.GetSessionName();
	}

	/// <summary>
	/// The mode's main view; the Delay runner plots into it when it is a ChartPanel.
	/// </summary>
	public Control ActivePanel => activeView as Control;

	/// <summary>
	/// The PulseTrain test's voltage chart (both of its views), emptied as a run starts.
	/// </summary>
	public ElectricPotentialChart MagnitudeView => activeView as ElectricPotentialChart;

	public ElectricPotentialChart PhaseView => detailView as ElectricPotentialChart;

	/// <summary>
	/// True while the views follow the newest run, so new captures are brought into view.
	/// </summary>
	public bool IsOverviewDown() => selectedKey == null || selectedKey == lastKey;

	public void AddHeaderRow(object[] values, string key) => Queue(() =>
	{
		bool follow = IsOverviewDown();
		AddRun(values, key);
		if (follow)
			ShowRun(key);
	});

	public void QueueRowAppend(object[] values, string key) => AddHeaderRow(values, key);

	/// <summary>
	/// Adds the summary row of a sweep step under its run, once per step.
	/// </summary>
	public void UpdateSummaryRow(string key, object[] values, IDateStamped stamp) => Queue(() =>
	{
		if (!steps.ContainsKey(stamp))
			steps[stamp] = rowList.AppendNode(values, Run(key, key), stamp);
	});

	public void AddRequestRow(string key, ActionRequest request) => Queue(() => AddEntry(key, request));

	public void QueueEntryUpdate(string key, ActionRequest request) => AddRequestRow(key, request);

	public void MarkFinished(DateTime start) => QueueRefreshClear();

	/// <summary>
	/// After a run: the selector is enabled again and the run shown is drawn again from all its
	/// captures.
	/// </summary>
	public void QueueRefreshClear() => Queue(() =>
	{
		RebuildModeSelector();
		if (selectedKey != null)
			ShowRun(selectedKey);
	});

	public void QueueUpdateState(bool modified) => Queue(() =>
	{
		if (modified)
			MainForm.Current.MarkModified();
		RebuildViews();
	});

	/// <summary>
	/// Disposes the view pages; they are made again empty, and the next run is followed.
	/// </summary>
	public void DisposePages() => Queue(() =>
	{
		DisposeViews();
		selectedKey = null;
		RebuildViews();
	});

	/// <summary>
	/// Runs the queued row and view updates now, on the UI thread.
	/// </summary>
	public void RunPending()
	{
		while (pending.TryDequeue(out Action action))
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
	}

	public void RebuildModeSelector()
	{
		modeSelector.Properties.Items.Clear();
		modeSelector.Properties.Items.AddRange(Enum.GetValues(typeof(TestMode)).Cast<object>().Skip(1).ToArray());
		modeSelector.EditValue = session.IsActive() ? (object)session.GetTestMode() : null;
		modeSelector.Enabled = !MainForm.Current.session.IsLocked();
	}

	/// <summary>
	/// Makes the mode's views when the mode changed, then sets their limits and planned current, and
	/// shows the run shown before again.
	/// </summary>
	public void RebuildViews()
	{
		RebuildModeSelector();
		if (!session.IsActive())
			return;
		if (activeView == null || viewMode != session.GetTestMode())
			BuildViews(session.GetTestMode());
		ForEachView(view => view.HandleVoltage(session.GetVoltageLevels()));
		PlotPlan();
		if (selectedKey != null)
			ShowRun(selectedKey);
	}

	/// <summary>
	/// The planned current of a Transient test: baseline, then the step for the delay time.
	/// </summary>
	private void PlotPlan()
	{
		if (activeView is ChartPanel chart && session.GetCurrentDevice() is SweepController plan)
			chart.PlotCurrentCurve(ElectricCurrent.Zero, plan.GetCurrentValue(), plan.GetPulseDurationSweep().GetValue(), plan.CurrentSweep().GetValue(), plan.GetDelayValue());
	}

	/// <summary>
	/// Rows are made again from the session's captures, and the newest run is shown.
	/// </summary>
	public void ResetAndRefresh()
	{
		rowList.Nodes.Clear();
		runs.Clear();
		steps.Clear();
		selectedKey = lastKey = null;
		RebuildViews();
		foreach (var group in session.GetCaptureGroups().OrderBy(group => group.Value.Select(pair => pair.Key.Timestamp()).FirstOrDefault()))
		{
			foreach (IReadOnlyCollection<ActionRequest> captures in group.Value.Values)
			{
				foreach (ActionRequest request in captures)
					AddEntry(group.Key, request);
			}
		}
		if (lastKey != null)
			ShowRun(lastKey);
	}

	public void ForwardEntryAt(ActionRequest entry, int index) => ForEachView(view => view.ShowReadings(entry, index));

	public void ForwardEntryAdded(ActionRequest entry) => ForEachView(view => view.HandleReadingAdded(entry));

	public void ForwardEntryRemoved(ActionRequest entry) => ForEachView(view => view.HandleReadingRemoved(entry));

	private void ForEachView(Action<IEventRouter> action)
	{
		action(activeView);
		if (detailView != activeView)
			action(detailView);
	}

	private void Queue(Action action) => pending.Enqueue(action);

	private void BuildViews(TestMode mode)
	{
		DisposeViews();
		switch (mode)
		{
			case TestMode.Transient:
				activeView = new ChartPanel(this);
				detailView = new ElectricPotentialChart(this);
				break;
			case TestMode.PulseTrain:
				activeView = detailView = new ElectricPotentialChart(this);
				break;
			case TestMode.Impedance:
				activeView = new MeasurementChartView(this);
				detailView = new MeasurementChartView(this);
				dataView = new ImpedanceTreeView(this, session, (MeasurementChartView)activeView);
				activeView.ApplyDisplayMode(DisplayMode.Simulation);
				detailView.ApplyDisplayMode(DisplayMode.Actual);
				break;
			default:
				activeView = detailView = new ChartPanel(this);
				break;
		}
		viewMode = mode;
		pageSplit.Panel1.Controls.Add((Control)activeView);
		if (dataView is Control list)
		{
			list.Dock = DockStyle.Left;
			list.Width = splitContainer.Panel1.Width / 3;
			splitContainer.Panel1.Controls.Add(list);
		}
		if (detailView != activeView)
			pageSplit.Panel2.Controls.Add((Control)detailView);
		pageSplit.PanelVisibility = detailView == activeView ? SplitPanelVisibility.Panel1 : SplitPanelVisibility.Both;
	}

	private void DisposeViews()
	{
		foreach (Control view in new object[] { activeView, detailView, dataView }.OfType<Control>().Distinct().ToArray())
			view.Dispose();
		activeView = detailView = null;
		dataView = null;
	}

	private TreeListNode AddRun(object[] values, string key)
	{
		lastKey = key;
		return runs[key] = rowList.AppendNode(values, null, key);
	}

	private TreeListNode Run(string key, string text) => runs.TryGetValue(key, out TreeListNode run) ? run : AddRun(new object[] { text }, key);

	/// <summary>
	/// A capture's row goes under its step's summary row, else under its run; the run shown also
	/// gets the capture in its views.
	/// </summary>
	private void AddEntry(string key, ActionRequest request)
	{
		TreeListNode run = Run(request.RunId, key);
		rowList.AppendNode(new object[] { request.Sequence }, steps.TryGetValue(request.Stamp, out TreeListNode step) ? step : run, request);
		if (request.RunId != selectedKey)
			return;
		activeView.HandleReadingUpdated(request);
		if (dataView != null)
			dataView.AppendTouchStone(run, request);
		else
			ForwardEntryAt(request, -1);
	}

	/// <summary>
	/// Shows a run: its row is checked, the views are emptied, then get the plan, the run's captures
	/// in the list and its last capture in the charts.
	/// </summary>
	private void ShowRun(string key)
	{
		selectedKey = key;
		foreach (TreeListNode node in rowList.Nodes)
			node.Checked = key.Equals(node.Tag);
		ForEachView(view => view.BindDataSource());
		PlotPlan();
		if (dataView != null)
		{
			dataView.StartTreeUpdate();
			dataView.ClearTree();
			dataView.ApplyCheckedSelection(rowList.Nodes);
			dataView.FinishTreeUpdate();
		}
		ForwardEntryAt(session.GetCaptureGroups().TryGetValue(key, out var group) ? group.Values.LastOrDefault()?.LastOrDefault() : null, -1);
	}

	private void OnRowFocused(object sender, FocusedNodeChangedEventArgs e)
	{
		object tag = e.Node?.Tag;
		ActionRequest request = tag as ActionRequest ?? (tag is IDateStamped stamp ? session.GetCaptureGroups().Values.Select(group => group[stamp].FirstOrDefault()).FirstOrDefault(entry => entry != null) : null);
		string key = tag as string ?? request?.RunId;
		if (key != null && key != selectedKey)
			ShowRun(key);
		if (request != null)
			ForwardEntryAt(request, -1);
	}

	/// <summary>
	/// A mode chosen for the test makes it active with that mode's device test and views.
	/// </summary>
	private void OnModeSelected(object sender, EventArgs e)
	{
		if (!(modeSelector.EditValue is TestMode mode) || (session.IsActive() && mode == session.GetTestMode()))
			return;
		session.ClearDeviceTests();
		session.ApplyTestMode(mode);
		session.SetIsActive(true);
		session.ApplyDeviceInfo(MainForm.Current.session.GetActiveDevice());
		MainForm.Current.MarkModified();
		MainForm.Current.RefreshTestMenu();
		ScenarioPanel.Instance?.RequestRefresh();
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
		modeSelector = new ComboBoxEdit();
		splitContainer = new SplitContainerControl();
		pageSplit = new SplitContainerControl();
		rowList = new TreeList();
		queueTimer = new Timer(components);
		((ISupportInitialize)splitContainer).BeginInit();
		((ISupportInitialize)pageSplit).BeginInit();
		((ISupportInitialize)rowList).BeginInit();
		SuspendLayout();
		// 
		// modeSelector
		// 
		modeSelector.Dock = DockStyle.Top;
		modeSelector.Name = "modeSelector";
		modeSelector.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
		modeSelector.TabIndex = 0;
		modeSelector.SelectedIndexChanged += OnModeSelected;
		// 
		// splitContainer
		// 
		splitContainer.Dock = DockStyle.Fill;
		splitContainer.FixedPanel = SplitFixedPanel.Panel2;
		splitContainer.Horizontal = false;
		splitContainer.Name = "splitContainer";
		splitContainer.Panel1.Controls.Add(pageSplit);
		splitContainer.Panel2.Controls.Add(rowList);
		splitContainer.SplitterPosition = 180;
		splitContainer.TabIndex = 1;
		// 
		// pageSplit
		// 
		pageSplit.Dock = DockStyle.Fill;
		pageSplit.Name = "pageSplit";
		pageSplit.Resize += (sender, e) => pageSplit.SplitterPosition = pageSplit.Width / 2;
		// 
		// rowList
		// 
		rowList.Columns.AddRange(Enumerable.Range(0, 6).Select(index => new TreeListColumn { Visible = true, VisibleIndex = index }).ToArray());
		rowList.Dock = DockStyle.Fill;
		rowList.Name = "rowList";
		rowList.OptionsBehavior.Editable = false;
		rowList.FocusedNodeChanged += OnRowFocused;
		// 
		// queueTimer
		// 
		queueTimer.Enabled = true;
		queueTimer.Interval = 100;
		queueTimer.Tick += (sender, e) => RunPending();
		// 
		// MainForm2
		// 
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new System.Drawing.Size(1000, 640);
		Controls.Add(splitContainer);
		Controls.Add(modeSelector);
		Name = "MainForm2";
		((ISupportInitialize)splitContainer).EndInit();
		((ISupportInitialize)pageSplit).EndInit();
		((ISupportInitialize)rowList).EndInit();
		ResumeLayout(false);
	}
}
