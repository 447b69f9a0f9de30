using System;
using System.Collections.Generic;

internal static class CollectionUtil
{
	public static void ForEach<T>(IEnumerable<T> items, Action<T> action)
	{
		foreach (T item in items)
			action(item);
	}
}
