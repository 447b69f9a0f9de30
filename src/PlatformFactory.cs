using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;

internal sealed class PlatformFactory : ExceptionHub
{
	private PlatformFactory()
	{
		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
		AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
		TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
	}

	private static readonly PlatformFactory instance = new PlatformFactory();

	public static PlatformFactory GetInstance()
	{
		return instance;
	}

	public event UnhandledExceptionEventHandler UnhandledException;

	public event EventHandler ProcessExit;

	public event EventHandler<UnobservedTaskExceptionEventArgs> UnobservedTaskException;

	private void OnProcessExit(object sender, EventArgs e)
	{
		EventHandler eventHandler = this.ProcessExit;
		eventHandler?.Invoke(sender, e);
	}

	[HandleProcessCorruptedStateExceptions]
	[SecurityCritical]
	private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		UnhandledExceptionEventHandler unhandledExceptionEventHandler = this.UnhandledException;
		unhandledExceptionEventHandler?.Invoke(this, e);
	}

	[HandleProcessCorruptedStateExceptions]
	[SecurityCritical]
	private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs ex)
	{
		EventHandler<UnobservedTaskExceptionEventArgs> eventHandler = this.UnobservedTaskException;
		eventHandler?.Invoke(this, ex);
	}
}
