/*
 * Selects elements from list items by a start, end and step, much like a slice. Traverse walks
 * each incoming item. For each ItemList2 it fills in missing bounds according to the step's
 * direction, turns negative bounds into offsets from the end, clamps both bounds, and then yields
 * the chosen elements lazily. Items that are not lists, and slices that select nothing, are either
 * skipped or raise a FormattedException, depending on the error policy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class ItemSelectorBase : FilterBase
{
	private int? startIndex;

	private int? endIndex;

	private int? stepSize;

	public int? GetStartIndex()
	{
		return this.startIndex;
	}

	public void SetStartIndex(int? value)
	{
		this.startIndex = value;
	}

	public int? GetEndIndex()
	{
		return this.endIndex;
	}

	public void SetEndIndex(int? value)
	{
		this.endIndex = value;
	}

	public int? GetStepSize()
	{
		return this.stepSize;
	}

	public void SetStepSize(int? value)
	{
		this.stepSize = value;
	}

	/// <summary>
	/// Because this is an iterator, the zero-step check and every throw run only when the result is
	/// enumerated, not when Traverse is called.
	/// </summary>
	public override IEnumerable<Item2> Traverse(Item2 item, IEnumerable<Item2> items, ErrorPolicy policy)
	{
		if (this.GetStepSize() == 0)
		{
			throw new FormattedException(StringResolver.GetString(-1079675944));
		}
		foreach (Item2 current in items)
		{
			ItemList2 list = current as ItemList2;
			if (list != null)
			{
				int step = this.GetStepSize() ?? 1;
				// Defaults follow the sign of the step. With Count 5 and no bounds, step 1 gives
				// start 0 and end 5, while step -1 gives start 4 and end -1, so index 0 is still
				// reached.
				int start = this.GetStartIndex() ?? ((step <= 0) ? (list.Count - 1) : 0);
				int end = this.GetEndIndex() ?? ((step <= 0) ? -1 : list.Count);
				// A null bound compares as false here, so only bounds that are explicitly negative
				// are shifted. With Count 5, start -2 becomes 3, and step 1 then yields indices 3
				// and 4.
				if (this.GetStartIndex() < 0)
				{
					start = list.Count + start;
				}
				if (this.GetEndIndex() < 0)
				{
					end = list.Count + end;
				}
				// Forward starts are clamped to the range 0 to Count. Backward starts are only
				// capped at Count-1, so a start still below zero fails the range check below. End
				// is kept within -1 to Count.
				start = Math.Max(start, (step > 0) ? 0 : int.MinValue);
				start = Math.Min(start, (step > 0) ? list.Count : (list.Count - 1));
				end = Math.Max(end, -1);
				end = Math.Min(end, list.Count);
				bool forward = step > 0;
				if (this.IsInRange(start, end, forward))
				{
					for (int index = start; this.IsInRange(index, end, forward); index += step)
					{
						yield return list[index];
					}
				}
				else if (policy != null && policy.onz())
				{
					// An empty selection raises an error that shows both bounds, with a null bound
					// printed as a fixed resolved text. Without the policy, that list simply
					// yields nothing.
					string startText = (this.GetStartIndex() == null) ? StringResolver.GetString(-1079675992) : this.GetStartIndex().GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
					string endText = (this.GetEndIndex() == null) ? StringResolver.GetString(-1079675992) : this.GetEndIndex().GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
					throw new FormattedException(MessageBuilder.adls(StringResolver.GetString(-1079675907), CultureInfo.InvariantCulture, startText, endText));
				}
			}
			else if (policy != null && policy.onz())
			{
				// A non-list item raises an error naming its runtime type only when the policy is
				// present and onz returns true. Otherwise the item is skipped silently.
				throw new FormattedException(MessageBuilder.adls(StringResolver.GetString(-1079676000), CultureInfo.InvariantCulture, current.GetType().Name));
			}
		}
	}

	/// <summary>
	/// Forward walks stop before reaching end, and backward walks stop once index reaches end. This
	/// is why an end of -1 includes index 0.
	/// </summary>
	private bool IsInRange(int index, int end, bool forward)
	{
		if (forward)
		{
			return index < end;
		}
		return index > end;
	}
}
