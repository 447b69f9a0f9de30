using System.Collections.Generic;

internal static class LinkedListExtensions
{
	public static void RemoveTailThrough<T>(this LinkedList<T> linkedList, LinkedListNode<T> uniqueNode)
	{
		// Nodes are removed from the end up to and including uniqueNode. If the node is not in the
		// list, the whole list is emptied.
		if (linkedList.Count == 0)
		{
			return;
		}
		while (linkedList.Last != null)
		{
			LinkedListNode<T> last = linkedList.Last;
			linkedList.RemoveLast();
			if (last == uniqueNode)
			{
				break;
			}
			if (linkedList.Count <= 0)
			{
				break;
			}
		}
	}
}
