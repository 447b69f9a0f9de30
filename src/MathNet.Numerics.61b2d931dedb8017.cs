using System;
using System.Collections.Generic;

internal sealed class ErrorEntry : RecordBase
{
	private string exceptionType;

	private string exceptionValue;

	private string exceptionModule;

	private int threadId;

	private JsonModel mechanism;

	private ErrorDetails stackTrace;

	private readonly IDictionary<string, object> data = new Dictionary<string, object>(StringComparer.Ordinal);

	public string GetExceptionType()
	{
		return exceptionType;
	}

	public void SetExceptionType(string value)
	{
		exceptionType = value;
	}

	public string GetExceptionValue()
	{
		return exceptionValue;
	}

	public void SetExceptionValue(string value)
	{
		exceptionValue = value;
	}

	public string GetExceptionModule()
	{
		return exceptionModule;
	}

	public void SetExceptionModule(string value)
	{
		exceptionModule = value;
	}

	public int GetThreadId()
	{
		return threadId;
	}

	public void SetThreadId(int value)
	{
		threadId = value;
	}

	public JsonModel GetMechanism()
	{
		return mechanism;
	}

	public void SetMechanism(JsonModel value)
	{
		mechanism = value;
	}

	public ErrorDetails GetStackTrace()
	{
		return stackTrace;
	}

	public void SetStackTrace(ErrorDetails value)
	{
		stackTrace = value;
	}

	[Obsolete("Use SentryException.Mechanism.Data instead. This property will be removed in a future version.")]
	public IDictionary<string, object> Data
	{
		get
		{
			return data;
		}
	}
}
