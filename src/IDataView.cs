using DevExpress.XtraTreeList.Nodes;

/// <summary>
/// A list of a test's captures beside its charts. Every call may come from any thread.
/// </summary>
public interface IDataView
{
	void AppendTouchStone(TreeListNode node, ActionRequest entry);

	void StartTreeUpdate();

	void ClearTree();

	void FinishTreeUpdate();

	/// <summary>
	/// Lists the captures of the run whose row is checked.
	/// </summary>
	void ApplyCheckedSelection(TreeListNodes nodes);
}
