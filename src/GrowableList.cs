/*
 * A struct-based growable array with a public count over a backing array. Copying the struct
 * copies _count but shares _items, so an Add on a copy does not show in the original's Count. A
 * default instance has no array, which IsNull reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

struct GrowableList<T> : IReadOnlyList<T>
{
    private T[] _items;
    private int _count;

    public GrowableList(int capacity)
    {
        _items = new T[capacity];
        _count = 0;
    }

    public T this[int index]
    {
        get => _items[index];
        set => _items[index] = value;
    }

    public int Count => _count;

    /// <summary>
    /// The check is against _count, not capacity, and Grow resizes to at least the standard growth
    /// step.
    /// </summary>
    public void EnsureCapacity(int capacity)
    {
        if (_count < capacity)
        {
            Grow(capacity);
        }
    }

    public void Clear()
    {
        // The array keeps its capacity and old elements; only the count resets.
        _count = 0;
    }

    public void Add(T item)
    {
        if (_count >= _items.Length)
        {
            Grow(0);
        }
        _items[_count++] = item;
    }

    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Add(item);
        }
    }

    public void Insert(int index, T item)
    {
        // index may equal _count, which appends.
        if ((uint)index > (uint)_count)
        {
            throw new IndexOutOfRangeException();
        }
        if (_count >= _items.Length)
        {
            Grow(0);
        }
        for (int i = _count; index < i; i--)
        {
            _items[i] = _items[i - 1];
        }
        _items[index] = item;
        _count++;
    }

    /// <summary>
    /// A count of 0 returns before the index is checked. A range running past the end truncates the
    /// list at index. For example, with 5 items, RemoveRange(1, 2) moves items 3 and 4 into slots 1
    /// and 2 and leaves a count of 3.
    /// </summary>
    public void RemoveRange(int index, int count)
    {
        if (count == 0)
        {
            return;
        }
        if (count < 0)
        {
            throw new ArgumentException(StringResolver.GetString(-1079666225));
        }
        if ((uint)index >= (uint)_count)
        {
            throw new IndexOutOfRangeException();
        }
        for (int source = index + count; source < _count; source++)
        {
            _items[index++] = _items[source];
        }
        _count = index;
    }

    public bool IsEmpty()
    {
        return _count == 0;
    }

    /// <summary>
    /// Trims only when spare slots exceed slack; an empty list gets a zero-length array.
    /// </summary>
    public void TrimExcess(int slack)
    {
        if (_items.Length > _count + slack)
        {
            if (_count == 0)
            {
                _items = new T[0];
                return;
            }
            var trimmed = new T[_count];
            Array.Copy(_items, trimmed, _count);
            _items = trimmed;
        }
    }

    public bool IsNull()
    {
        return _items == null;
    }

    /// <summary>
    /// Writes Count, then each item on its own line, between fixed resource strings.
    /// </summary>
    public override string ToString()
    {
        var builder = new StringBuilder(StringResolver.GetString(-1079666223));
        builder.Append(Count).Append(StringResolver.GetString(-1079666186)).AppendLine();
        for (int i = 0; i < Count; i++)
        {
            T item = this[i];
            builder.Append(StringResolver.GetString(-1079733812)).Append(item?.ToString()).AppendLine();
        }
        builder.Append(StringResolver.GetString(-1079666292));
        return builder.ToString();
    }

    public GrowableList<TResult> ConvertAll<TResult>(Func<T, TResult> converter)
    {
        var result = new GrowableList<TResult>(Count);
        for (int i = 0; i < Count; i++)
        {
            result.Add(converter(_items[i]));
        }
        return result;
    }

    /// <summary>
    /// Linear scan from start, where compare returning 0 counts as a match; index is written only
    /// on success.
    /// </summary>
    public bool FindIndex<TKey>(TKey key, int start, Func<TKey, T, int> compare, ref int index)
    {
        for (int i = start; i < _count; i++)
        {
            if (compare(key, _items[i]) == 0)
            {
                index = i;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the backing array itself, not a copy, so its length is the capacity, not Count.
    /// </summary>
    public T[] ToArray()
    {
        return _items;
    }

    private void Grow(int minimum)
    {
        // The step is 1.5 times the length plus 8 (10 becomes 23), computed in long so it can be
        // capped at int.MaxValue. Grow throws only when the array is already that size, and it
        // resizes to the larger of minimum and the step.
        long newSize = _items.Length * 3L / 2L + 8L;
        if (newSize > int.MaxValue)
        {
            if (_items.Length == int.MaxValue)
            {
                throw new NotSupportedException(StringResolver.GetString(-1079666303));
            }
            newSize = int.MaxValue;
        }
        if (minimum < newSize)
        {
            minimum = (int)newSize;
        }
        Array.Resize(ref _items, minimum);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return new GrowableListEnumerator(this);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return new GrowableListEnumerator(this);
    }

    public struct GrowableListEnumerator : IEnumerator<T>
    {
        private int _position;
        private int _count;
        private T[] _items;

        /// <summary>
        /// Takes a snapshot of count and array, so later Adds or Clears on the list are not seen.
        /// </summary>
        internal GrowableListEnumerator(GrowableList<T> list)
        {
            _position = -1;
            _count = list._count;
            _items = list._items;
        }

        object IEnumerator.Current => Current;

        public T Current
        {
            get
            {
                // Current throws before the first MoveNext and after the last item.
                if (_position < 0 || _position >= _count)
                {
                    throw new InvalidOperationException();
                }
                return _items[_position];
            }
        }

        public bool MoveNext()
        {
            _position++;
            return _position < _count;
        }

        public void Reset()
        {
            _position = -1;
        }

        public void Dispose()
        {
        }
    }
}
