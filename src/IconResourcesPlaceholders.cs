using System.Drawing;
using System.Resources;
using DevExpress.Utils.Svg;

/// <summary>
/// The icons the program asks for. The icon resources are not in this build, so each getter gives a
/// blank placeholder image.
/// </summary>
internal sealed partial class IconResources
{
	private static object GetObjectOrNull(string name)
	{
		try
		{
			return GetResourceManager().GetObject(name, resourceCulture);
		}
		catch (MissingManifestResourceException)
		{
			return null;
		}
	}

	private static Bitmap Blank() => new Bitmap(16, 16);

	private static SvgImage BlankSvg() => new SvgImage();

	internal static string GetVersionString() => AboutForm.AssemblyVersion();

	internal static SvgImage gso() => BlankSvg();
	internal static SvgImage gqw() => BlankSvg();
	internal static SvgImage grb() => BlankSvg();
	internal static SvgImage grs() => BlankSvg();
	internal static SvgImage gru() => BlankSvg();
	internal static SvgImage gpz() => BlankSvg();
	internal static SvgImage grd() => BlankSvg();
	internal static SvgImage gqs() => BlankSvg();
	internal static SvgImage gpw() => BlankSvg();
	internal static SvgImage gpc() => BlankSvg();
	internal static SvgImage gow() => BlankSvg();
	internal static SvgImage gsq() => BlankSvg();
	internal static SvgImage gsd() => BlankSvg();
	internal static SvgImage grq() => BlankSvg();
	internal static SvgImage gsl() => BlankSvg();
	internal static SvgImage gsg() => BlankSvg();
	internal static SvgImage gpt() => BlankSvg();
	internal static SvgImage gsy() => BlankSvg();
	internal static SvgImage grw() => BlankSvg();
	internal static SvgImage gry() => BlankSvg();
	internal static SvgImage gsa() => BlankSvg();
	internal static SvgImage gsu() => BlankSvg();
	internal static SvgImage gqm() => BlankSvg();
	internal static SvgImage gqj() => BlankSvg();
	internal static SvgImage grf() => BlankSvg();
	internal static SvgImage grj() => BlankSvg();
	internal static SvgImage grm() => BlankSvg();
	internal static SvgImage gpk() => BlankSvg();
	internal static SvgImage gsv() => BlankSvg();
	internal static SvgImage gss() => BlankSvg();
	internal static SvgImage grg() => BlankSvg();
	internal static SvgImage gpx() => BlankSvg();
	internal static SvgImage gpm() => BlankSvg();
	internal static SvgImage LogSvg() => BlankSvg();
	internal static SvgImage AutoScroll() => BlankSvg();
	internal static SvgImage GetFormIcon() => BlankSvg();
	internal static Bitmap gsw() => Blank();
	internal static Bitmap gqn() => Blank();
	internal static Bitmap Clear() => Blank();
	internal static Bitmap WordWrap() => Blank();
	internal static Bitmap GetLogo() => Blank();
	internal static Bitmap GetPlotIcon() => Blank();
	internal static Bitmap GetSaveIcon() => Blank();
	internal static Bitmap GetCopyIcon() => Blank();
	internal static Bitmap GetRemoveIcon() => Blank();
	internal static Bitmap StatList => Blank();
	internal static Bitmap StatList1 => Blank();
	internal static Bitmap StatList2 => Blank();
	internal static Bitmap StatList3 => Blank();
	internal static Bitmap StatList4 => Blank();
	internal static Bitmap StatList5 => Blank();
	internal static Bitmap StatList6 => Blank();
}
