/*
 * On __nf1639f77e775427db6c7dfaf it stores the host and subscribes to the hub's unobserved-task
 * event. Each AggregateException raised by that event then goes to ExceptionReporter.gfp and
 * ErrorDispatcher.vml. The log context given at registration is ignored.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;

internal sealed class UnobservedTaskReporter : IErrorHandler2
{
    private readonly ExceptionHub exceptionHub;
    private IWorkflowHost host;

    internal UnobservedTaskReporter(ExceptionHub hub = null)
    {
        this.exceptionHub = (hub ?? PlatformFactory.adrf());
    }

    public void __nf1639f77e775427db6c7dfaf(IWorkflowHost workflowHost, Context2 logContext)
    {
        this.host = workflowHost;
        this.exceptionHub.__n59a33671f86681bfbde4cf0d(new EventHandler<UnobservedTaskExceptionEventArgs>(this.OnUnobservedTaskException));
    }

    /// <summary>
    /// 处理未观察到的任务异常...
    /// </summary>
    /// <param name="sender">事件发送者...</param>
    /// <param name="e">未观察到的任务异常事件参数...</param>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    internal void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        AggregateException exception = e.Exception;
        ExceptionReporter.gfp(exception, StringResolver.GetString(-1079660706), StringResolver.GetString(-1079660704), new bool?(false));
        // host is assigned before the subscription, so it holds whatever registration passed, with
        // no null check here.
        ErrorDispatcher.vml(this.host, exception);
    }
}
