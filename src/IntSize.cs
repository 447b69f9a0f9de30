/*
 * Pairs an integer width and height in sequential field order, converts explicitly to and from
 * System.Drawing.Size, and formats both numbers with at least two digits, so 5 by 12 prints 05,
 * 12.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct IntSize {
	public int Width;
	public int Height;

	public IntSize(int width, int height) {
		this.Width = width;
		this.Height = height;
	}

	public static explicit operator System.Drawing.Size(IntSize size) => new System.Drawing.Size((int) size.Width, (int) size.Height);

	public static explicit operator IntSize(System.Drawing.Size size) => new IntSize(size.Width, size.Height);

	public override string ToString() => $"{Width:0#}, {Height:0#}";
}
