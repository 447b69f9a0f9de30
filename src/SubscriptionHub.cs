using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Keeps a stack of item contexts paired with channels; the last entry is the current one, and each
/// subscription pushes a child until it is disposed.
/// </summary>
internal sealed class SubscriptionHub : ISubscriptionSource, ISessionHandler, IDisposable
{
    private readonly ISubscriptionStore _store;
    private readonly Context2 _context;
    private readonly Func<KeyValuePair<ItemContext, IMessageChannel>[]> _snapshotFactory;

    public SubscriptionHub(Context2 context, IMessageChannel channel)
    {
        ISubscriptionStore store = context.GetSubscriptionStore();
        if (store == null)
        {
            // Without a store on the context, one is created; a disabled context gets a store that
            // turns every subscription into a no-op.
            if (!context.IsSubscriptionDisabled())
            {
                store = new SubscriptionStore();
            }
            else
            {
                store = new DisabledSubscriptionStore();
            }
        }
        _store = store;
        _context = context;
        // Builds the root entry lazily, so the stack is restored after Dispose clears it.
        _snapshotFactory = () => new[]
        {
            new KeyValuePair<ItemContext, IMessageChannel>(new ItemContext(context), channel)
        };
    }

    public ISubscriptionStore GetHolder()
    {
        return _store;
    }

    private KeyValuePair<ItemContext, IMessageChannel>[] Entries
    {
        get
        {
            ISubscriptionStore store = GetHolder();
            KeyValuePair<ItemContext, IMessageChannel>[] entries = store.Entries;
            // A null stack is rebuilt from the root and saved to the store.
            if (entries == null)
            {
                entries = _snapshotFactory();
                store.Entries = entries;
            }
            return entries;
        }
        set
        {
            GetHolder().Entries = value;
        }
    }

    private bool IsDisabled()
    {
        return GetHolder() is DisabledSubscriptionStore;
    }

    public KeyValuePair<ItemContext, IMessageChannel> GetLatest()
    {
        KeyValuePair<ItemContext, IMessageChannel>[] entries = Entries;
        return entries[entries.Length - 1];
    }

    public void InvokeWithLatestKey(Action<ItemContext> callback)
    {
        KeyValuePair<ItemContext, IMessageChannel> latest = GetLatest();
        callback?.Invoke(latest.Key);
    }

    public Task InvokeWithLatestKeyAsync(Func<ItemContext, Task> callback)
    {
        KeyValuePair<ItemContext, IMessageChannel> latest = GetLatest();
        return callback?.Invoke(latest.Key) ?? Task.CompletedTask;
    }

    public IDisposable Subscribe()
    {
        return Subscribe<object>(null);
    }

    public IDisposable Subscribe<TState>(TState state)
    {
        if (IsDisabled())
        {
            LoggerExtensions.WriteWarning(_context, StringResolver.GetString(-1079670552), (Exception)null);
            // When subscriptions are disabled, the returned handle does nothing and the stack
            // stays as it is.
            return NoOpSessionHandler.Instance;
        }

        KeyValuePair<ItemContext, IMessageChannel>[] entries = Entries;
        KeyValuePair<ItemContext, IMessageChannel> latest = entries[entries.Length - 1];
        // A detached current context gets no child; the state goes to it directly and nothing is
        // pushed.
        if (latest.Key.IsDetached())
        {
            LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079670635));
            if (state != null)
            {
                latest.Key.SetState(state);
            }
            return NoOpSessionHandler.Instance;
        }

        ItemContext child = latest.Key.CreateChild();
        if (state != null)
        {
            child.SetState(state);
        }

        // The token keeps the stack as it was before the push, so disposing it restores that
        // level.
        var token = new SubscriptionToken(_context, entries, this);
        LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079670708));

        // Copies instead of changing in place, because tokens hold references to earlier arrays.
        var updated = new KeyValuePair<ItemContext, IMessageChannel>[entries.Length + 1];
        Array.Copy(entries, updated, entries.Length);
        updated[updated.Length - 1] = new KeyValuePair<ItemContext, IMessageChannel>(child, latest.Value);
        Entries = updated;
        return token;
    }

    public void UseLatestKey(Action<ItemContext> callback)
    {
        using (Subscribe())
        {
            callback(GetLatest().Key);
        }
    }

    public T UseLatestKey<T>(Func<ItemContext, T> callback)
    {
        using (Subscribe())
        {
            return callback(GetLatest().Key);
        }
    }

    public async Task UseLatestKeyAsync(Func<ItemContext, Task> callback)
    {
        using (Subscribe())
        {
            await callback(GetLatest().Key).ConfigureAwait(false);
        }
    }

    public async Task<T> UseLatestKeyAsync<T>(Func<ItemContext, Task<T>> callback)
    {
        using (Subscribe())
        {
            return await callback(GetLatest().Key).ConfigureAwait(false);
        }
    }

    public void UpdateLatestValue(IMessageChannel channel)
    {
        LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079670700));
        KeyValuePair<ItemContext, IMessageChannel>[] entries = Entries;
        KeyValuePair<ItemContext, IMessageChannel> latest = entries[entries.Length - 1];
        var updated = new KeyValuePair<ItemContext, IMessageChannel>[entries.Length];
        Array.Copy(entries, updated, entries.Length);
        // A null channel is replaced by the no-op handler, so the current entry always has a
        // channel.
        updated[updated.Length - 1] = new KeyValuePair<ItemContext, IMessageChannel>(latest.Key, channel ?? NoOpSessionHandler.Instance);
        Entries = updated;
    }

    public void Dispose()
    {
        LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079670781));
        // Clearing the stack resets it to a single root entry on the next access.
        GetHolder().Entries = null;
    }

    private sealed class SubscriptionToken : IDisposable
    {
        private readonly Context2 _context;
        private readonly KeyValuePair<ItemContext, IMessageChannel>[] _snapshot;
        private readonly SubscriptionHub _owner;

        public SubscriptionToken(Context2 context, KeyValuePair<ItemContext, IMessageChannel>[] snapshot, SubscriptionHub owner)
        {
            _context = context;
            _snapshot = snapshot;
            _owner = owner;
        }

        public void Dispose()
        {
            LoggerExtensions.WriteVerbose(_context, StringResolver.GetString(-1079670561));
            ItemContext key = _snapshot[_snapshot.Length - 1].Key;
            KeyValuePair<ItemContext, IMessageChannel>[] current = _owner.Entries;
            // Restores only when the key from the snapshot is still on the stack; if the stack was
            // cleared or already popped below that level, nothing happens. Disposing an outer
            // token also drops any inner entries above it.
            for (int i = current.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(current[i].Key, key))
                {
                    _owner.Entries = _snapshot;
                    return;
                }
            }
        }
    }
}
