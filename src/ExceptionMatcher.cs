/*
 * Accepts exceptions that are T or derive from it; null never matches.
 */
using System;

internal sealed class ExceptionMatcher<T> : IExceptionFilter where T : Exception
{
	private readonly Type exceptionType = typeof(T);

	public bool ShouldHandle(Exception exc)
	{
		return exceptionType.IsInstanceOfType(exc);
	}
}
