/*
 * Handles unhandled-exception events from an ExceptionHub. For each one it writes a verbose log
 * entry, sends the exception to ExceptionReporter.gfp and ErrorDispatcher.vml, and waits on the
 * host when the runtime is terminating. __nf1639f77e775427db6c7dfaf must run first, because it
 * stores the host and context and subscribes the handler.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

internal sealed class UnhandledExceptionReporter : IErrorHandler2
{
    private readonly ExceptionHub exceptionHub;
    private IWorkflowHost host;
    private Context2 context;

    internal UnhandledExceptionReporter(ExceptionHub hub = null)
    {
        // Without a hub argument, PlatformFactory.adrf() supplies one.
        this.exceptionHub = (hub ?? PlatformFactory.adrf());
    }

    public void __nf1639f77e775427db6c7dfaf(IWorkflowHost workflowHost, Context2 logContext)
    {
        this.host = workflowHost;
        this.context = logContext;
        this.exceptionHub.__nc7a8661d24f987e10784fdfe(new UnhandledExceptionEventHandler(this.OnUnhandledException));
    }

    /// <summary>
    /// 处理未经处理的异常...
    /// </summary>
    /// <param name="sender">事件发起者...</param>
    /// <param name="e">未经处理的异常事件参数...</param>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    internal void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        Context2 logContext = this.context;
        if (logContext != null)
        {
            LoggerExtensions.WriteVerbose(logContext, StringResolver.GetString(-1079662523));
        }
        // A thrown object that is not an Exception skips reporting and dispatch but can still
        // reach the terminating wait.
        Exception exception = e.ExceptionObject as Exception;
        if (exception != null)
        {
            ExceptionReporter.gfp(exception, StringResolver.GetString(-1079662495), StringResolver.GetString(-1079662562), new bool?(false));
            IWorkflowHost workflowHost = this.host;
            if (workflowHost != null)
            {
                ErrorDispatcher.vml(workflowHost, exception);
            }
        }
        if (e.IsTerminating)
        {
            IWorkflowHost workflowHost = this.host;
            if (workflowHost == null)
            {
                return;
            }
            // Reached only when a host is set; it also needs context, because ahnj() is called on
            // it without a null check.
            ResultExtensions.WaitFor((IMessageChannel)workflowHost, this.context.ahnj());
        }
    }
}
