/*
 * Implements IAsyncResult for a begin/end style operation. Complete stores the outcome under
 * syncRoot, signals the wait handle if one exists, and then runs the callback either on the
 * calling thread or on the thread pool. The wait handle is created only when a caller asks for it.
 * Dispose closes that handle.
 */
using System;
using System.Threading;

sealed class AsyncResult : IAsyncResult, IDisposable
{
    private readonly AsyncCallback callback;
    private bool isCompleted;
    private bool completedSynchronously;
    private ManualResetEvent waitHandle;
    private Exception exception;
    private readonly object asyncState;
    private int resultCode;
    private readonly object syncRoot = new();
    public AsyncResult(AsyncCallback callback, object state)
    {
        asyncState = state;
        this.callback = callback;
        completedSynchronously = false;
        isCompleted = false;
        waitHandle = null;
    }

    public object AsyncState
    {
        get => asyncState;
    }

    public int GetResultCode()
    {
        return resultCode;
    }

    private void SetResultCode(int code)
    {
        resultCode = code;
    }

    public Exception GetException()
    {
        lock (syncRoot)
        {
            return exception;
        }
    }

    public System.Threading.WaitHandle AsyncWaitHandle
    {
        get
        {
            lock (syncRoot)
            {
                // The handle starts in the isCompleted state, so a handle first requested after
                // Complete is already signaled. A handle created earlier is set inside Complete
                // under the same lock, so no waiter misses the signal.
                waitHandle ??= new ManualResetEvent(isCompleted);
            }

            return waitHandle;
        }
    }

    public bool CompletedSynchronously
    {
        get
        {
            lock (syncRoot)
            {
                return completedSynchronously;
            }
        }
    }

    public bool IsCompleted
    {
        get
        {
            lock (syncRoot)
            {
                return isCompleted;
            }
        }
    }

    public void Dispose()
    {
        ReleaseWaitHandle(true);
        GC.SuppressFinalize(this);
    }

    public void Complete(bool synchronously, Exception error, int code, bool invokeInline)
    {
        lock (syncRoot)
        {
            completedSynchronously = synchronously;
            isCompleted = true;
            exception = error;
            SetResultCode(code);
            // This is null unless some caller has already read AsyncWaitHandle, in which case the
            // handle is set here.
            waitHandle?.Set();
        }

        // The callback runs after the lock is released, so it sees every stored result and does
        // not hold syncRoot while it runs.
        if (callback == null)
        {
            return;
        }

        if (invokeInline)
        {
            InvokeCallback(null);
        }
        else
        {
            // InvokeCallback fits the WaitCallback signature and ignores its state argument.
            ThreadPool.QueueUserWorkItem(InvokeCallback);
        }
    }

    private void InvokeCallback(object state)
    {
        callback!(this);
    }

    protected void ReleaseWaitHandle(bool disposing)
    {
        // Only the disposing path closes the handle. Passing false does nothing.
        if (!disposing)
        {
            return;
        }

        lock (syncRoot)
        {
            waitHandle?.Close();
        }
    }
}
