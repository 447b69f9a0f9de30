/// <summary>
/// Keeps a target level beside a filter built by FilterFactory from that target and a window of the
/// given size; UpdateLevel stores the new target and rebuilds the transfer function, passing the
/// coefficient count minus one as the window size.
/// </summary>
internal sealed class LevelSeries : BaseFilter {
    private double _tgt;

    public LevelSeries(double target, int moving) : base(Checker(target, moving)) {
        this.SetTarget(target);
    }

    public double GetLevel() {
        return this._tgt;
    }

    private void SetTarget(double target) {
        this._tgt = target;
    }

    public int GetMaxIndex() {
        return this.Coefficients.Length - 1;
    }

    private static TransferFunction Checker(double target, int moving) {
        return FilterFactory.Create(target, Windowing.Create(moving), null);
    }

    public void UpdateLevel(double target) {
        this.SetTarget(target);
        this.SetTransferFunction(Checker(target, Coefficients.Length - 1));
    }
}
