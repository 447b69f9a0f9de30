/*
 * Holds three values immutably, with value-based equality, an order-sensitive hash and a readable
 * string form. Debugger attributes hide the fields and skip stepping into the constructor and
 * overrides.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class Triple<T0, T1, T2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 item1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 item2;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T2 item3;

	[DebuggerHidden]
	public Triple(T0 _item1, T1 _item2, T2 _item3)
	{
		item1 = _item1;
		item2 = _item2;
		item3 = _item3;
	}

	public T0 First()
	{
		return item1;
	}

	public T1 Second()
	{
		return item2;
	}

	public T2 Third()
	{
		return item3;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		// Returns true for the same reference. Otherwise the argument must be a Triple with the
		// same three type arguments whose items are pairwise equal under the default comparers;
		// null or any other type gives false.
		Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
		if ((object)this == other)
		{
			return true;
		}
		if (other != null && EqualityComparer<T0>.Default.Equals(item1, other.item1) && EqualityComparer<T1>.Default.Equals(item2, other.item2))
		{
			return EqualityComparer<T2>.Default.Equals(item3, other.item3);
		}
		return false;
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Adds item1's hash to a seed, multiplies, adds item2's hash, multiplies again and adds
		// item3's hash. Because each step depends on the one before, swapping two items generally
		// changes the result.
		return ((31884791 + EqualityComparer<T0>.Default.GetHashCode(item1)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(item2)) * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(item3);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		// Null items format as empty text, so a Triple of ("a", 2, null) prints "{ Item1 = a,
		// Item2 = 2, Item3 =  }".
		return string.Format(null, "{{ {0} = {1}, {2} = {3}, {4} = {5} }}", new object[6]
		{
			"Item1",
			(object)item1?.ToString(),
			"Item2",
			(object)item2?.ToString(),
			"Item3",
			(object)item3?.ToString()
		});
	}
}
