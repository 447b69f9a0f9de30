/*
 * Decides whether a given Exception should be handled.
 */
using System;

internal interface IExceptionFilter
{
	bool ShouldHandle(Exception p0);
}
