/// <summary>
/// Tells whether a navigation target kind is anything other than Url.
/// </summary>
internal static class ResourceKindExtensions
{
	public static bool IsNotUrl(this NavigationTargetKind kind)
	{
		return kind != NavigationTargetKind.Url;
	}
}
