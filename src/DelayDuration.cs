/// <summary>
/// A wait in milliseconds, as LayoutBatch takes it before applying its changes.
/// </summary>
public readonly struct DelayDuration
{
    public readonly int Milliseconds;

    public DelayDuration(int milliseconds)
    {
        this.Milliseconds = milliseconds;
    }
}
