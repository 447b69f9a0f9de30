/*
 * Gives subclasses a dispose that runs once: the first Dispose atomically sets a flag, calls
 * OnDisposing, then ReleaseManagedResources; later calls return early.
 */
using System;
using System.Threading;

internal abstract class DisposableBase : IDisposable
{
    private int disposedState = 0;
    public bool IsDisposed()
    {
        // Comparing 0 with 0 reads the flag atomically without changing it.
        return Interlocked.CompareExchange(ref disposedState, 0, 0) != 0;
    }
    protected void ThrowIfDisposed()
    {
        if (IsDisposed())
        {
            throw new ObjectDisposedException(GetType().FullName + " is disposed.");
        }
    }
    protected virtual void OnDisposing()
    {
    }
    protected virtual void ReleaseManagedResources()
    {
    }
    protected virtual void DisposeCore(bool disposing)
    {
        if (Interlocked.CompareExchange(ref disposedState, 1, 0) != 0)
        {
            return;
        }
        OnDisposing();
        // With disposing false, only OnDisposing runs.
        if (disposing)
        {
            ReleaseManagedResources();
        }
    }
    public void Dispose()
    {
        DisposeCore(disposing: true);
        GC.SuppressFinalize(obj: this);
    }
}
