/// <summary>
/// A BaseFilter built from a start-to-end range and a half-width. Start and end are kept alongside
/// the function so callers can read them back.
/// </summary>
internal sealed class RangeSeries : BaseFilter
{
  private double start;
  private double end;

  public RangeSeries(double start, double end, int halfWidth)
    : base(CreateFunction(start, end, halfWidth))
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

  public int GetHalfWidth()
  {
    // The half-width is derived from the stored tix, so 2 * halfWidth + 1 entries give back
    // halfWidth. For example, 21 entries give 10.
    return (tix.Length - 1) / 2;
  }

  private static TransferFunction CreateFunction(double start, double end, int halfWidth)
  {
    return FilterFactory.hye(start, end, NumericConverter.aefu(halfWidth), null);
  }

  public void Update(double start, double end)
  {
    SetStart(start);
    SetEnd(end);
    // The half-width is re-read from the current tix, so Update changes only start and end.
    tje(CreateFunction(start, end, (tix.Length - 1) / 2));
  }
}
