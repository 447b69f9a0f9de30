/*
 * Helpers over named items: ContainsNamed reports whether any item passes aaxs for the given type,
 * and RemoveEmptyItems strips items whose text equals one resolved marker string.
 */
using System.Collections.Generic;
using System.Linq;

internal static class CollectionExtensions3
{
	public static bool ContainsNamed(this IEnumerable<INamedItem> enumerable, string type)
	{
		return enumerable.Any((INamedItem item) => item.aaxs(type));
	}

	/// <summary>
	/// Two or more items yield a new List with every match removed. A single matching item yields a
	/// ReplaceableList built from the input. Any other case returns the input list itself.
	/// </summary>
	public static IList<T> RemoveEmptyItems<T>(this IList<T> attributes) where T : INamedItem
	{
		int count = attributes.Count;
		if (count <= 1)
		{
			if (count == 1 && ((object)attributes[0]).ToString() == StringResolver.GetString(-1079647619))
			{
				return new ReplaceableList<T>(attributes, true);
			}
		}
		else
		{
			List<T> list = attributes.ToList();
			list.RemoveAll((T t) => ((object)t).ToString() == StringResolver.GetString(-1079647619));
			return list;
		}
		return attributes;
	}
}
