/// <summary>
/// Abstract filter applied one value at a time or to whole arrays, with a publicly readable,
/// protected-settable TransferFunction state and Reset.
/// </summary>
internal abstract class SignalFilter2 : IArrayTransform, IScalarFilter
{
    public abstract TransferFunction CurrentState();

    protected abstract void SetState(TransferFunction state);

    public abstract double Apply(double value);

    public abstract void Reset();

    public abstract double[] Transform(double[] values, ApplyMode mode = default);
}
