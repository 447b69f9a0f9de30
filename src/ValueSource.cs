/*
 * Holds a double and raises an event with the new value on each SetValue. Handlers are added and
 * removed without locks, and implicit conversions turn a double into a fresh source and back.
 */
using System;

public sealed class ValueSource
{
    private EventHandler<double> _changed;
    private double _value;

    public void AddValueChangedHandler(EventHandler<double> handler)
    {
        var observed = _changed;

        EventHandler<double> expected;
        // Compare-and-swap retry: if another thread replaced _changed after it was read,
        // CompareExchange returns that newer list and the loop recombines from it.
        do
        {
            expected = observed;

            var combined = (EventHandler<double>)Delegate.Combine(expected, handler);

            observed = System.Threading.Interlocked.CompareExchange(ref _changed, combined, expected);
        } while (!ReferenceEquals(observed, expected));
    }

    public void RemoveValueChangedHandler(EventHandler<double> handler)
    {
        var observed = _changed;

        EventHandler<double> expected;
        do
        {
            expected = observed;

            var remaining = (EventHandler<double>)Delegate.Remove(expected, handler);

            observed = System.Threading.Interlocked.CompareExchange(ref _changed, remaining, expected);
        } while (!ReferenceEquals(observed, expected));
    }

    public double GetValue()
    {
        ValueSource source = this;
        double value = source._value;

        return value;
    }

    public void SetValue(double value)
    {
        _value = value;

        // The null-conditional reads _changed once, so a handler removed concurrently after that
        // read may still be called.
        _changed?.Invoke(this, value);
    }

    public static implicit operator double(ValueSource source)
    {
        ValueSource current = source;
        var value = current.GetValue();

        return value;
    }

    public static implicit operator ValueSource(double value)
    {
        var source = new ValueSource();

        ValueSource target = source;
        var newValue = value;

        target.SetValue(newValue);
        return source;
    }
}
