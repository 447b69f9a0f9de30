/// <summary>
/// Abstract base that implements IChainTransformer and IScalable and leaves every member abstract,
/// including a protected ApplyState that only subclasses can call.
/// </summary>
internal abstract class ChainStepBase : IChainTransformer, IScalable
{
	public abstract TransferFunction CreateState();

	protected abstract void ApplyState(TransferFunction p0);

	/// <summary>
	/// The ApplyMode default holds only when calling through this class; calls made through
	/// IChainTransformer must pass it.
	/// </summary>
	public abstract DataSeries Execute(DataSeries p0, ApplyMode p1 = default(ApplyMode));

	public abstract float Scale(float p0);

	public abstract void Reset();
}
