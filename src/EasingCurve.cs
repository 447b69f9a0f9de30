internal sealed class EasingCurve : BaseFilter {
  private double start;
  private double end;

  /// <summary>
  /// The base filter is built from the start value and poles derived from order and end before the
  /// fields are set.
  /// </summary>
  public EasingCurve(double start, int order, double end = 0.1) : base(BuildFunction(start, order, end))
  {
    SetStart(start);
    SetEnd(end);
  }

  public double GetStart()
  {
    return start;
  }

  private void SetStart(double value)
  {
    start = value;
  }

  public double GetEnd()
  {
    return end;
  }

  private void SetEnd(double value)
  {
    end = value;
  }

  public int GetLastIndex()
  {
    // The filter order is recovered as the coefficient count minus one, for example four entries
    // give order 3.
    return tix.Length - 1;
  }

  private static TransferFunction BuildFunction(double start, int order, double end)
  {
    TransferFunction controlPoint = FilterFactory.hyb(start, FilterDesign2.ComputeChebyshevPoles(order, end), null);
    return controlPoint;
  }

  public void Update(double start, double end)
  {
    SetStart(start);
    SetEnd(end);
    // Rebuilds the filter with the current order, so only start and end change.
    tje(BuildFunction(start, tix.Length - 1, end));
  }
}
