/*
 * Event arguments that carry an optional payload and a data source, both fixed when constructed.
 */
#nullable enable

using System;

internal sealed class DataEventArgs : EventArgs
{
    private readonly object? payload;
    private readonly IDataSource source;

    public DataEventArgs(object? payload, IDataSource source)
    {
        this.payload = payload;
        this.source = source;
    }

    public object? Payload => payload;

    public IDataSource GetSource() => source;
}
