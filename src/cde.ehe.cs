/*
 * Keeps one array of context and channel pairs per async flow through AsyncLocal; a value set
 * inside a called async method does not flow back to its caller.
 */
using System.Collections.Generic;
using System.Threading;

internal sealed class AsyncContextStore : IEntryCollection
{
    private readonly AsyncLocal<KeyValuePair<ItemContext, IMessageChannel>[]> contextItems = new AsyncLocal<KeyValuePair<ItemContext, IMessageChannel>[]>();

    public AsyncContextStore() { }

    public KeyValuePair<ItemContext, IMessageChannel>[] ContextItems
    {
        get { return contextItems.Value; }
        set { contextItems.Value = value; }
    }
}
