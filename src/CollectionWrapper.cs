/*
 * Adapts either a generic ICollection<T0> or a non-generic IList to both the generic collection
 * interfaces and the non-generic IList and ICollection. One of the two backing fields is set at
 * construction, and each forwarding member checks genericCollection first and otherwise uses list.
 * Index-based IList members work only on the list path and throw InvalidOperationException when a
 * generic collection is wrapped. Values arriving through the object-typed members are checked with
 * IsCompatibleObject before being cast to T0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

internal sealed class CollectionWrapper<T0> : System.Collections.Generic.ICollection<T0>, System.Collections.Generic.IEnumerable<T0>, System.Collections.IEnumerable, IWrappedCollection, System.Collections.IList, System.Collections.ICollection
{
	private readonly System.Collections.IList list;
	private readonly ICollection<T0> genericCollection;
	private object syncRoot;
	/// <summary>
	/// A list that also implements ICollection&lt;T0&gt; is stored as the generic collection, so
	/// calls then go through the typed interface and the index-based members become unavailable.
	/// </summary>
	public CollectionWrapper(IList list)
	{
		Guard2.NotNull((object)list, StringResolver.GetString(-1079688490));
		{
			ICollection<T0> collection = list as ICollection<T0>;
			if (collection != null)
			{
				genericCollection = collection;
			}
			else
			{
				this.list = list;
			}
		}
	}

	public CollectionWrapper(System.Collections.Generic.ICollection<T0> collection)
	{
		Guard2.NotNull(collection, StringResolver.GetString(-1079688490));
		genericCollection = collection;
	}

	public void Add(T0 item)
	{
		if (genericCollection != null)
		{
			genericCollection.Add(item);
		}
		else
		{
			list.Add(item);
		}
	}

	public void Clear()
	{
		if (genericCollection != null)
		{
			genericCollection.Clear();
		}
		else
		{
			list.Clear();
		}
	}

	public bool Contains(T0 item)
	{
		return genericCollection != null ? genericCollection.Contains(item) : list.Contains(item);
	}

	public void CopyTo(T0[] array, System.Int32 arrayIndex)
	{
		if (genericCollection != null)
		{
			genericCollection.CopyTo(array, arrayIndex);
		}
		else
		{
			list.CopyTo(array, arrayIndex);
		}
	}

	public System.Int32 Count
	{
		get { return genericCollection != null ? genericCollection.Count : list.Count; }
	}

	public System.Boolean IsReadOnly
	{
		get { return genericCollection != null ? genericCollection.IsReadOnly : list.IsReadOnly; }
	}

	public System.Boolean Remove(T0 item)
	{
		bool removed;
		if (genericCollection != null)
		{
			removed = genericCollection.Remove(item);
		}
		else
		{
			// The non-generic IList.Remove returns nothing, so Contains is checked first to
			// produce the result; an item absent from the list gives false and no Remove call is
			// made.
			removed = list.Contains(item);
			if (removed)
			{
				list.Remove(item);
			}

		}

		return removed;
	}

	public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
	{
		// On the list path Cast<T0> yields elements lazily, so an element that is not a T0 throws
		// only when enumeration reaches it.
		return (genericCollection ?? list.Cast<T0>()).GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return (genericCollection as System.Collections.IEnumerable ?? list).GetEnumerator();
	}

	int System.Collections.IList.Add(object value)
	{
		VerifyValueType(value);
		Add((T0)value);
		// The returned index assumes Add appended the item at the end: with 3 items before the
		// call, Count becomes 4 and 3 is returned.
		return Count - 1;
	}

	bool System.Collections.IList.Contains(object value)
	{
		return IsCompatibleObject(value) && Contains((T0)value);
	}

	int System.Collections.IList.IndexOf(object value)
	{
		if (genericCollection != null)
		{
			throw new InvalidOperationException(StringResolver.GetString(-1079688469));
		}

		return IsCompatibleObject(value) ? list.IndexOf((T0)value) : -1;
	}

	void System.Collections.IList.RemoveAt(System.Int32 index)
	{
		if (genericCollection != null)
		{
			throw new InvalidOperationException(StringResolver.GetString(-1079688556));
		}

		list.RemoveAt(index);
	}

	void System.Collections.IList.Insert(System.Int32 index, object value)
	{
		if (genericCollection != null)
		{
			throw new InvalidOperationException(StringResolver.GetString(-1079688612));
		}

		VerifyValueType(value);
		list.Insert(index, (T0)value);
	}

	bool System.Collections.IList.IsFixedSize
	{
		get { return genericCollection != null ? genericCollection.IsReadOnly : list.IsFixedSize; }
	}

	object System.Collections.IList.this[System.Int32 index]
	{
		get
		{
			if (genericCollection != null)
			{
				throw new InvalidOperationException(StringResolver.GetString(-1079688698));
			}

			return list[index];
		}

		set
		{
			if (genericCollection != null)
			{
				throw new InvalidOperationException(StringResolver.GetString(-1079688698));
			}

			VerifyValueType(value);
			list[index] = (T0)value;
		}
	}

	void System.Collections.IList.Remove(object value)
	{
		if (IsCompatibleObject(value))
		{
			Remove((T0)value);
		}
	}

	private static void VerifyValueType(object value)
	{
		if (!IsCompatibleObject(value))
		{
			throw new ArgumentException(
				MessageBuilder.FormatWith(StringResolver.GetString(-1079688753), CultureInfo.InvariantCulture, value, typeof(T0)),
				StringResolver.GetString(-1079688811));
		}
	}

	private static bool IsCompatibleObject(object value)
	{
		// Null counts as compatible only when T0 can hold it, meaning a reference type or a
		// Nullable type; for T0 = int null is rejected, while for int? it passes.
		return value is T0 || value == null && (!TypeChecks.IsValueType(typeof(T0)) || NullableTypes.IsNullableType(typeof(T0)));
	}

	void System.Collections.ICollection.CopyTo(System.Array array, System.Int32 arrayIndex)
	{
		// The cast requires the array to be a T0[]; any other System.Array throws
		// InvalidCastException before anything is copied.
		CopyTo((T0[])array, arrayIndex);
	}

	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			if (syncRoot == null)
			{
				// CompareExchange installs the new object only if the field is still null, so
				// threads racing on first access all return the same lock object.
				Interlocked.CompareExchange(ref syncRoot, new object(), null);
			}

			return syncRoot;
		}
	}

	bool System.Collections.ICollection.IsSynchronized => false;

	public object UnderlyingCollection
	{
		get { return genericCollection ?? (object)this.list; }
	}
}
