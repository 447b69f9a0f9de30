using System.Drawing;

using DevExpress.Utils;
using DevExpress.Utils.Design;
using DevExpress.Utils.Svg;

public static class SvgIconExtensions {
    /// <summary>
    /// Renders the SVG at the requested size with the given palette and converts the bitmap to an
    /// icon; the bitmap is disposed afterwards.
    /// </summary>
    public static Icon ToIcon(this SvgImage i, Size size, ISvgPaletteProvider paletteProvider) {
        using (Image sourceImage = new SvgBitmap(i).Render(size, paletteProvider, DefaultBoolean.Default, DefaultBoolean.Default))
            return sourceImage.ToIcon();
    }
}
