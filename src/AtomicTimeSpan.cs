/*
 * Holds a TimeSpan as a tick count in a long so threads can read and replace it atomically. Every
 * read path, including both casts and ToTimeSpan, goes through GetValue.
 */
using System;
using System.Threading;

internal sealed class AtomicTimeSpan
{
    private long _time;

    public AtomicTimeSpan(TimeSpan ti)
    {
        _time = ti.Ticks;
    }

    public TimeSpan GetValue()
    {
        // CompareExchange with 0 and 0 never changes the field but returns it as one atomic 64-bit
        // read, even on 32-bit platforms.
        return new TimeSpan(Interlocked.CompareExchange(ref _time, 0L, 0L));
    }

    public void SetValue(TimeSpan ti)
    {
        var result = Interlocked.Exchange(ref _time, ti.Ticks);
    }

    public static implicit operator AtomicTimeSpan(TimeSpan ti)
    {
        return new AtomicTimeSpan(ti);
    }

    public static explicit operator TimeSpan(AtomicTimeSpan awaiter)
    {
        // A null instance fails with InvalidCastException rather than NullReferenceException.
        if (awaiter is null)
        {
            throw new InvalidCastException();
        }

        return awaiter.GetValue();
    }

    public TimeSpan ToTimeSpan()
    {
        return GetValue();
    }

    public static TimeSpan ToTimeSpan(AtomicTimeSpan awaiter)
    {
        if (awaiter is null)
        {
            throw new InvalidCastException();
        }

        return awaiter.GetValue();
    }
}
