using System;
using System.Collections.Generic;

/// <summary>
/// Sorts an IList in place, optionally carrying one or two parallel lists so that each element
/// stays at the same index as its key. Lists of up to ten elements use insertion sort, larger ones
/// a median-of-three quicksort.
/// </summary>
internal static class ListSorter
{
  /// <summary>
  /// Sorts a list by using insertion sort or quicksort.
  /// </summary>
  public static void Sort<T>(IList<T> list, IComparer<T> comparer)
  {
    int n = list.Count;
    if (n <= 1) return;
    if (comparer == null)
      comparer = Comparer<T>.Default;
    if (n == 2)
    {
      if (comparer.Compare(list[0], list[1]) > 0) SwapIfGreater(list, 0, 1);
      return;
    }
    // For short lists insertion sort skips the partitioning overhead; it is stable, so equal keys
    // keep their order only on this path.
    if (n <= 10)
    {
      for (int i = 1; i < n; ++i)
      {
        var item = list[i];
        int j = i - 1;
        while (j >= 0 && comparer.Compare(list[j], item) > 0)
        {
          list[j + 1] = list[j];
          j--;
        }
        list[j + 1] = item;
      }
      return;
    }
    // Arrays and List<T> hand off to the framework sort. Any other IList falls through to the
    // generic quicksort below.
    if (list is T[] array)
    {
      Array.Sort(array, comparer);
      return;
    }
    if (list is List<T> list_)
    {
      list_.Sort(comparer);
      return;
    }
    IntroSort(list, comparer, 0, n - 1);
  }

  /// <summary>
  /// Sorts two lists together by using insertion sort or quicksort.
  /// </summary>
  public static void SortWithItems<TKey, TItem>(IList<TKey> keys, IList<TItem> items, IComparer<TKey> comparer)
  {
    int n = keys.Count;
    if (n <= 1) return;
    if (comparer == null)
      comparer = Comparer<TKey>.Default;
    if (n == 2)
    {
      if (comparer.Compare(keys[0], keys[1]) > 0)
      {
        SwapIfGreater(keys, 0, 1);
        SwapIfGreater(items, 0, 1);
      }
      return;
    }
    if (n <= 10)
    {
      for (int i = 1; i < n; ++i)
      {
        var item = keys[i];
        var value = items[i];
        int j = i - 1;

        while (j >= 0 && comparer.Compare(keys[j], item) > 0)
        {
          keys[j + 1] = keys[j];
          items[j + 1] = items[j];
          j--;
        }
        keys[j + 1] = item;
        items[j + 1] = value;
      }
      return;
    }

    // The framework overload is used only when both lists are arrays; a List<T> key list with
    // parallel items has no framework equivalent, so it takes IntroSort.
    if (keys is TKey[] keysArray && items is TItem[] itemsArray)
    {
      Array.Sort(keysArray, itemsArray, comparer);
      return;
    }

    IntroSort(keys, items, comparer, 0, n - 1);
  }

  /// <summary>
  /// Same contract as SortWithItems, with two parallel lists. There is no framework shortcut here,
  /// so lists over ten elements always go through IntroSort.
  /// </summary>
  public static void SortWithTwoItems<TKey, TItem1, TItem2>(IList<TKey> keys, IList<TItem1> item1, IList<TItem2> item2, IComparer<TKey> comparer)
  {
    int n = keys.Count;
    if (n <= 1) return;
    if (comparer == null)
      comparer = Comparer<TKey>.Default;
    if (n == 2)
    {
      if (comparer.Compare(keys[0], keys[1]) > 0)
      {
        SwapIfGreater(keys, 0, 1);
        SwapIfGreater(item1, 0, 1);
        SwapIfGreater(item2, 0, 1);
      }
      return;
    }

    if (n <= 10)
    {
      for (int i = 1; i < n; ++i)
      {
        var key_ = keys[i];
        var item1_ = item1[i];
        var item2_ = item2[i];
        int j = i - 1;

        while (j >= 0 && comparer.Compare(keys[j], key_) > 0)
        {
          keys[j + 1] = keys[j];
          item1[j + 1] = item1[j];
          item2[j + 1] = item2[j];
          j--;
        }
        keys[j + 1] = key_;
        item1[j + 1] = item1_;
        item2[j + 1] = item2_;
      }
      return;
    }

    IntroSort(keys, item1, item2, comparer, 0, n - 1);
  }

  /// <summary>
  /// Sort a range of a list passed as IList, by using insertion sort or quicksort.
  /// </summary>
  public static void SortRange<T>(IList<T> list, int index, int count, IComparer<T> comparer)
  {
    if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
    // Rejects ranges that run past the end, e.g. index 8 and count 5 on a list of 10.
    if (count < 0 || index + count > list.Count) throw new ArgumentOutOfRangeException(nameof(count));

    if (count <= 1) return;

    if (comparer == null)
      comparer = Comparer<T>.Default;

    if (count == 2)
    {
      if (comparer.Compare(list[index], list[index + 1]) > 0) SwapIfGreater(list, index, index + 1);
      return;
    }

    if (count <= 10)
    {
      // The loop bound is the exclusive end, index + count, not count. For index 4 and count 3 it
      // visits positions 5 and 6.
      for (int i = index + 1; i < (count + index); ++i)
      {
        T key = list[i];

        int j = i - 1;
        // Stopping at index rather than 0 keeps the shift from reaching elements before the range.
        for (; j >= index && comparer.Compare(list[j], key) > 0; j--)
        {
          list[j + 1] = list[j];
        }
        list[j + 1] = key;
      }
      return;
    }

    if (list is T[] array)
    {
      Array.Sort(array, index, count, comparer);
      return;
    }
    if (list is List<T> list_)
    {
      list_.Sort(index, count, comparer);
      return;
    }

    // The last argument is the inclusive end of the range, so it is index + count - 1.
    IntroSort(list, comparer, index, index + count - 1);
  }

  public static void SortRangeWithItems<TKey, TItem>(IList<TKey> keys, IList<TItem> items, int index, int count, IComparer<TKey> comparer)
  {
    if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
    if (count < 0 || index + count > keys.Count) throw new ArgumentOutOfRangeException(nameof(count));

    if (count <= 1) return;

    if (comparer == null)
      comparer = Comparer<TKey>.Default;

    if (count == 2)
    {
      if (comparer.Compare(keys[index], keys[index + 1]) > 0)
      {
        SwapIfGreater(keys, index, index + 1);
        SwapIfGreater(items, index, index + 1);
      }
      return;
    }

    if (count <= 10)
    {
      for (int i = index + 1; i < (count + index); ++i)
      {
        TKey key = keys[i];
        TItem value = items[i];

        int j = i - 1;
        for (; j >= index && comparer.Compare(keys[j], key) > 0; j--)
        {
          keys[j + 1] = keys[j];
          items[j + 1] = items[j];
        }
        keys[j + 1] = key;
        items[j + 1] = value;
      }
      return;
    }

    if (keys is TKey[] keysArray && items is TItem[] itemsArray)
    {
      Array.Sort(keysArray, itemsArray, index, count, comparer);
      return;
    }

    IntroSort(keys, items, comparer, index, index + count - 1);
  }

  public static void SortRangeWithTwoItems<TKey, TItem1, TItem2>(IList<TKey> keys, IList<TItem1> item1, IList<TItem2> item2, int index, int count, IComparer<TKey> comparer)
  {
    if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
    if (count < 0 || index + count > keys.Count) throw new ArgumentOutOfRangeException(nameof(count));

    if (count <= 1) return;

    if (comparer == null)
      comparer = Comparer<TKey>.Default;

    if (count == 2)
    {
      if (comparer.Compare(keys[index], keys[index + 1]) > 0)
      {
        SwapIfGreater(keys, index, index + 1);
        SwapIfGreater(item1, index, index + 1);
        SwapIfGreater(item2, index, index + 1);
      }
      return;
    }

    if (count <= 10)
    {
      for (int i = index + 1; i < (count + index); ++i)
      {
        TKey key_ = keys[i];
        TItem1 item1_ = item1[i];
        TItem2 item2_ = item2[i];

        int j = i - 1;
        for (; j >= index && comparer.Compare(keys[j], key_) > 0; j--)
        {
          keys[j + 1] = keys[j];
          item1[j + 1] = item1[j];
          item2[j + 1] = item2[j];
        }
        keys[j + 1] = key_;
        item1[j + 1] = item1_;
        item2[j + 1] = item2_;
      }
      return;
    }

    IntroSort(keys, item1, item2, comparer, index, index + count - 1);
  }

  /// <summary>
  /// Sort two lists passed as (at least) IList by their keys and then by their items, by using quicksort.
  /// </summary>
  public static void SortPaired<T1, T2>(IList<T1> keys, IList<T2> items, IComparer<T1> comparer1, IComparer<T2> comparer2)
  {
    if (comparer1 == null)
      comparer1 = Comparer<T1>.Default;

    if (comparer2 == null)
      comparer2 = Comparer<T2>.Default;

    if (keys.Count <= 1) return;

    IntroSort(keys, items, comparer1, comparer2, 0, keys.Count - 1);
  }

  #region non-public methods

  /// <summary>
  /// Sort a range of an IList, by using quicksort.
  /// </summary>
  private static void IntroSort<T>(IList<T> list, IComparer<T> comparer, int begin, int end)
  {
    do
    {
      int lo = begin;
      int hi = end;

      // Halving the difference keeps lo + hi from overflowing on very large ranges.
      int mid = (lo + ((hi - lo) >> 1));

      // These three steps order list[lo] <= list[mid] <= list[hi] (median of three). The scans
      // below then stop at lo and hi on their first pass, which is what lets them run without
      // bounds checks.
      if (comparer.Compare(list[lo], list[mid]) > 0) SwapIfGreater(list, lo, mid);
      if (comparer.Compare(list[lo], list[hi]) > 0) SwapIfGreater(list, lo, hi);
      if (comparer.Compare(list[mid], list[hi]) > 0) SwapIfGreater(list, mid, hi);


      // The pivot is copied by value because later swaps can move the element that sits at mid.
      T pivot = list[mid];

      do
      {
        while (comparer.Compare(list[lo], pivot) < 0)
        {
          lo++;
        }
        while (comparer.Compare(pivot, list[hi]) < 0)
        {
          hi--;
        }

        if (lo > hi)
          break;

        // When lo equals hi both point at an element equal to the pivot, so no swap is needed, but
        // both indices still move past it.
        if (lo < hi)
          SwapIfGreater(list, lo, hi);

        lo++;
        hi--;

      } while (lo <= hi);

      // Recursion goes only into the smaller partition, and the loop continues on the larger one.
      // This keeps the stack depth logarithmic even when splits are badly uneven.
      if ((hi - begin) <= (end - lo))
      {
        if (begin < hi) IntroSort<T>(list, comparer, begin, hi);
        begin = lo;
      }
      else
      {
        if (lo < end) IntroSort<T>(list, comparer, lo, end);
        end = hi;
      }
    } while (begin < end);
  }

  private static void IntroSort<TKey, TItem>(IList<TKey> keys, IList<TItem> items, IComparer<TKey> comparer, int begin, int end)
  {
    do
    {
      int lo = begin;
      int hi = end;

      int mid = (lo + ((hi - lo) >> 1));

      if (comparer.Compare(keys[lo], keys[mid]) > 0)
      {
        SwapIfGreater(keys, lo, mid);
        SwapIfGreater(items, lo, mid);
      }
      if (comparer.Compare(keys[lo], keys[hi]) > 0)
      {
        SwapIfGreater(keys, lo, hi);
        SwapIfGreater(items, lo, hi);
      }
      if (comparer.Compare(keys[mid], keys[hi]) > 0)
      {
        SwapIfGreater(keys, mid, hi);
        SwapIfGreater(items, mid, hi);
      }


      TKey pivot = keys[mid];

      do
      {
        while (comparer.Compare(keys[lo], pivot) < 0)
        {
          lo++;
        }
        while (comparer.Compare(pivot, keys[hi]) < 0)
        {
          hi--;
        }

        if (lo > hi)
          break;

        if (lo < hi)
        {
          SwapIfGreater(keys, lo, hi);
          SwapIfGreater(items, lo, hi);
        }

        lo++;
        hi--;

      } while (lo <= hi);

      if ((hi - begin) <= (end - lo))
      {
        if (begin < hi) IntroSort<TKey, TItem>(keys, items, comparer, begin, hi);
        begin = lo;
      }
      else
      {
        if (lo < end) IntroSort<TKey, TItem>(keys, items, comparer, lo, end);
        end = hi;
      }
    } while (begin < end);
  }

  private static void IntroSort<TKey, TItem1, TItem2>(IList<TKey> keys, IList<TItem1> items1, IList<TItem2> items2, IComparer<TKey> comparer, int begin, int end)
  {
    do
    {
      int lo = begin;
      int hi = end;

      int mid = (lo + ((hi - lo) >> 1));

      if (comparer.Compare(keys[lo], keys[mid]) > 0)
      {
        SwapIfGreater(keys, lo, mid);
        SwapIfGreater(items1, lo, mid);
        SwapIfGreater(items2, lo, mid);
      }
      if (comparer.Compare(keys[lo], keys[hi]) > 0)
      {
        SwapIfGreater(keys, lo, hi);
        SwapIfGreater(items1, lo, hi);
        SwapIfGreater(items2, lo, hi);
      }
      if (comparer.Compare(keys[mid], keys[hi]) > 0)
      {
        SwapIfGreater(keys, mid, hi);
        SwapIfGreater(items1, mid, hi);
        SwapIfGreater(items2, mid, hi);
      }

      TKey pivot = keys[mid];

      do
      {
        while (comparer.Compare(keys[lo], pivot) < 0)
        {
          lo++;
        }
        while (comparer.Compare(pivot, keys[hi]) < 0)
        {
          hi--;
        }

        if (lo > hi)
          break;

        if (lo < hi)
        {
          SwapIfGreater(keys, lo, hi);
          SwapIfGreater(items1, lo, hi);
          SwapIfGreater(items2, lo, hi);
        }

        lo++;
        hi--;

      } while (lo <= hi);

      if ((hi - begin) <= (end - lo))
      {
        if (begin < hi) IntroSort<TKey, TItem1, TItem2>(keys, items1, items2, comparer, begin, hi);
        begin = lo;
      }
      else
      {
        if (lo < end) IntroSort<TKey, TItem1, TItem2>(keys, items1, items2, comparer, lo, end);
        end = hi;
      }
    } while (begin < end);
  }

  /// <summary>
  /// The comparison is lexicographic: comparer1 on the key, with comparer2 breaking ties. It must
  /// be used the same way in the median-of-three, in both scans and in the pivot pair, or
  /// partitioning breaks.
  /// </summary>
  private static void IntroSort<T1, T2>(IList<T1> array1, IList<T2> array2, IComparer<T1> comparer1, IComparer<T2> comparer2, int begin, int end)
  {
    do
    {
      int lo = begin;
      int hi = end;

      int mid = (lo + ((hi - lo) >> 1));
      int comp01 = comparer1.Compare(array1[lo], array1[mid]);
      if (comp01 > 0 || (comp01 == 0 && comparer2.Compare(array2[lo], array2[mid]) > 0))
      {
        SwapIfGreater(array1, lo, mid);
        SwapIfGreater(array2, lo, mid);
      }
      int comp02 = comparer1.Compare(array1[lo], array1[hi]);
      if (comp02 > 0 || (comp02 == 0 && comparer2.Compare(array2[lo], array2[hi]) > 0))
      {
        SwapIfGreater(array1, lo, hi);
        SwapIfGreater(array2, lo, hi);
      }
      int comp12 = comparer1.Compare(array1[mid], array1[hi]);
      if (comp12 > 0 || (comp12 == 0 && comparer2.Compare(array2[mid], array2[hi]) > 0))
      {
        SwapIfGreater(array1, mid, hi);
        SwapIfGreater(array2, mid, hi);
      }


      T1 pivot = array1[mid];
      // Both halves of the pivot pair are captured before any swap, since the pair's row may move.
      T2 pivot2 = array2[mid];

      do
      {
        int comp;
        while ((comp = comparer1.Compare(array1[lo], pivot)) < 0 || (comp == 0 && comparer2.Compare(array2[lo], pivot2) < 0))
        {
          lo++;
        }
        while ((comp = comparer1.Compare(pivot, array1[hi])) < 0 || (comp == 0 && comparer2.Compare(pivot2, array2[hi]) < 0))
        {
          hi--;
        }

        if (lo > hi)
          break;

        if (lo < hi)
        {
          SwapIfGreater(array1, lo, hi);
          SwapIfGreater(array2, lo, hi);
        }

        lo++;
        hi--;

      } while (lo <= hi);

      if ((hi - begin) <= (end - lo))
      {
        if (begin < hi) IntroSort<T1, T2>(array1, array2, comparer1, comparer2, begin, hi);
        begin = lo;
      }
      else
      {
        if (lo < end) IntroSort<T1, T2>(array1, array2, comparer1, comparer2, lo, end);
        end = hi;
      }
    } while (begin < end);
  }

  /// <summary>
  /// Swaps two items.
  /// </summary>
  private static void SwapIfGreater<Titem>(IList<Titem> list, int a, int b)
  {
    if (a != b)
    {
      Titem it1 = list[a];
      Titem it2 = list[b];
      list[a] = it2;
      list[b] = it1;
    }
  }

  #endregion
}
