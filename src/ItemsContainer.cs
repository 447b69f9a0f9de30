/*
 * Holds a string list and an integer version; SetItems keeps the given list reference, so caller
 * and container share it.
 */
using System.Collections.Generic;

internal sealed class ItemsContainer
{
	private int version;

	private List<string> items = new List<string>();

	public List<string> GetItems()
	{
		return items;
	}

	public void SetItems(List<string> list)
	{
		items = list;
	}

	public int GetVersion()
	{
		return version;
	}

	public void SetVersion(int value)
	{
		version = value;
	}
}
