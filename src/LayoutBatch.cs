using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

/// <summary>
/// Size changes to controls, each an int property named with its new value, applied together once
/// the delay has passed. A name the control has no property for changes nothing.
/// </summary>
public sealed class LayoutBatch
{
    private readonly DelayDuration delay;
    private readonly List<(Control Target, string Property, int Value)> changes = new List<(Control, string, int)>();

    public LayoutBatch(DelayDuration delay)
    {
        this.delay = delay;
    }

    public void Add(Control target, string property, int value)
    {
        this.changes.Add((target, property, value));
    }

    public async Task Start()
    {
        await Task.Delay(this.delay.Milliseconds);
        foreach (var change in this.changes)
        {
            change.Target.GetType().GetProperty(change.Property)?.SetValue(change.Target, change.Value);
        }
    }
}
