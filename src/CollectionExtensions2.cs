using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

internal static class CollectionExtensions2
{
	/// <summary>
	/// Returns true for null as well as for zero items.
	/// </summary>
	public static bool IsNullOrEmpty<T>(ICollection<T> collection)
	{
		if (collection == null)
		{
			return true;
		}
		return collection.Count == 0;
	}

	/// <summary>
	/// add list of items to IList
	/// </summary>
	public static void AddRange<T>(this IList<T> inputList, IEnumerable<T> items)
	{
		// A null list throws, but null items is a no-op.
		if (inputList == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079688334));
		}
		if (items == null)
		{
			return;
		}
		foreach (T item in items)
		{
			inputList.Add(item);
		}
	}

	/// <summary>
	/// Tells if <paramref name="type" /> is <see cref="T:System.Collections.IDictionary" />, <see cref="T:System.Collections.Generic.IDictionary`2" /> or <see cref="T:System.Collections.Generic.IReadOnlyDictionary`2" />.
	/// </summary>
	/// <param name="type">The type.</param>
	/// <returns>True or false, whether the type is a recognized dictionary type.</returns>
	public static bool IsDictionaryType(Type type)
	{
		Guard2.kia(type, StringResolver.GetString(-1079703060));
		if (typeof(IDictionary).IsAssignableFrom(type))
		{
			return true;
		}
		if (NullableTypes.vuc(type, typeof(IDictionary<, >)))
		{
			return true;
		}
		return (NullableTypes.vuc(type, typeof(IReadOnlyDictionary<, >)) ? true : false) == true;
	}

	/// <summary>
	/// Gets a constructor which accepts a single argument of type <see cref="T:System.Collections.Generic.IList`1" /> (or a supertype, as long as the
	/// <paramref name="itemType" /> is a subtype of that.
	/// </summary>
	/// <param name="instanceType">Type of the instance.</param>
	/// <param name="itemType">Type of the item.</param>
	/// <returns></returns>
	public static ConstructorInfo GetEnumerableConstructor(Type instanceType, Type itemType)
	{
		Type type = typeof(IList<>).MakeGenericType(itemType);
		return GetEnumerableConstructor(instanceType, itemType, type);
	}

	/// <summary>
	/// Gets a constructor which accepts a single argument of type <see cref="T:System.Collections.Generic.IList`1" /> (or a supertype, as long as the
	/// <paramref name="itemType" /> is a subtype of that.
	/// </summary>
	/// <param name="instanceType">Type of the instance.</param>
	/// <param name="itemType">Type of the item.</param>
	/// <param name="type">The collection type.</param>
	/// <returns></returns>
	public static ConstructorInfo GetEnumerableConstructor(Type instanceType, Type itemType, Type type)
	{
		// An exact IEnumerable<itemType> parameter wins at once. Otherwise, the first
		// single-parameter constructor that accepts type is kept, and null results if none does.
		Type type2 = typeof(IEnumerable<>).MakeGenericType(itemType);
		ConstructorInfo constructorInfo = null;
		ConstructorInfo[] constructors = instanceType.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
		foreach (ConstructorInfo constructorInfo2 in constructors)
		{
			IList<ParameterInfo> parameters = constructorInfo2.GetParameters();
			if (parameters.Count == 1)
			{
				Type parameterType = parameters[0].ParameterType;
				if (type2 == parameterType)
				{
					constructorInfo = constructorInfo2;
					break;
				}
				// The null check keeps the earliest compatible match, but a later exact match
				// still replaces it.
				if (constructorInfo == null && parameterType.IsAssignableFrom(type))
				{
					constructorInfo = constructorInfo2;
				}
			}
		}
		return constructorInfo;
	}

	/// <summary>
	/// Adds the item to the list unless it already contains it, using <see cref="T:System.Collections.Generic.EqualityComparer`1" />.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="list">List.</param>
	/// <param name="item">Item.</param>
	/// <returns></returns>
	public static bool AddUnique<T>(this IList<T> list, T item)
	{
		return AddUnique(list, item, EqualityComparer<T>.Default);
	}

	/// <summary>
	/// Adds the item to the list unless it already contains it.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="list">List.</param>
	/// <param name="item">Item.</param>
	/// <param name="comparer">Comparer.</param>
	/// <returns></returns>
	public static bool AddUnique<T>(this IList<T> list, T item, IEqualityComparer<T> comparer)
	{
		if (ContainsItem(list, item, comparer))
		{
			return false;
		}
		list.Add(item);
		return true;
	}

	/// <summary>
	/// Checks whether the sequence contains the value, using the given comparer or the default one.
	/// </summary>
	public static bool ContainsItem<TSource>(this IEnumerable<TSource> source, TSource value, IEqualityComparer<TSource> comparer)
	{
		// A null comparer falls back to the default before the source is checked.
		if (comparer == null)
		{
			comparer = EqualityComparer<TSource>.Default;
		}
		if (source == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079688441));
		}
		foreach (TSource item in source)
		{
			if (comparer.Equals(item, value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds each item not already present. Returns false if any item, including a repeat within
	/// items, was already there.
	/// </summary>
	public static bool ContainsAll<T>(this IList<T> list, IEnumerable<T> items, IEqualityComparer<T> comparer)
	{
		bool result = true;
		foreach (T item in items)
		{
			if (!AddUnique(list, item, comparer))
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Browses a sequence to find an item matching the predicate, and returns its index.
	/// </summary>
	/// <param name="collection">The sequence.</param>
	/// <param name="predicate">The predicate.</param>
	/// <returns>The index of the element, or -1 if not found.</returns>
	public static int FindIndex<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
	{
		// Counts enumerated elements and stops at the first match.
		int index = 0;
		using (IEnumerator<T> enumerator = collection.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (predicate(enumerator.Current))
				{
					return index;
				}
				index++;
			}
		}
		return -1;
	}

	/// <summary>
	/// Checks whether the list contains the value, using the given comparer.
	/// </summary>
	/// <param name="list">The list.</param>
	/// <param name="value">The value.</param>
	/// <param name="comparer">The comparer.</param>
	/// <returns>True if an equal element is found.</returns>
	public static bool ContainsByComparer<T>(this List<T> list, T value, IEqualityComparer comparer)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// value is passed first and the list element second, so an asymmetric comparer sees
			// that order.
			if (comparer.Equals(value, list[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Browses a list to find the specified item by reference, and returns its index.
	/// </summary>
	/// <param name="list">The list.</param>
	/// <param name="item">The item.</param>
	/// <returns>The index of the element, or -1 if not found.</returns>
	public static int IndexOfReference<T>(this List<T> list, T item)
	{
		for (int i = 0; i < list.Count; i++)
		{
			// For a value-type T both sides are boxed separately, so no match is found and -1
			// results.
			if (object.ReferenceEquals(item, list[i]))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reverses a List.
	/// </summary>
	/// <param name="list">The list.</param>
	public static void ReverseInPlace<T>(this List<T> list)
	{
		// With an odd count the middle stays put. For example, 5 items swap 0↔4 and 1↔3.
		for (int i = 0; i < list.Count / 2; i++)
		{
			T val = list[i];
			list[i] = list[list.Count - i - 1];
			list[list.Count - i - 1] = val;
		}
	}

	/// <summary>
	/// detect dimension sizes in jagged array
	/// </summary>
	/// <param name="collection"></param>
	/// <param name="maxDimension"></param>
	/// <returns></returns>
	private static IList<int> GetDimensions(IList collection, int maxDimension)
	{
		// Follows only the first element at each level, stopping at maxDimension, an empty list or
		// a non-list element. For example, [[1,2,3],[4,5,6]] gives [2,3]. Sibling lengths are
		// checked later, by SetArrayValue.
		IList<int> dimensions = new List<int>();
		IList list = collection;
		while (true)
		{
			dimensions.Add(list.Count);
			if (dimensions.Count == maxDimension || list.Count == 0)
			{
				break;
			}
			IList next = list[0] as IList;
			if (next == null)
			{
				break;
			}
			list = next;
		}
		return dimensions;
	}

	/// <summary>
	/// set array value given with recursive indexers
	/// </summary>
	/// <param name="collection"></param>
	/// <param name="target"></param>
	/// <param name="indexers"></param>
	private static void SetArrayValue(IList collection, Array target, int[] indexers)
	{
		// Once there are as many indexers as target dimensions, a leaf value is copied. Otherwise
		// the sublist length must equal the target length in the next dimension, or this throws.
		int num = indexers.Length;
		if (num == target.Rank)
		{
			target.SetValue(GetValue(collection, indexers), indexers);
			return;
		}
		int length = target.GetLength(num);
		if (((IList)GetValue(collection, indexers)).Count != length)
		{
			throw new Exception(StringResolver.GetString(-1079688420));
		}
		// Extends a copy, so the caller's indexers stay unchanged while the loop reuses the new
		// array.
		int[] array = new int[num + 1];
		for (int i = 0; i < num; i++)
		{
			array[i] = indexers[i];
		}
		for (int j = 0; j < target.GetLength(num); j++)
		{
			array[num] = j;
			SetArrayValue(collection, target, array);
		}
	}

	/// <summary>
	/// An empty indexers array returns the collection itself. Each non-final index must reach an
	/// IList, or the cast throws.
	/// </summary>
	private static object GetValue(IList collection, int[] indexers)
	{
		IList list = collection;
		for (int i = 0; i < indexers.Length; i++)
		{
			int index = indexers[i];
			if (i == indexers.Length - 1)
			{
				return list[index];
			}
			list = (IList)list[index];
		}
		return list;
	}

	/// <summary>
	/// Gets a shared empty array.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public static T[] EmptyArray<T>()
	{
		// One zero-length array per T is created on first use and then returned on every call.
		return EmptyArrayHolder<T>.Empty;
	}

	private static class EmptyArrayHolder<T>
	{
		public static readonly T[] Empty = new T[0];
	}
}
