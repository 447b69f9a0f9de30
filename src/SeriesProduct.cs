using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Polynomial interpolation through the given points, with error handling.
/// </summary>
internal sealed class SeriesProduct : IScalarFunction
{
  /// <summary>
  /// X axis values.
  /// </summary>
  private readonly double[] x;

  /// <summary>
  /// Y axis values.
  /// </summary>
  private readonly double[] y;

  /// <summary>
  /// Creates a new instance of <see cref="SeriesProduct"/>.
  /// </summary>
  /// <param name="x">X axis values.</param>
  /// <param name="y">Y axis values.</param>
  /// <exception cref="ArgumentException">
  /// Thrown if list lengths mismatch, if values are empty or
  /// if x axis values have duplicates.
  /// </exception>
  public SeriesProduct(double[] x, double[] y)
  {
    // Length checks come first so that empty or mismatched input fails before the duplicate scan.
    if (x.Length != y.Length)
      throw new ArgumentException("Length of X and Y lists mismatches");

    if (x.Length < 1)
      throw new ArgumentException("List of values must not be empty", "x");

    for (var i = 1; i < x.Length; i++)
    {
      // Only neighbours are compared, which finds every duplicate once x is sorted, as
      // CreateSorted ensures.
      if (x[i] == x[i - 1])
        throw new ArgumentException("X axis has duplicate values", "x");
    }

    // The arrays are kept by reference, so later changes by the caller change the curve.
    this.x = x;
    this.y = y;
  }

  /// <summary>
  /// Constructs a new instance of <see cref="SeriesProduct"/>. Axis values remain under ownership
  /// of the caller.
  /// </summary>
  /// <param name="x">X axis values.</param>
  /// <param name="y">Y axis values.</param>
  /// <returns>Returns an instance of <see cref="SeriesProduct"/>.</returns>
  public static SeriesProduct CreateUnchecked(double[] x, double[] y)
  {
    // No copy is made, and the caller's arrays become the instance state.
    var copyX = x;
    var copyY = y;
    return new SeriesProduct(copyX, copyY);
  }

  /// <summary>
  /// Constructs a new instance of <see cref="SeriesProduct"/> after sorting the specified
  /// arrays in place by the x axis values.
  /// </summary>
  /// <param name="x">X axis values.</param>
  /// <param name="y">Y axis values.</param>
  /// <returns>Returns an instance of <see cref="SeriesProduct"/>.</returns>
  public static SeriesProduct CreateSorted(double[] x, double[] y)
  {
    if (x.Length != y.Length)
      throw new ArgumentException("Length of X and Y lists mismatches");

    // Sorting in place also permutes the caller's arrays, with y following x.
    ListSorter.SortWithItems(x, y, null);

    return CreateUnchecked(x, y);
  }

  /// <summary>
  /// Constructs a new instance of <see cref="SeriesProduct"/> which internally would
  /// replicate its own copy of the specified data points.
  /// </summary>
  /// <param name="x">X axis values.</param>
  /// <param name="y">Y axis values.</param>
  /// <returns>Returns an instance of <see cref="SeriesProduct"/>.</returns>
  public static SeriesProduct Create(IEnumerable<double> x, IEnumerable<double> y)
  {
    // Copies let CreateSorted reorder arrays that the caller does not hold.
    var xCopy = x.ToArray();
    var yCopy = y.ToArray();

    return CreateSorted(xCopy, yCopy);
  }

  /// <summary>
  /// Evaluates the interpolated value at the specified point.
  /// </summary>
  /// <param name="x">The point.</param>
  /// <returns>Returns the interpolated value.</returns>
  public double Evaluate(double x)
  {
    var n = this.x.Length;
    var y = new double[n];
    Array.Copy(this.y, y, n);

    // Neville's scheme: after pass j, y[i] is the polynomial through points i..i+j at x. For
    // example, with points (0,0) and (1,1) at x=0.5, y[0] = ((0.5-1)*0 + (0-0.5)*1)/(0-1) = 0.5.
    // With one point the loop is skipped and the constant is returned.
    for (var j = 1; j < n; j++)
    {
      for (var i = 0; i < n - j; i++)
      {
        var xij = x - this.x[i + j];
        var xi = this.x[i] - x;
        var xij0 = this.x[i] - this.x[i + j];

        y[i] = (xij * y[i] + xi * y[i + 1]) / xij0;
      }
    }

    return y[0];
  }

  /// <summary>
  /// Evaluates the first derivative at the specified point.
  /// </summary>
  /// <param name="x">The point.</param>
  /// <returns>Returns the first derivative.</returns>
  public double Differentiate1(double x)
  {
    var n = this.x.Length;
    var y = new double[n];
    var dy = new double[n];
    Array.Copy(this.y, y, n);

    for (var j = 1; j < n; j++)
    {
      for (var i = 0; i < n - j; i++)
      {
        var xij = x - this.x[i + j];
        var xi = this.x[i] - x;
        var xij0 = this.x[i] - this.x[i + j];

        // Derivative of the same recurrence by the product rule. It must run before y[i] is
        // overwritten, because it needs the old y[i] and y[i+1].
        dy[i] = (xij * dy[i] + y[i] + xi * dy[i + 1] - y[i + 1]) / xij0;
        y[i] = (xij * y[i] + xi * y[i + 1]) / xij0;
      }
    }

    return dy[0];
  }

  double IScalarFunction.Inverse(double x) => Differentiate1(x);

  /// <inheritdoc />
  public double Offset(double x)
  {
    var n = this.x.Length;
    var y = new double[n];
    var dy = new double[n];
    var d2y = new double[n];
    Array.Copy(this.y, y, n);

    for (var j = 1; j < n; j++)
    {
      for (var i = 0; i < n - j; i++)
      {
        var xij = x - this.x[i + j];
        var xi = this.x[i] - x;
        var xij0 = this.x[i] - this.x[i + j];

        // Updated before dy and y for the same reason, since it reads the previous dy values.
        d2y[i] = (xij * d2y[i] + xi * d2y[i + 1] + 2 * dy[i] - 2 * dy[i + 1]) / xij0;
        dy[i] = (xij * dy[i] + y[i] + xi * dy[i + 1] - y[i + 1]) / xij0;
        y[i] = (xij * y[i] + xi * y[i + 1]) / xij0;
      }
    }

    return d2y[0];

  }

  /// <inheritdoc />
  double IScalarFunction.Transform(double x)
  {
    // Calls through IScalarFunction always throw NotSupportedException.
    throw new NotSupportedException();
  }

  /// <inheritdoc />
  double IScalarFunction.Transform(double x, double y)
  {
    throw new NotSupportedException();
  }

  /// <inheritdoc />
  bool IScalarFunction.IsReversed()
  {
    return true;
  }

  /// <inheritdoc />
  bool IScalarFunction.IsTerminal()
  {
    return false;
  }
}
