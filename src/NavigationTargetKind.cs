/// <summary>
/// Navigation target kinds; Custom is value zero and the default.
/// </summary>
internal enum NavigationTargetKind
{
	Custom,
	Url,
	Route,
	View,
	Component,
	Task
}
