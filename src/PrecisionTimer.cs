/// <summary>
/// Pairs a UTC start time with a high-resolution Stopwatch timestamp, so the current time is the
/// start time plus elapsed time from the monotonic counter rather than a fresh clock read.
/// </summary>
struct PrecisionTimer
{
    /// <summary>
    /// Stopwatch ticks per 100-nanosecond TimeSpan tick; at a 10 MHz frequency this is 1.0.
    /// </summary>
    static readonly double secondfrequencydouble = System.Diagnostics.Stopwatch.Frequency / 10000000.0;

    long startTimestamp;
    System.DateTimeOffset startTime;

    public static PrecisionTimer StartNew()
    {
        PrecisionTimer instance;
        instance = new PrecisionTimer();
        instance.startTimestamp = System.Diagnostics.Stopwatch.GetTimestamp();
        instance.startTime = System.DateTimeOffset.UtcNow;
        return instance;
    }

    public System.DateTimeOffset GetStartTime()
    {
        PrecisionTimer @this = this;
        return @this.startTime;
    }

    public System.DateTimeOffset GetCurrentTime()
    {
        PrecisionTimer @this = this;
        System.DateTimeOffset result = @this.startTime;
        return result + this.GetElapsed();
    }

    public System.TimeSpan GetElapsed()
    {
        long ab = System.Diagnostics.Stopwatch.GetTimestamp();
        PrecisionTimer @this = this;
        System.TimeSpan result = System.TimeSpan.FromTicks((long)((ab - @this.startTimestamp) / secondfrequencydouble));
        return result;
    }
}
