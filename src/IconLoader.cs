using System.Drawing;

internal static class IconLoader
{
	/// <summary>
	/// A window icon drawn from the bitmap.
	/// </summary>
	public static Icon FromBitmap(Bitmap bitmap)
	{
		return Icon.FromHandle(bitmap.GetHicon());
	}
}
