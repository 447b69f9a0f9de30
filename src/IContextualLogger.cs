/*
 * Logger context: a read-only property map plus SetProperty to add values.
 */
using System.Collections.Generic;

internal interface IContextualLogger
{
	IReadOnlyDictionary<string, object?> Properties { get; }

	void SetProperty(string p0, object? p1);
}
