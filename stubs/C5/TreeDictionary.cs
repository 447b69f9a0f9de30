// Stand-in for C5 (the C5 generic collection library), which no registry serves here: only the
// TreeDictionary members ArrayOps uses, over a SortedDictionary (keys enumerate in ascending order).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace C5
{
	public enum MemoryType
	{
		Normal,
		Safe,
		Strict
	}

	public struct KeyValuePair<K, V>
	{
		public K Key;
		public V Value;

		public KeyValuePair(K key, V value)
		{
			Key = key;
			Value = value;
		}
	}

	public class TreeDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
	{
		private readonly SortedDictionary<K, V> items = new SortedDictionary<K, V>();

		public TreeDictionary(MemoryType memoryType)
		{
		}

		/// <summary>
		/// True when the key is present; value is its value, else default.
		/// </summary>
		public bool Find(ref K key, out V value) => items.TryGetValue(key, out value);

		public void UpdateOrAdd(K key, V value) => items[key] = value;

		public IEnumerator<KeyValuePair<K, V>> GetEnumerator() => items.Select(pair => new KeyValuePair<K, V>(pair.Key, pair.Value)).GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
