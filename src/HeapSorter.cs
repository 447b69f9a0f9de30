using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Heap sort helpers for plain integer arrays and for index arrays ordered by vector values.
/// </summary>
internal static class HeapSorter
{
    /// <summary>
    /// Sorts the inclusive range start..end of indices by the values they point to.
    /// </summary>
    public static void PartialSort(int start, int end, int[] indices, Vector<double> values)
    {
        // A non-zero start first moves the range to the front. For example, start 3 and end 5 swap
        // slots 0 and 3, 1 and 4, and 2 and 5, then sort 0..2. The slots that were at the front
        // end up where the range was.
        if (start > 0)
        {
            for (int i = 0; i < end - start + 1; i++)
            {
                Swap(indices, i, i + start);
            }

            end -= start;
            start = 0;
        }

        SortRange(start, end, indices, values);
    }

    private static void SortRange(int start, int end, int[] indices, Vector<double> values)
    {
        // The range is inclusive, so 0..4 gives a count of 5, a root of 1 and a last index of 4.
        int count = end - start + 1;
        int root = count / 2 - 1 + start;
        int last = count - 1 + start;

        BuildIndexHeap(root, count, indices, values);

        // Each pass swaps the heap top into slot i and rebuilds the heap over the slots before i.
        for (int i = last; i >= start; i--)
        {
            Swap(indices, i, start);
            SiftDownIndexed(indices, values, start, i);
        }
    }

    private static void BuildIndexHeap(int root, int count, int[] indices, Vector<double> values)
    {
        for (; root >= 0; root--)
        {
            SiftDownIndexed(indices, values, root, count);
        }
    }

    private static void SiftDownIndexed(int[] indices, Vector<double> values, int root, int bottom)
    {
        int node = root;
        int child;
        for (; node * 2 < bottom; node = child)
        {
            child = node * 2;
            // The child with the smaller value is picked, so the heap keeps its smallest value on
            // top.
            if (child < bottom - 1 && values[indices[child]] > values[indices[child + 1]])
            {
                child++;
            }

            if (values[indices[node]] <= values[indices[child]])
            {
                return;
            }

            Swap(indices, node, child);
        }
    }

    public static void HeapSort(int[] array)
    {
        Sort(array, array.Length);
    }

    private static void Sort(int[] array, int count)
    {
        int root = count / 2 - 1;
        int last = count - 1;

        BuildHeap(array, root, count);

        for (; last >= 0; last--)
        {
            Swap(array, last, 0);
            SiftDown(array, 0, last);
        }
    }

    private static void BuildHeap(int[] array, int root, int count)
    {
        for (; root >= 0; root--)
        {
            SiftDown(array, root, count);
        }
    }

    private static void SiftDown(int[] array, int root, int bottom)
    {
        int node = root;
        while (node * 2 < bottom)
        {
            int child = node * 2;
            if (child < bottom - 1 && array[child] > array[child + 1])
            {
                child++;
            }

            // Swapping stops as soon as the parent is not greater than its smaller child.
            if (array[node] > array[child])
            {
                Swap(array, node, child);
                node = child;
            }
            else
            {
                return;
            }
        }
    }

    private static void Swap(int[] array, int first, int second)
    {
        int temp = array[first];
        array[first] = array[second];
        array[second] = temp;
    }
}
