/// <summary>
/// Forwards each operation to one FilterStage built with the given column count, keeping the
/// stage's capacity as its own.
/// </summary>
sealed class FilterChain : TransformBase, ITransform
{
    private readonly FilterStage readBind;

    public FilterChain(int cols)
    {
        this.readBind = new FilterStage(cols);
    }

    public int Capacity() => this.readBind.Capacity();

    /// <summary>
    /// Each public method calls a differently named stage method, so Accumulate runs Normalize,
    /// Sharpen runs Smooth, and the reverse.
    /// </summary>
    public void Accumulate(float[] input, float[] output) => this.readBind.Normalize(input, output);

    public void Sharpen(float[] input, float[] output) => this.readBind.Smooth(input, output);

    public void Normalize(float[] input, float[] output) => this.readBind.Accumulate(input, output);

    public void Smooth(float[] input, float[] output) => this.readBind.Sharpen(input, output);
}
