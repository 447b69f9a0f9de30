/*
 * Chains scalar filters so each input value passes through every filter in list order, one
 * filter's output feeding the next. The list can be edited by position, Reset clears each filter
 * in turn, and the second constructor wraps each transfer function in a DelayLineFilter.
 */
using System.Collections.Generic;using System.Linq;

/// <summary>
/// A chain of scalar filters applied one after another.
/// </summary>
internal sealed class CompositeTransform : IArrayTransform, IScalarFilter
{
    private readonly List<IScalarFilter> filters;

    public CompositeTransform(IEnumerable<IScalarFilter> filters = null)
    {
        // A null argument yields an empty chain; otherwise the sequence is copied, so later
        // changes to the caller's collection do not reach the chain.
        this.filters = filters?.ToList() ?? new List<IScalarFilter>();
    }

    public CompositeTransform(IEnumerable<TransferFunction> transferFunctions)
    {
        filters = new List<IScalarFilter>();
        foreach (TransferFunction transferFunction in transferFunctions)
        {
            filters.Add(new DelayLineFilter(transferFunction));
        }
    }

    public void AddFunction(IScalarFilter filter)
    {
        filters.Add(filter);
    }

    public void InsertFunction(int index, IScalarFilter filter)
    {
        filters.Insert(index, filter);
    }

    public void RemoveFunctionAt(int index)
    {
        filters.RemoveAt(index);
    }

    public double Apply(double value)
    {
        // With no filters the input comes back unchanged; with filters A then B the result is
        // B(A(value)).
        double result = value;
        foreach (IScalarFilter filter in filters)
        {
            result = filter.Apply(result);
        }
        return result;
    }

    public void Reset()
    {
        foreach (IScalarFilter filter in filters)
        {
            filter.Reset();
        }
    }

    public double[] Transform(double[] values, ApplyMode mode = default)
    {
        return SignalExtensions.ApplyToDoubles(this, values);
    }
}
