/*
 * Adapts Color for animation: Convert rebuilds a color from its packed ARGB value, and ConvertWith
 * blends the alpha, red, green and blue channels separately through Easing.Lerp with one shared
 * amount.
 */
using System;
using System.Drawing;
using CalbeRen;

internal sealed class ColorInterpolator : IObjectConverter
{
	public Type GetTargetType()
	{
		return typeof(Color);
	}

	public object Convert(object value)
	{
		return Color.FromArgb(((Color)value).ToArgb());
	}

	public object ConvertWith(object from, object to, double amount)
	{
		Color color = (Color)from;
		Color color2 = (Color)to;
		return Color.FromArgb(Easing.Lerp(color.A, color2.A, amount), Easing.Lerp(color.R, color2.R, amount), Easing.Lerp(color.G, color2.G, amount), Easing.Lerp(color.B, color2.B, amount));
	}
}
