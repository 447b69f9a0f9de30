/// <summary>
/// Reports which NavigationTargetKind a command targets.
/// </summary>
internal interface ICommandKind
{
	NavigationTargetKind GetKind();
}
