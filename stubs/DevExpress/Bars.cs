// Stand-in for DevExpress WinForms bars (DevExpress.XtraBars, .ToolbarForm), which no registry serves
// here: only the members the program uses, shown with tool strips. A bar is a ToolStrip (the main
// menu a MenuStrip, the status bar a StatusStrip) in the BarDockControl on its side, a sub item a
// drop-down, a popup menu a ContextMenuStrip. One BarItem may be linked into several bars and menus;
// every strip item made for it follows its Caption, Enabled, Visibility, Down and image.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarDockStyle
	{
		None,
		Left,
		Top,
		Right,
		Bottom,
		Standalone
	}

	[Flags]
	public enum BarCanDockStyle
	{
		Bottom = 16,
		All = 63
	}

	public enum BarItemVisibility
	{
		Always,
		Never
	}

	public enum BarItemLinkAlignment
	{
		Default,
		Left,
		Right
	}

	public enum BarItemPaintStyle
	{
		Standard,
		CaptionInMenu,
		CaptionGlyph
	}

	public enum BarButtonStyle
	{
		Default,
		Check
	}

	[Flags]
	public enum BarLinkUserDefines
	{
		None = 0,
		Width = 2
	}

	/// <summary>Where a strip item made for a BarItem sits.</summary>
	internal enum ViewKind
	{
		Bar,
		MainMenu,
		Menu,
		Status
	}

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link)
		{
			Item = item;
			Link = link;
		}

		public BarItem Item { get; }
		public BarItemLink Link { get; }
	}

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class BarItemLink
	{
		internal BarItemLink(BarItem item, bool beginGroup, int width)
		{
			Item = item;
			BeginGroup = beginGroup;
			Width = width;
		}

		public BarItem Item { get; }
		public bool BeginGroup { get; }
		public int Width { get; }
	}

	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false)
		{
		}

		public LinkPersistInfo(BarItem item, bool beginGroup)
		{
			Item = item;
			BeginGroup = beginGroup;
		}

		public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string keyTip, bool beginGroup, bool mostRecentlyUsed, bool visible, int width) : this(item, beginGroup)
		{
			Width = (userDefines & BarLinkUserDefines.Width) != 0 ? width : 0;
		}

		public BarItem Item { get; }
		public bool BeginGroup { get; }
		public int Width { get; }
	}

	/// <summary>
	/// The links of a bar, sub menu or popup menu, and the strip item collections they are shown in;
	/// every change rebuilds those collections.
	/// </summary>
	internal sealed class LinkList
	{
		internal readonly List<BarItemLink> Links = new List<BarItemLink>();
		private readonly List<KeyValuePair<ToolStripItemCollection, ViewKind>> targets = new List<KeyValuePair<ToolStripItemCollection, ViewKind>>();

		internal BarItemLink Add(BarItem item, bool beginGroup, int width)
		{
			BarItemLink link = new BarItemLink(item, beginGroup, width);
			Links.Add(link);
			Rebuild();
			return link;
		}

		internal void Remove(BarItemLink link)
		{
			Links.Remove(link);
			Rebuild();
		}

		internal void Clear()
		{
			Links.Clear();
			Rebuild();
		}

		/// <summary>Shows the links in a collection until the component that owns it is disposed.</summary>
		internal void Attach(ToolStripItemCollection items, ViewKind kind, Component host)
		{
			KeyValuePair<ToolStripItemCollection, ViewKind> target = new KeyValuePair<ToolStripItemCollection, ViewKind>(items, kind);
			targets.Add(target);
			host.Disposed += (sender, e) => targets.Remove(target);
			Fill(target);
		}

		private void Rebuild()
		{
			foreach (KeyValuePair<ToolStripItemCollection, ViewKind> target in targets.ToArray())
			{
				Fill(target);
			}
		}

		private void Fill(KeyValuePair<ToolStripItemCollection, ViewKind> target)
		{
			ToolStripItem[] old = target.Key.Cast<ToolStripItem>().ToArray();
			target.Key.Clear();
			foreach (ToolStripItem item in old)
			{
				item.Dispose();
			}
			foreach (BarItemLink link in Links)
			{
				if (link.BeginGroup && target.Key.Count > 0)
				{
					target.Key.Add(new ToolStripSeparator());
				}
				target.Key.AddRange(link.Item.CreateViews(target.Value, link).ToArray());
			}
		}
	}

	public class LinkPersistInfoCollection : Collection<LinkPersistInfo>
	{
		private readonly LinkList links;

		internal LinkPersistInfoCollection(LinkList links)
		{
			this.links = links;
		}

		public void AddRange(LinkPersistInfo[] infos)
		{
			foreach (LinkPersistInfo info in infos)
			{
				Add(info);
			}
		}

		protected override void InsertItem(int index, LinkPersistInfo item)
		{
			base.InsertItem(index, item);
			links.Add(item.Item, item.BeginGroup, item.Width);
		}
	}

	public class BarItemLinkCollection : IEnumerable<BarItemLink>
	{
		private readonly LinkList links;

		internal BarItemLinkCollection(LinkList links)
		{
			this.links = links;
		}

		public int Count => links.Links.Count;

		public BarItemLink this[int index] => links.Links[index];

		public BarItemLink Add(BarItem item)
		{
			return links.Add(item, false, 0);
		}

		public IEnumerator<BarItemLink> GetEnumerator()
		{
			return links.Links.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class BarItemImageOptions
	{
		private Image image;
		internal Action Changed;

		public SvgImage SvgImage { get; set; }

		public Image Image
		{
			get => image;
			set
			{
				image = value;
				Changed?.Invoke();
			}
		}
	}

	public class BarItem : Component
	{
		private readonly List<ToolStripItem> views = new List<ToolStripItem>();
		private string caption;
		private bool enabled = true;
		private BarItemVisibility visibility;

		public BarItem()
		{
			ImageOptions.Changed = UpdateViews;
		}

		public string Name { get; set; }
		public int Id { get; set; }
		public object Tag { get; set; }
		public string AccessibleName { get; set; }
		public string Hint { get; set; }
		public BarItemLinkAlignment Alignment { get; set; }
		public BarItemPaintStyle PaintStyle { get; set; }
		public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();

		public string Caption
		{
			get => caption;
			set
			{
				caption = value;
				UpdateViews();
			}
		}

		public bool Enabled
		{
			get => enabled;
			set
			{
				enabled = value;
				UpdateViews();
			}
		}

		public BarItemVisibility Visibility
		{
			get => visibility;
			set
			{
				visibility = value;
				UpdateViews();
			}
		}

		public event ItemClickEventHandler ItemClick;

		/// <summary>The strip items that stand for this item at one link.</summary>
		internal IEnumerable<ToolStripItem> CreateViews(ViewKind kind, BarItemLink link)
		{
			foreach (ToolStripItem view in CreateStripItems(kind, link))
			{
				views.Add(view);
				view.Disposed += (sender, e) => views.Remove(view);
				UpdateView(view);
				yield return view;
			}
		}

		private protected virtual IEnumerable<ToolStripItem> CreateStripItems(ViewKind kind, BarItemLink link)
		{
			ToolStripItem view = kind == ViewKind.Bar || kind == ViewKind.Status ? (ToolStripItem)new ToolStripButton() : new ToolStripMenuItem();
			view.Click += (sender, e) => PerformClick(link);
			yield return view;
		}

		internal void PerformClick(BarItemLink link)
		{
			OnClick();
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
		}

		internal virtual void OnClick()
		{
		}

		protected void UpdateViews()
		{
			foreach (ToolStripItem view in views.ToArray())
			{
				UpdateView(view);
			}
		}

		protected virtual void UpdateView(ToolStripItem view)
		{
			if (!(view is ToolStripControlHost))
			{
				view.Text = caption;
				view.Image = ImageOptions.Image;
				view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
			}
			view.Enabled = enabled;
			view.Available = visibility != BarItemVisibility.Never;
			view.ToolTipText = Hint;
			view.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
		}
	}

	public class BarButtonItem : BarItem
	{
		private bool down;

		public BarButtonItem()
		{
		}

		public BarButtonItem(BarManager manager, string caption)
		{
			manager?.Items.Add(this);
			Caption = caption;
		}

		public BarButtonStyle ButtonStyle { get; set; }

		public bool Down
		{
			get => down;
			set
			{
				down = value;
				UpdateViews();
			}
		}

		/// <summary>A check button flips Down before ItemClick is raised.</summary>
		internal override void OnClick()
		{
			if (ButtonStyle == BarButtonStyle.Check)
			{
				Down = !Down;
			}
		}

		protected override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			bool check = down && ButtonStyle == BarButtonStyle.Check;
			if (view is ToolStripButton button)
			{
				button.Checked = check;
			}
			else if (view is ToolStripMenuItem menuItem)
			{
				menuItem.Checked = check;
			}
		}
	}

	public class BarStaticItem : BarItem
	{
		public BorderStyles Border { get; set; }
		public int LeftIndent { get; set; }

		private protected override IEnumerable<ToolStripItem> CreateStripItems(ViewKind kind, BarItemLink link)
		{
			ToolStripItem view = kind == ViewKind.Status ? new ToolStripStatusLabel() : new ToolStripLabel();
			view.Click += (sender, e) => PerformClick(link);
			yield return view;
		}

		protected override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			view.Margin = new Padding(LeftIndent, view.Margin.Top, view.Margin.Right, view.Margin.Bottom);
		}
	}

	public class BarSubItem : BarItem
	{
		private readonly LinkList links = new LinkList();

		public BarSubItem()
		{
			LinksPersistInfo = new LinkPersistInfoCollection(links);
			ItemLinks = new BarItemLinkCollection(links);
		}

		public LinkPersistInfoCollection LinksPersistInfo { get; }
		public BarItemLinkCollection ItemLinks { get; }
		public DefaultBoolean AllowDrawArrow { get; set; }

		public BarItemLink AddItem(BarItem item)
		{
			return links.Add(item, false, 0);
		}

		public void RemoveLink(BarItemLink link)
		{
			links.Remove(link);
		}

		public void ClearLinks()
		{
			links.Clear();
		}

		private protected override IEnumerable<ToolStripItem> CreateStripItems(ViewKind kind, BarItemLink link)
		{
			ToolStripDropDownItem view = kind == ViewKind.Bar || kind == ViewKind.Status ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripMenuItem();
			view.Click += (sender, e) => PerformClick(link);
			links.Attach(view.DropDownItems, ViewKind.Menu, view);
			yield return view;
		}
	}

	/// <summary>An item with an editor: a combo box for RepositoryItemComboBox, else a text box.</summary>
	public class BarEditItem : BarItem
	{
		private RepositoryItem edit;
		private object editValue;
		private bool updating;

		public int EditWidth { get; set; }

		public RepositoryItem Edit
		{
			get => edit;
			set
			{
				edit = value;
				if (edit != null)
				{
					edit.Changed = UpdateViews;
				}
				UpdateViews();
			}
		}

		public object EditValue
		{
			get => editValue;
			set
			{
				if (Equals(editValue, value))
				{
					return;
				}
				editValue = value;
				UpdateViews();
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler EditValueChanged;

		private protected override IEnumerable<ToolStripItem> CreateStripItems(ViewKind kind, BarItemLink link)
		{
			if (!string.IsNullOrEmpty(Caption))
			{
				yield return new ToolStripLabel();
			}
			int width = link.Width > 0 ? link.Width : EditWidth > 0 ? EditWidth : 100;
			if (!(edit is RepositoryItemComboBox combo))
			{
				ToolStripTextBox box = new ToolStripTextBox { Width = width };
				box.TextChanged += (sender, e) =>
				{
					if (!updating)
					{
						EditValue = box.Text;
					}
				};
				yield return box;
				yield break;
			}
			ToolStripComboBox view = new ToolStripComboBox { Width = width };
			view.SelectedIndexChanged += (sender, e) =>
			{
				if (updating || view.SelectedIndex < 0)
				{
					return;
				}
				// The value is taken before the editor's SelectedIndexChanged runs, so its handlers
				// read the new EditValue.
				EditValue = view.SelectedItem;
				combo.RaiseSelectedIndexChanged(view);
			};
			yield return view;
		}

		protected override void UpdateView(ToolStripItem view)
		{
			updating = true;
			try
			{
				base.UpdateView(view);
				if (view is ToolStripComboBox comboView && edit is RepositoryItemComboBox combo)
				{
					comboView.DropDownStyle = combo.TextEditStyle == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
					if (!comboView.Items.Cast<object>().SequenceEqual(combo.Items))
					{
						combo.Items.CopyTo(comboView.Items);
					}
					comboView.SelectedIndex = editValue == null ? -1 : comboView.Items.IndexOf(editValue);
				}
				else if (view is ToolStripTextBox box)
				{
					box.Text = editValue?.ToString() ?? string.Empty;
				}
			}
			finally
			{
				updating = false;
			}
		}
	}

	/// <summary>Shown as a plain item; the docking menu itself is not built.</summary>
	public class BarDockingMenuItem : BarItem
	{
	}

	/// <summary>Shown as a plain item; the workspace menu itself is not built.</summary>
	public class BarWorkspaceMenuItem : BarItem
	{
		public WorkspaceManager WorkspaceManager { get; set; }
	}

	public class SkinBarSubItem : BarSubItem
	{
	}

	public class SkinDropDownButtonItem : BarItem
	{
	}

	public class SkinPaletteDropDownButtonItem : BarItem
	{
	}

	public class OptionsBar
	{
		public bool AllowQuickCustomization { get; set; } = true;
		public bool DisableClose { get; set; }
		public bool DisableCustomization { get; set; }
		public bool DrawDragBorder { get; set; } = true;
		public bool UseWholeRow { get; set; }
		public bool MultiLine { get; set; }
	}

	public class Bar
	{
		private readonly LinkList links = new LinkList();

		public Bar()
		{
			LinksPersistInfo = new LinkPersistInfoCollection(links);
			ItemLinks = new BarItemLinkCollection(links);
		}

		public string BarName { get; set; }
		public string Text { get; set; }
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		public BarDockStyle DockStyle { get; set; }
		public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
		public Point FloatLocation { get; set; }
		public OptionsBar OptionsBar { get; } = new OptionsBar();
		public LinkPersistInfoCollection LinksPersistInfo { get; }
		public BarItemLinkCollection ItemLinks { get; }

		internal ToolStrip CreateStrip(ViewKind kind)
		{
			ToolStrip strip = kind == ViewKind.MainMenu ? new MenuStrip() : kind == ViewKind.Status ? new StatusStrip { LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow, SizingGrip = false } : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
			strip.Dock = System.Windows.Forms.DockStyle.None;
			strip.AutoSize = false;
			strip.Text = Text;
			links.Attach(strip.Items, kind, strip);
			return strip;
		}
	}

	/// <summary>
	/// Holds the bars of one side of the manager's host: bars of one DockRow side by side, ordered by
	/// DockCol, rows stacked; its height follows the rows.
	/// </summary>
	public class BarDockControl : Panel
	{
		private readonly List<KeyValuePair<Bar, ToolStrip>> bars = new List<KeyValuePair<Bar, ToolStrip>>();

		public BarManager Manager { get; set; }

		internal void AddBar(Bar bar, ViewKind kind)
		{
			ToolStrip strip = bar.CreateStrip(kind);
			bars.Add(new KeyValuePair<Bar, ToolStrip>(bar, strip));
			Controls.Add(strip);
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int top = 0;
			foreach (IGrouping<int, KeyValuePair<Bar, ToolStrip>> row in bars.GroupBy(b => b.Key.DockRow).OrderBy(g => g.Key))
			{
				KeyValuePair<Bar, ToolStrip>[] rowBars = row.OrderBy(b => b.Key.DockCol).ToArray();
				int left = 0;
				int height = rowBars.Max(b => b.Value.GetPreferredSize(Size.Empty).Height);
				for (int i = 0; i < rowBars.Length; i++)
				{
					ToolStrip strip = rowBars[i].Value;
					// The last bar of a row takes the rest of the row.
					int width = i == rowBars.Length - 1 ? Math.Max(0, ClientSize.Width - left) : strip.GetPreferredSize(Size.Empty).Width;
					strip.SetBounds(left, top, width, height);
					left += width;
				}
				top += height;
			}
			// Without bars a side takes no room.
			if (Height != top && (Dock == DockStyle.Top || Dock == DockStyle.Bottom))
			{
				Height = top;
			}
			else if (bars.Count == 0 && Width != 0 && (Dock == DockStyle.Left || Dock == DockStyle.Right))
			{
				Width = 0;
			}
		}
	}

	public class BarManager : InitComponent
	{
		public BarManager(IContainer container) : base(container)
		{
		}

		public Control Form { get; set; }
		public List<Bar> Bars { get; } = new List<Bar>();
		public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
		public List<BarItem> Items { get; } = new List<BarItem>();
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		public Bar MainMenu { get; set; }
		public Bar StatusBar { get; set; }
		public int MaxItemId { get; set; }
		public bool AllowCustomization { get; set; } = true;
		public bool AllowQuickCustomization { get; set; } = true;

		/// <summary>Right-clicking the control opens the popup menu.</summary>
		public void SetPopupContextMenu(Control control, PopupMenu menu)
		{
			control.ContextMenuStrip = menu?.Strip;
		}

		/// <summary>Puts each bar into the dock control on its side.</summary>
		public override void EndInit()
		{
			foreach (Bar bar in Bars)
			{
				DockStyle side = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
				if (bar.DockStyle != BarDockStyle.Standalone && bar.DockStyle != BarDockStyle.None)
				{
					DockControls.FirstOrDefault(d => d.Dock == side)?.AddBar(bar, bar == MainMenu ? ViewKind.MainMenu : bar == StatusBar ? ViewKind.Status : ViewKind.Bar);
				}
			}
		}
	}

	public class PopupMenu : InitComponent
	{
		private readonly LinkList links = new LinkList();
		private ContextMenuStrip strip;

		public PopupMenu()
		{
			LinksPersistInfo = new LinkPersistInfoCollection(links);
			ItemLinks = new BarItemLinkCollection(links);
		}

		public PopupMenu(IContainer container) : this()
		{
			container?.Add(this);
		}

		public LinkPersistInfoCollection LinksPersistInfo { get; }
		public BarItemLinkCollection ItemLinks { get; }
		public BarManager Manager { get; set; }
		public string Name { get; set; }

		internal ContextMenuStrip Strip
		{
			get
			{
				if (strip == null)
				{
					strip = new ContextMenuStrip();
					links.Attach(strip.Items, ViewKind.Menu, strip);
				}
				return strip;
			}
		}

		public void ShowPopup(Point screenPoint)
		{
			Strip.Show(screenPoint);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				strip?.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.XtraBars.ToolbarForm
{
	/// <summary>A form whose menu row is a ToolbarFormControl at its top.</summary>
	public class ToolbarForm : XtraEditors.XtraForm
	{
		public ToolbarFormControl ToolbarFormControl { get; set; }
		public bool ShowText { get; set; } = true;
	}

	public class ToolbarFormManager : BarManager
	{
		public ToolbarFormManager(IContainer container) : base(container)
		{
		}

		public Docking.DockManager DockManager { get; set; }
	}

	/// <summary>The menu row: its TitleItemLinks shown in a MenuStrip docked at the top.</summary>
	public class ToolbarFormControl : Control, ISupportInitialize
	{
		private readonly LinkList links = new LinkList();
		private readonly MenuStrip menu = new MenuStrip { Dock = DockStyle.Fill };

		public ToolbarFormControl()
		{
			Dock = DockStyle.Top;
			TitleItemLinks = new BarItemLinkCollection(links);
			links.Attach(menu.Items, ViewKind.MainMenu, menu);
			Controls.Add(menu);
		}

		public BarManager Manager { get; set; }
		public ToolbarForm ToolbarForm { get; set; }
		public BarItemLinkCollection TitleItemLinks { get; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			Height = menu.GetPreferredSize(Size.Empty).Height;
		}
	}
}
