/*
 * Keeps items of type T0 in a tree of nodes, each splitting its area into four quadrant bounds,
 * and answers area, point and neighbour lookups. The dictionary maps each item to its one
 * QuadEntry, whose node field records which node's list holds it, so reinsertion and Retrieve go
 * straight there. Nodes and entries come from static stacks and go back to them through Reset.
 */
using System;
using System.Collections.Generic;

internal sealed class QuadTree<T0>
{
	internal sealed class QuadNode
	{
		internal QuadTree<T0> tree;

		internal QuadTree<T0>.QuadNode parent;

		internal bool isSubdivided;

		internal int depth;

		internal sl[] bounds = new sl[4];

		/// <summary>
		/// Children are created only when an entry is routed into that quadrant, so slots can stay
		/// null after subdivision.
		/// </summary>
		internal QuadTree<T0>.QuadNode[] children = new QuadTree<T0>.QuadNode[4];

		internal List<QuadTree<T0>.QuadEntry> entries = new List<QuadTree<T0>.QuadEntry>();

		public QuadNode()
		{
		}

		/// <summary>
		/// Recursively returns every child and entry to the pools and blanks their links, so pooled
		/// objects keep no item references. Depth and bounds are left alone, which lets Clear reuse
		/// the root.
		/// </summary>
		internal void Reset()
		{
			tree = null;
			parent = null;
			isSubdivided = false;
			for (int i = 0; i < 4; i++)
			{
				if (children[i] != null)
				{
					QuadTree<T0>.nodePool.Push(children[i]);
					children[i].Reset();
					children[i] = null;
				}
			}
			for (int i = 0; i < entries.Count; i++)
			{
				QuadTree<T0>.entryPool.Push(entries[i]);
				entries[i].node = null;
				entries[i].item = default(T0);
			}
			entries.Clear();
		}

		/// <summary>
		/// Until subdivision every entry stays here; the entry that brings the count to maxItems,
		/// with depth below maxDepth, only sets isSubdivided. Later entries go to the first
		/// quadrant whose jmi test accepts them, or stay here if none does. With maxItems 4, the
		/// fourth entry sets the flag and the fifth descends; entries already held are not moved.
		/// </summary>
		internal void Insert(QuadTree<T0>.QuadEntry entry)
		{
			if (isSubdivided)
			{
				for (int i = 0; i < 4; i++)
				{
					if (bounds[i].jmi(ref entry.bounds))
					{
						if (children[i] == null)
						{
							children[i] = QuadTree<T0>.CreateNode(tree, this, depth + 1, ref bounds[i]);
						}
						children[i].Insert(entry);
						return;
					}
				}
				entries.Add(entry);
				entry.node = this;
				return;
			}
			entries.Add(entry);
			entry.node = this;
			if (entries.Count >= tree.maxItems && depth < tree.maxDepth)
			{
				isSubdivided = true;
			}
		}

		/// <summary>
		/// Tests this node's entries with jmh, then visits every existing child without checking
		/// that child's quadrant, so the whole subtree is scanned.
		/// </summary>
		internal void Query(ref sl area, List<T0> results)
		{
			if (entries.Count > 0)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					if (area.jmh(ref entries[i].bounds))
					{
						results.Add(entries[i].item);
					}
				}
			}
			for (int i = 0; i < 4; i++)
			{
				if (children[i] != null)
				{
					children[i].Query(ref area, results);
				}
			}
		}

		internal void QueryPoint(float x, float y, List<T0> results)
		{
			if (entries.Count > 0)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					if (entries[i].bounds.jmi(x, y))
					{
						results.Add(entries[i].item);
					}
				}
			}
			for (int i = 0; i < 4; i++)
			{
				if (children[i] != null)
				{
					children[i].QueryPoint(x, y, results);
				}
			}
		}
	}

	internal sealed class QuadEntry
	{
		internal QuadTree<T0>.QuadNode node;

		internal T0 item;

		internal sl bounds;
	}

	private readonly QuadTree<T0>.QuadNode root;

	internal int maxItems;

	internal int maxDepth;

	internal Dictionary<T0, QuadTree<T0>.QuadEntry> entries = new Dictionary<T0, QuadTree<T0>.QuadEntry>();

	/// <summary>
	/// Static, so all trees with the same T0 share one pool; ResetPools swaps in fresh stacks.
	/// </summary>
	internal static Stack<QuadTree<T0>.QuadNode> nodePool = new Stack<QuadTree<T0>.QuadNode>();

	internal static Stack<QuadTree<T0>.QuadEntry> entryPool = new Stack<QuadTree<T0>.QuadEntry>();

	public QuadTree(int maxItems, int maxDepth, ref sl bounds)
	{
		this.maxItems = maxItems;
		this.maxDepth = maxDepth;
		root = QuadTree<T0>.CreateNode(this, null, 0, ref bounds);
	}

	public void Clear()
	{
		// Reset nulls root.tree, so it is restored here; otherwise the next Insert would read
		// maxItems through a null tree.
		root.Reset();
		root.tree = this;
		entries.Clear();
	}

	public static void ResetPools()
	{
		nodePool = new Stack<QuadTree<T0>.QuadNode>();
		entryPool = new Stack<QuadTree<T0>.QuadEntry>();
	}

	public void Insert(T0 item, ref sl bounds)
	{
		QuadTree<T0>.QuadEntry entry;
		// Reinserting a known item reuses its entry, taking it off its node and placing it again
		// with the new bounds.
		if (!entries.TryGetValue(item, out entry))
		{
			entry = QuadTree<T0>.CreateEntry(item, ref bounds);
			entries.Add(item, entry);
		}
		else
		{
			if (entry.node != null)
			{
				entry.node.entries.Remove(entry);
			}
			entry.bounds = bounds;
		}
		root.Insert(entry);
	}

	public void Insert(T0 item, sl bounds)
	{
		Insert(item, ref bounds);
	}

	public void Insert(T0 item, float x, float y, float width, float height)
	{
		// sl receives x, y, x + width and y + height; x 2 with width 5 gives 7.
		sl bounds = new sl(x, y, x + width, y + height);
		Insert(item, ref bounds);
	}

	/// <summary>
	/// A null list is created and an existing one is cleared and reused; returns true when anything
	/// matched.
	/// </summary>
	public bool Query(ref sl area, ref List<T0> results)
	{
		if (results == null)
		{
			results = new List<T0>();
		}
		else
		{
			results.Clear();
		}
		root.Query(ref area, results);
		return results.Count > 0;
	}

	public bool Query(sl area, ref List<T0> results)
	{
		return Query(ref area, ref results);
	}

	public bool Query(float x, float y, float width, float height, ref List<T0> results)
	{
		sl area = new sl(x, y, x + width, y + height);
		return Query(ref area, ref results);
	}

	public bool HasAny(float x, float y)
	{
		List<T0> list = new List<T0>();
		root.QueryPoint(x, y, list);
		return list.Count > 0;
	}

	public bool HasAny(float x, float y, ref List<T0> results)
	{
		if (results == null)
		{
			results = new List<T0>();
		}
		else
		{
			results.Clear();
		}
		root.QueryPoint(x, y, results);
		return results.Count > 0;
	}

	/// <summary>
	/// Collects items whose bounds jmh-match this item's bounds: the others in its own node,
	/// matches in its children when subdivided, then entries of each ancestor up to the root. An
	/// unknown item gives an empty list and false.
	/// </summary>
	public bool Retrieve(T0 item, ref List<T0> results)
	{
		if (results != null)
		{
			results.Clear();
		}
		else
		{
			results = new List<T0>(entries.Count);
		}
		QuadTree<T0>.QuadEntry entry;
		if (entries.TryGetValue(item, out entry))
		{
			QuadTree<T0>.QuadNode node = entry.node;
			if (node.entries.Count > 0)
			{
				for (int i = 0; i < node.entries.Count; i++)
				{
					if (entry != node.entries[i] && entry.bounds.jmh(ref node.entries[i].bounds))
					{
						results.Add(node.entries[i].item);
					}
				}
			}
			if (node.isSubdivided)
			{
				for (int j = 0; j < 4; j++)
				{
					if (node.children[j] != null)
					{
						node.children[j].Query(ref entry.bounds, results);
					}
				}
			}
			node = node.parent;
			while (node != null)
			{
				if (node.entries.Count > 0)
				{
					for (int k = 0; k < node.entries.Count; k++)
					{
						if (entry.bounds.jmh(ref node.entries[k].bounds))
						{
							results.Add(node.entries[k].item);
						}
					}
				}
				node = node.parent;
			}
		}
		return results.Count > 0;
	}

	/// <summary>
	/// Counts the root plus each created child reached through subdivided nodes.
	/// </summary>
	public int CountNodes()
	{
		int count = 0;
		CountNodes(root, ref count);
		return count;
	}

	private void CountNodes(QuadTree<T0>.QuadNode node, ref int count)
	{
		count++;
		if (node.isSubdivided)
		{
			for (int i = 0; i < 4; i++)
			{
				if (node.children[i] != null)
				{
					CountNodes(node.children[i], ref count);
				}
			}
		}
	}

	private static QuadTree<T0>.QuadNode CreateNode(QuadTree<T0> tree, QuadTree<T0>.QuadNode parent, int depth, ref sl bounds)
	{
		QuadTree<T0>.QuadNode node = ((QuadTree<T0>.nodePool.Count <= 0) ? new QuadTree<T0>.QuadNode() : QuadTree<T0>.nodePool.Pop());
		node.tree = tree;
		node.parent = parent;
		node.depth = depth;
		// With jmc 0, jmd 0, jme 10 and jmf 20, midX is 5 and midY is 10, so quadrants 0 to 3
		// receive (0,0,5,10), (5,0,10,10), (5,10,10,20) and (0,10,5,20).
		float midX = bounds.jmc + (bounds.jme - bounds.jmc) * 0.5f;
		float midY = bounds.jmd + (bounds.jmf - bounds.jmd) * 0.5f;
		node.bounds[0].jmg(bounds.jmc, bounds.jmd, midX, midY);
		node.bounds[1].jmg(midX, bounds.jmd, bounds.jme, midY);
		node.bounds[2].jmg(midX, midY, bounds.jme, bounds.jmf);
		node.bounds[3].jmg(bounds.jmc, midY, midX, bounds.jmf);
		node.isSubdivided = false;
		return node;
	}

	private static QuadTree<T0>.QuadEntry CreateEntry(T0 item, ref sl bounds)
	{
		QuadTree<T0>.QuadEntry entry = ((QuadTree<T0>.entryPool.Count <= 0) ? new QuadTree<T0>.QuadEntry() : QuadTree<T0>.entryPool.Pop());
		entry.item = item;
		entry.bounds = bounds;
		return entry;
	}
}
