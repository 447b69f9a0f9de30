using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Values grouped under keys, keys kept in the order they were first added. Captures arrive on the
/// device thread while views read, so every member locks and readers get copies.
/// </summary>
public sealed class CaptureGroup<K, V> : IEnumerable<KeyValuePair<K, IReadOnlyCollection<V>>>
{
	private readonly List<K> keys = new List<K>();
	private readonly Dictionary<K, List<V>> groups = new Dictionary<K, List<V>>();

	/// <summary>
	/// The number of keys, not of values.
	/// </summary>
	public int Count
	{
		get { lock (groups) return keys.Count; }
	}

	public IEnumerable<IReadOnlyCollection<V>> Values => this.Select(pair => pair.Value);

	/// <summary>
	/// An unknown key gives an empty collection.
	/// </summary>
	public IReadOnlyCollection<V> this[K key]
	{
		get { lock (groups) return groups.TryGetValue(key, out var list) ? list.ToArray() : new V[0]; }
	}

	public void Add(K key, V value)
	{
		lock (groups)
		{
			if (!groups.TryGetValue(key, out var list))
			{
				groups.Add(key, list = new List<V>());
				keys.Add(key);
			}
			list.Add(value);
		}
	}

	public bool Contains(K key, V value)
	{
		lock (groups) return groups.TryGetValue(key, out var list) && list.Contains(value);
	}

	/// <summary>
	/// A key left with no values is dropped.
	/// </summary>
	public void Remove(K key, V value)
	{
		lock (groups)
		{
			if (groups.TryGetValue(key, out var list) && list.Remove(value) && list.Count == 0)
			{
				groups.Remove(key);
				keys.Remove(key);
			}
		}
	}

	public void Clear()
	{
		lock (groups)
		{
			groups.Clear();
			keys.Clear();
		}
	}

	public IEnumerator<KeyValuePair<K, IReadOnlyCollection<V>>> GetEnumerator()
	{
		lock (groups)
			return keys.Select(key => new KeyValuePair<K, IReadOnlyCollection<V>>(key, groups[key].ToArray())).ToList().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
