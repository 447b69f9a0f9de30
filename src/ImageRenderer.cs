using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>
/// Draws the signed-in account's avatar: the initials of its name in a filled circle.
/// </summary>
internal static class ImageRenderer
{
	private static StringFormat centered;

	/// <summary>
	/// Prepares the text layout the avatars use; called once at start.
	/// </summary>
	internal static void Initialize()
	{
		centered = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
	}

	internal static Image RenderInitials(string text, int fontSize, Size size, in Color? foreground)
	{
		Bitmap image = new Bitmap(size.Width, size.Height);
		string initials = new string((text ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Take(2).Select(word => char.ToUpperInvariant(word[0])).ToArray());
		using (Graphics graphics = Graphics.FromImage(image))
		using (Brush fill = new SolidBrush(foreground ?? SystemColors.Highlight))
		using (Font font = new Font(FontFamily.GenericSansSerif, fontSize, GraphicsUnit.Pixel))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.FillEllipse(fill, 0, 0, size.Width - 1, size.Height - 1);
			graphics.DrawString(initials, font, Brushes.White, new RectangleF(0, 0, size.Width, size.Height), centered);
		}
		return image;
	}
}
