/*
 * Holds a list of SchemaNode items and looks one up by name, trying afmw first and falling back to
 * afpk.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemList
{
	private IList<SchemaNode> items;

	public ItemList()
	{
		SetItems(new List<SchemaNode>());
	}

	public IList<SchemaNode> GetItems()
	{
		return items;
	}

	protected void SetItems(IList<SchemaNode> value)
	{
		items = value;
	}

	public SchemaNode FindItem(string name)
	{
		// SingleOrDefault throws if two nodes share the name, and matching is ordinal, so case
		// counts.
		SchemaNode result = Enumerable.SingleOrDefault<SchemaNode>(GetItems(), node => string.Equals(node.afmw(), name, StringComparison.Ordinal));
		if (result == null)
		{
			result = Enumerable.SingleOrDefault<SchemaNode>(GetItems(), node => string.Equals(node.afpk(), name, StringComparison.Ordinal));
		}
		return result;
	}
}
