using System.Reflection;

internal sealed class BindingNode {
    private string _labelText;
    private bool _cache;
    private MemberInfo _memberInfo;
    private EmitOptions _binding;

    public BindingNode(MemberInfo m, EmitOptions b) {
        SetMemberInfo(m);
        SetOwner(b);
    }

    public string GetName() => _labelText;
    /// <summary>
    /// Setting the name also pushes it as the legend text pattern to every chart of the owner.
    /// </summary>
    public void SetName(string value) {
        _labelText = value;
        foreach (IValueWriter chart in GetOwner().GetCharts())
            chart.GetSeriesManager().GetSeries().SetLegendTextPattern(value);
        // When recursive, each panel member takes this name as a prefix; a member with no name
        // takes this name alone.
        if (IsRecursive()) {
            foreach (MemberAttributeBuilder panel in GetOwner().GetPanels()) {
                panel.GetMember().SetName(panel.GetMember().GetName() == null ? value : value + panel.GetMember().GetName());
            }
        }
    }
    public bool IsRecursive() => _cache;
    public void SetRecursive(bool value) => _cache = value;
    public MemberInfo GetMemberInfo() => _memberInfo;
    private void SetMemberInfo(MemberInfo value) => _memberInfo = value;
    public EmitOptions GetOwner() => _binding;
    private void SetOwner(EmitOptions value) => _binding = value;
}
