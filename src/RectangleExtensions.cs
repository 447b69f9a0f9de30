using System.Drawing;

internal static class RectangleExtensions {
    public static bool IntersectsWith(this Rectangle rect, int x, int y, int width, int height) {
        // Strict comparisons: rectangles that only share an edge do not intersect.
        return x < rect.X + rect.Width && rect.X < x + width && y < rect.Y + rect.Height && rect.Y < y + height;
    }

    public static bool IntersectsWith(this Rectangle rect, uint x, uint y, uint width, uint height) {
        // Mixing uint and int widens to long, so negative rectangle coordinates compare correctly
        // and nothing wraps around.
        return x < rect.X + rect.Width && rect.X < x + width && y < rect.Y + rect.Height && rect.Y < y + height;
    }

    /// <summary>
    /// Right and Bottom are exclusive edges, yet they are allowed here: a 10-wide rectangle at X 0
    /// clamps x into 0..10.
    /// </summary>
    public static Point ClampPoint(this Rectangle rect, int x, int y) {
        if (x < rect.Left)
            x = rect.Left;
        if (x > rect.Right)
            x = rect.Right;
        if (y < rect.Top)
            y = rect.Top;
        if (y > rect.Bottom)
            y = rect.Bottom;
        return new Point(x, y);
    }

    public static Rectangle Inflate(this Rectangle rect, int amount) {
        // Grows every side by the amount; amount 2 on (0,0,10,10) gives (-2,-2,14,14). A negative
        // amount shrinks it.
        return new Rectangle(rect.X - amount, rect.Y - amount, rect.Width + amount * 2, rect.Height + amount * 2);
    }

    public static Rectangle Offset(this Rectangle rect, Point offset) {
        return Offset(rect, offset.X, offset.Y);
    }

    public static Rectangle Offset(this Rectangle rect, int offset) {
        return Offset(rect, offset, offset);
    }

    public static Rectangle Offset(this Rectangle rect, int dx, int dy) {
        // Moves the rectangle and keeps its size.
        return new Rectangle(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
    }

    public static Rectangle Resize(this Rectangle rect, int delta) {
        return Resize(rect, delta, delta);
    }

    public static Rectangle Resize(this Rectangle rect, int dWidth, int dHeight) {
        // Changes only the size; the top-left corner stays where it is.
        return new Rectangle(rect.X, rect.Y, rect.Width + dWidth, rect.Height + dHeight);
    }

    public static Point Center(this Rectangle rect) {
        // Uses integer division, so odd sizes round toward zero: width 5 at X 0 gives center X 2.
        return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
    }
}
