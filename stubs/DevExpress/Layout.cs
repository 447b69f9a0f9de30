// Stand-in for DevExpress WinForms layout (DevExpress.XtraLayout, .Utils), which no registry serves
// here: only the members the program uses. LayoutControl is a panel that keeps its item controls at
// the designer's positions and stretches the items on its right and bottom edges when it is resized.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout.Utils
{
	public struct Padding
	{
		public Padding(int all)
		{
			Left = Top = Right = Bottom = all;
		}

		public int Left { get; set; }
		public int Top { get; set; }
		public int Right { get; set; }
		public int Bottom { get; set; }
	}
}

namespace DevExpress.XtraLayout
{
	public enum SizeConstraintsType
	{
		Default,
		Custom
	}

	public class BaseLayoutItem : InitComponent
	{
		public string Name { get; set; }
		public Point Location { get; set; }
		public Size Size { get; set; }
		public bool TextVisible { get; set; } = true;
		public Size TextSize { get; set; }
	}

	public class LayoutControlItem : BaseLayoutItem
	{
		public Control Control { get; set; }
		public Size MaxSize { get; set; }
		public Size MinSize { get; set; }
		public SizeConstraintsType SizeConstraintsType { get; set; }
	}

	public class LayoutControlGroup : BaseLayoutItem
	{
		public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
		public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
		public bool GroupBordersVisible { get; set; } = true;
		public Utils.Padding Padding { get; set; }
	}

	public class OptionsCustomizationForm
	{
		public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
	}

	public class LayoutControl : Panel, ISupportInitialize
	{
		private readonly Dictionary<LayoutControlItem, Rectangle> designBounds = new Dictionary<LayoutControlItem, Rectangle>();
		private Size designSize;

		public LayoutControlGroup Root { get; set; }

		public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

		public void BeginInit()
		{
		}

		/// <summary>Records where the designer put each item's control.</summary>
		public void EndInit()
		{
			designBounds.Clear();
			if (Root == null)
			{
				return;
			}
			designSize = Root.Size;
			foreach (LayoutControlItem item in Root.Items.OfType<LayoutControlItem>().Where(i => i.Control != null))
			{
				designBounds[item] = item.Control.Bounds;
			}
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (designBounds.Count == 0)
			{
				return;
			}
			// The change in size is spread over the stretches of the design that no fixed-size item
			// covers, so fixed items keep their size and move, and the others grow.
			var xMap = Stretch(designBounds.Keys.Where(i => i.MaxSize.Width > 0 && i.MaxSize.Width == i.MinSize.Width).Select(i => (i.Location.X, i.Location.X + i.Size.Width)), designBounds.Keys.Max(i => i.Location.X + i.Size.Width), ClientSize.Width - designSize.Width);
			var yMap = Stretch(designBounds.Keys.Where(i => i.MaxSize.Height > 0 && i.MaxSize.Height == i.MinSize.Height).Select(i => (i.Location.Y, i.Location.Y + i.Size.Height)), designBounds.Keys.Max(i => i.Location.Y + i.Size.Height), ClientSize.Height - designSize.Height);
			foreach (KeyValuePair<LayoutControlItem, Rectangle> pair in designBounds)
			{
				Point from = pair.Key.Location;
				Point to = from + pair.Key.Size;
				Rectangle bounds = pair.Value;
				int left = bounds.Left + xMap(from.X);
				int top = bounds.Top + yMap(from.Y);
				pair.Key.Control.SetBounds(left, top, Math.Max(0, bounds.Right + xMap(to.X) - left), Math.Max(0, bounds.Bottom + yMap(to.Y) - top));
			}
		}

		/// <summary>Gives the shift of each design coordinate when the length grows by delta.</summary>
		private static Func<int, int> Stretch(IEnumerable<(int Start, int End)> fixedSpans, int length, int delta)
		{
			List<(int Start, int End)> spans = new List<(int Start, int End)>();
			foreach ((int Start, int End) span in fixedSpans.OrderBy(s => s.Start))
			{
				if (spans.Count > 0 && span.Start <= spans[spans.Count - 1].End)
				{
					spans[spans.Count - 1] = (spans[spans.Count - 1].Start, Math.Max(span.End, spans[spans.Count - 1].End));
					continue;
				}
				spans.Add(span);
			}
			Func<int, int> fixedBefore = x => spans.Sum(s => Math.Max(0, Math.Min(s.End, x) - s.Start));
			int free = length - fixedBefore(length);
			return x => free <= 0 ? 0 : delta * (x - fixedBefore(x)) / free;
		}
	}
}
