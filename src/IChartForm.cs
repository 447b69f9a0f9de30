using System;

/// <summary>
/// A view that MainForm docks; its id keys the dock panel in a saved layout.
/// </summary>
public interface IChartForm
{
	Guid GetPanelId();
}
