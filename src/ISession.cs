/*
 * Disposable event-bus session that exposes its current context and channel pair and runs sync or
 * async queries against an ItemContext.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal interface ISession : IEventBus, IDisposable
{
    KeyValuePair<ItemContext, IMessageChannel> Current();
    IEntryCollection Context();
    T Query<T>(Func<ItemContext, T> query);
    Task QueryAsync(Func<ItemContext, Task> query);
    Task<T> QueryAsync<T>(Func<ItemContext, Task<T>> query);
}
