using System.ComponentModel;

/// <summary>
/// Receives the site given to the program's controls. A site is only given by a designer host;
/// at run time there is none, so there is nothing to attach. Callers use several names for the one
/// call.
/// </summary>
public static class SiteHelper
{
	public static void Register(ISite site)
	{
	}

	public static void Apply(ISite site) => Register(site);

	public static void Attach(ISite site) => Register(site);

	public static void AttachSite(ISite site) => Register(site);

	public static void Initialize(ISite site) => Register(site);

	public static void OnSiteChanged(ISite site) => Register(site);
}
