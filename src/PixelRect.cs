/*
 * Stores a rectangle as its four edges, left X, top Y, Right and Bottom, and derives width, height
 * and size from them. The left and top setters shift the opposite edge too so the size is kept,
 * while the width and height setters move only Right or Bottom. It converts both ways with
 * System.Drawing.Rectangle, and equality, hashing and Clone go through edge comparison or that
 * conversion. Both GrowToInclude methods and TryIntersect keep the larger left and top and the
 * smaller right and bottom, which gives the overlap of two rectangles.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
internal partial struct PixelRect
{
    public int X;
    public int Y;
    public int Right;
    public int Bottom;

    public PixelRect(int left, int top, int right, int bottom)
    {
        X = left;
        Y = top;
        Right = right;
        Bottom = bottom;
    }

    public static readonly PixelRect Empty = new PixelRect(0, 0, 0, 0);

    public int GetLeft() => X;

    public void SetLeft(int left)
    {
        // Example: X 10, Right 30 (width 20); SetLeft(5) subtracts 5 from Right, giving X 5, Right
        // 25, width still 20.
        Right -= X - left;
        X = left;
    }

    public int GetTop() => Y;

    public void SetTop(int top)
    {
        Bottom -= Y - top;
        Y = top;
    }

    public int GetHeight() => Bottom - Y;

    public void SetHeight(int height) => Bottom = height + Y;

    public int GetWidth() => Right - X;

    public void SetWidth(int width) => Right = width + X;

    public System.Drawing.Point Location() => new System.Drawing.Point(X, Y);

    public void SetLocation(System.Drawing.Point value)
    {
        SetLeft(value.X);
        SetTop(value.Y);
    }

    public System.Drawing.Size Size() => new System.Drawing.Size(GetWidth(), GetHeight());

    public void SetSize(System.Drawing.Size value)
    {
        SetWidth(value.Width);
        SetHeight(value.Height);
    }

    public static implicit operator System.Drawing.Rectangle(PixelRect value) =>
        new System.Drawing.Rectangle(value.X, value.Y, value.GetWidth(), value.GetHeight());

    public static implicit operator PixelRect(System.Drawing.Rectangle value) =>
        new PixelRect(value);

    public static bool operator ==(PixelRect left, PixelRect right) => left.IsSameAs(right);

    public static bool operator !=(PixelRect left, PixelRect right) => !left.IsSameAs(right);

    public int Area() => (Right - X) * (Bottom - Y);

    public bool Contains(PixelRect rect) => rect.X >= X && rect.Y >= Y && Right >= rect.Right && Bottom >= rect.Bottom;

    public bool IsSameAs(PixelRect rect) => rect.X == X && rect.Y == Y && Right == rect.Right && Bottom == rect.Bottom;

    /// <summary>
    /// The comparisons are inclusive, so rectangles that only share an edge still count as
    /// intersecting.
    /// </summary>
    public bool IntersectsWith(PixelRect rect) => Right >= rect.X && Bottom >= rect.Y && X <= rect.Right && Y <= rect.Bottom;

    public override bool Equals(object obj) => obj is PixelRect rectangle && IsSameAs(rectangle) || obj is System.Drawing.Rectangle drawingRect && IsSameAs(new PixelRect(drawingRect));

    public PixelRect Clone() => new PixelRect((System.Drawing.Rectangle)this);

    public void CopyFrom(PixelRect r)
    {
        X = r.X;
        Y = r.Y;
        Right = r.Right;
        Bottom = r.Bottom;
    }

    public void SetPositionMirrored(int left, int top, bool mirror)
    {
        if (mirror)
        {
            // Mirroring negates both horizontal edges and swaps them to keep X at most Right. For
            // example, X 10, Right 30 becomes X -30, Right -10 with the same width, before the
            // move to (left, top).
            int x1 = -X;
            int right1 = -Right;
            Right = x1;
            X = right1;
        }
        SetLeft(left);
        SetTop(top);
    }

    /// <summary>
    /// Uses the same inclusive test as IntersectsWith. On overlap it writes the overlap into a and
    /// leaves this unchanged; otherwise a is not touched. Example: this (0,0,10,10) and b
    /// (5,5,20,20) give a = (5,5,10,10).
    /// </summary>
    public bool TryIntersect(ref PixelRect a, PixelRect b)
    {
        if (Right >= b.X && Bottom >= b.Y && X <= b.Right && Y <= b.Bottom)
        {
            GrowToInclude(ref a, b);
            return true;
        }
        return false;
    }

    public void GrowToInclude(PixelRect value)
    {
        if (value.X >= X)
        {
            X = value.X;
        }

        if (value.Y >= Y)
        {
            Y = value.Y;
        }

        if (Right >= value.Right)
        {
            Right = value.Right;
        }

        if (Bottom >= value.Bottom)
        {
            Bottom = value.Bottom;
        }
    }

    public void GrowToInclude(ref PixelRect result, PixelRect value)
    {
        result.X = value.X >= X ? value.X : X;

        result.Y = value.Y >= Y ? value.Y : Y;

        result.Right = Right >= value.Right ? value.Right : Right;

        result.Bottom = Bottom >= value.Bottom ? value.Bottom : Bottom;
    }

    public void SetCorners(int x1, int y1, int x2, int y2)
    {
        // Orders each pair so X is at most Right and Y at most Bottom, whichever corner is passed
        // first.
        if (x1 >= x2)
        {
            X = x2;
            Right = x1;
        }
        else
        {
            X = x1;
            Right = x2;
        }
        if (y1 >= y2)
        {
            Y = y2;
            Bottom = y1;
            return;
        }
        Y = y1;
        Bottom = y2;
    }

    public override int GetHashCode() => ((System.Drawing.Rectangle)this).GetHashCode();

    public override string ToString() => string.Format(StringResolver.GetString(-1079748748), X, Y, Right, Bottom);
}
