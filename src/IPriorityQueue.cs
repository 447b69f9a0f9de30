/*
 * Priority queue: items are queued with a comparable priority, and Peek and Dequeue reach the
 * head. Contains, Remove and Update work on queued items, and capacity can be read or resized.
 */
#pragma warning disable
internal interface IPriorityQueue<T, in TPriority> : global::System.Collections.Generic.IEnumerable<T>, global::System.Collections.IEnumerable where TPriority : global::System.IComparable<TPriority>
{
    void Enqueue(T item, TPriority priority);

    T Peek();

    void Clear();

    bool Contains(T item);

    void Remove(T item);

    /// <summary>
    /// Update changes the priority of an item already in the queue.
    /// </summary>
    void Update(T item, TPriority priority);

    T Dequeue();

    int Count();

    void Resize(int capacity);

    int Capacity();
}
#pragma warning restore
