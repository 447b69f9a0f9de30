// Stand-in for the DevExpress WinForms tree list (DevExpress.XtraTreeList, .Nodes, .Columns, .Menu),
// which no registry serves here: only the members the program uses. The control draws its own rows
// (column headers, indented nodes with expand buttons, check or radio boxes, state images, cells),
// edits a cell in a TextBox (ValidatingEditor, then CellValueChanged) and builds its popup menu in
// PopupMenuShowing. Bands and customization settings are stored, not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
	public enum TreeListViewStyle
	{
		Default,
		TreeList,
		TreeView
	}

	public enum NodeCheckBoxStyle
	{
		Default,
		Check,
		Radio
	}

	public enum NodeChangeTypeEnum
	{
		Expanded,
		CheckedState
	}

	public enum HitInfoType
	{
		None,
		Empty,
		Column,
		RowIndent,
		Button,
		NodeCheckBox,
		StateImage,
		Cell
	}

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(TreeListNode node)
		{
			Node = node;
		}

		public TreeListNode Node { get; }
	}

	public delegate void NodeEventHandler(object sender, NodeEventArgs e);

	public class FocusedNodeChangedEventArgs : NodeEventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node)
		{
			OldNode = oldNode;
		}

		public TreeListNode OldNode { get; }
	}

	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class CellValueChangedEventArgs : NodeEventArgs
	{
		public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value) : base(node)
		{
			Column = column;
			Value = value;
		}

		public TreeListColumn Column { get; }
		public object Value { get; }
	}

	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class NodeChangedEventArgs : NodeEventArgs
	{
		public NodeChangedEventArgs(TreeListNode node, NodeChangeTypeEnum changeType) : base(node)
		{
			ChangeType = changeType;
		}

		public NodeChangeTypeEnum ChangeType { get; }
	}

	public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);

	public class GetCustomNodeCellStyleEventArgs : NodeEventArgs
	{
		public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column, AppearanceObject appearance) : base(node)
		{
			Column = column;
			Appearance = appearance;
		}

		public TreeListColumn Column { get; }
		public AppearanceObject Appearance { get; }
	}

	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

	public class TreeListHitInfo
	{
		public TreeListNode Node { get; internal set; }
		public TreeListColumn Column { get; internal set; }
		public HitInfoType HitInfoType { get; internal set; }
	}

	public class PopupMenuShowingEventArgs : EventArgs
	{
		public PopupMenuShowingEventArgs(TreeListMenu menu, TreeListMenuType menuType, Point point, TreeListHitInfo hitInfo)
		{
			Menu = menu;
			MenuType = menuType;
			Point = point;
			HitInfo = hitInfo;
		}

		public TreeListMenu Menu { get; }
		public TreeListMenuType MenuType { get; }
		public Point Point { get; }
		public TreeListHitInfo HitInfo { get; }
		public bool Allow { get; set; } = true;
	}

	public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

	public class TreeListOptionsBehavior
	{
		public bool Editable { get; set; } = true;
		public bool ReadOnly { get; set; }
	}

	public class TreeListOptionsView
	{
		public NodeCheckBoxStyle RootCheckBoxStyle { get; set; }
		public bool ShowIndentAsRowStyle { get; set; }
	}

	public class TreeListOptionsSelection
	{
		public bool EnableAppearanceFocusedCell { get; set; } = true;
	}

	public class TreeListOptionsCustomization
	{
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool ShowBandsInCustomizationForm { get; set; } = true;
		public bool AllowBandMoving { get; set; } = true;
		public bool AllowColumnMoving { get; set; } = true;
		public bool AllowSort { get; set; } = true;
	}

	/// <summary>The selected nodes: the focused node, if any.</summary>
	public class TreeListMultiSelection : IEnumerable<TreeListNode>
	{
		private readonly TreeList treeList;

		internal TreeListMultiSelection(TreeList treeList)
		{
			this.treeList = treeList;
		}

		public int Count => treeList.FocusedNode == null ? 0 : 1;

		public IEnumerator<TreeListNode> GetEnumerator()
		{
			if (treeList.FocusedNode != null)
			{
				yield return treeList.FocusedNode;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class TreeList : Control, ISupportInitialize
	{
		private const int Indent = 18;
		private const int BoxSize = 16;
		private readonly VScrollBar scrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
		private readonly Color focusedBackColor = Color.FromArgb(204, 228, 247);
		private List<TreeListNode> rows;
		private bool anyChildren;
		private TreeListNode focusedNode;
		private int updateLock;
		private int nextId;
		private TextBox editor;
		private TreeListNode editNode;
		private TreeListColumn editColumn;
		private string editText;
		private bool editOnMouseUp;

		public TreeList()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			Nodes = new TreeListNodes(this, null);
			Columns = new TreeListColumnCollection(this);
			Selection = new TreeListMultiSelection(this);
			scrollBar.ValueChanged += (sender, e) => Invalidate();
			Controls.Add(scrollBar);
		}

		public TreeListNodes Nodes { get; }
		public TreeListColumnCollection Columns { get; }
		public List<TreeListBand> Bands { get; } = new List<TreeListBand>();
		public TreeListMultiSelection Selection { get; }
		public TreeListColumn FocusedColumn { get; set; }
		public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
		public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
		public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
		public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
		public object StateImageList { get; set; }
		public object MenuManager { get; set; }
		public TreeListColumn TreeViewColumn { get; set; }
		public string TreeViewFieldName { get; set; }
		public TreeListViewStyle ViewStyle { get; set; }
		public Rectangle CustomizationFormBounds { get; set; }

		public event NodeEventHandler AfterFocusNode;
		public event FocusedNodeChangedEventHandler FocusedNodeChanged;
		public event CellValueChangedEventHandler CellValueChanged;
		public event NodeChangedEventHandler NodeChanged;
		public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
		public event BaseContainerValidateEditorEventHandler ValidatingEditor;
		public event PopupMenuShowingEventHandler PopupMenuShowing;

		/// <summary>Setting it raises FocusedNodeChanged and AfterFocusNode.</summary>
		public TreeListNode FocusedNode
		{
			get => focusedNode;
			set
			{
				if (value == focusedNode)
				{
					return;
				}
				CloseEditor(false);
				TreeListNode old = focusedNode;
				focusedNode = value;
				for (TreeListNode parent = value?.ParentNode; parent != null; parent = parent.ParentNode)
				{
					parent.Expanded = true;
				}
				ScrollIntoView(value);
				Refresh(false);
				FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, value));
				AfterFocusNode?.Invoke(this, new NodeEventArgs(value));
			}
		}

		private int RowHeight => Font.Height + 6;

		private int HeaderHeight => ViewStyle == TreeListViewStyle.TreeView ? 0 : RowHeight + 2;

		private int VisibleRowCount => Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight);

		private List<TreeListNode> Rows
		{
			get
			{
				if (rows == null)
				{
					rows = new List<TreeListNode>();
					AddRows(Nodes);
					anyChildren = AllNodes(Nodes).Any(n => n.Nodes.Count > 0);
				}
				return rows;
			}
		}

		private void AddRows(TreeListNodes nodes)
		{
			foreach (TreeListNode node in nodes)
			{
				rows.Add(node);
				if (node.Expanded)
				{
					AddRows(node.Nodes);
				}
			}
		}

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
		{
			return AppendNode(nodeData, parentNode, null);
		}

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
		{
			TreeListNode node = new TreeListNode(this, nextId++, nodeData as object[] ?? new[] { nodeData }) { Tag = tag };
			(parentNode?.Nodes ?? Nodes).Add(node);
			return node;
		}

		public TreeListNode[] FindNodes(Predicate<TreeListNode> match)
		{
			return AllNodes(Nodes).Where(n => match(n)).ToArray();
		}

		public List<TreeListNode> GetAllCheckedNodes()
		{
			return AllNodes(Nodes).Where(n => n.Checked).ToList();
		}

		private static IEnumerable<TreeListNode> AllNodes(TreeListNodes nodes)
		{
			return nodes.SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
		}

		public void SelectNode(TreeListNode node)
		{
			FocusedNode = node;
		}

		public TreeListNode GetNodeAt(Point point)
		{
			return CalcHitInfo(point).Node;
		}

		public void BeginUpdate()
		{
			updateLock++;
		}

		public void EndUpdate()
		{
			updateLock = Math.Max(0, updateLock - 1);
			Refresh(true);
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			EndUpdate();
		}

		/// <summary>Redraws after a change, and recounts the rows when nodes were added, removed or expanded.</summary>
		internal void Refresh(bool rowsChanged)
		{
			if (rowsChanged)
			{
				rows = null;
			}
			if (updateLock > 0)
			{
				return;
			}
			int hidden = Rows.Count - VisibleRowCount;
			scrollBar.Visible = hidden > 0;
			scrollBar.Maximum = Math.Max(0, Rows.Count - 1);
			scrollBar.LargeChange = VisibleRowCount;
			scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Value, hidden));
			Invalidate();
		}

		/// <summary>Called before a node leaves the tree: focus moves to its neighbour.</summary>
		internal void OnNodeRemoving(TreeListNode node)
		{
			for (TreeListNode focused = focusedNode; focused != null; focused = focused.ParentNode)
			{
				if (focused == node)
				{
					FocusedNode = node.NextNode ?? node.PrevNode ?? node.ParentNode;
					break;
				}
			}
		}

		internal void OnNodeChanged(TreeListNode node, NodeChangeTypeEnum changeType)
		{
			Refresh(changeType == NodeChangeTypeEnum.Expanded);
			NodeChanged?.Invoke(this, new NodeChangedEventArgs(node, changeType));
		}

		private void ScrollIntoView(TreeListNode node)
		{
			int index = node == null ? -1 : Rows.IndexOf(node);
			if (index >= 0 && index < scrollBar.Value)
			{
				scrollBar.Value = index;
			}
			else if (index >= scrollBar.Value + VisibleRowCount)
			{
				scrollBar.Value = Math.Min(scrollBar.Maximum, index - VisibleRowCount + 1);
			}
		}

		private bool HasCheckBox(TreeListNode node)
		{
			return node.ParentNode == null && (OptionsView.RootCheckBoxStyle == NodeCheckBoxStyle.Check || OptionsView.RootCheckBoxStyle == NodeCheckBoxStyle.Radio);
		}

		/// <summary>The columns shown, left to right, with their left edge and width.</summary>
		private List<KeyValuePair<TreeListColumn, Rectangle>> ColumnBounds()
		{
			List<TreeListColumn> shown = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToList();
			if (ViewStyle == TreeListViewStyle.TreeView)
			{
				shown = shown.Take(1).ToList();
			}
			int width = ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0);
			int total = Math.Max(1, shown.Sum(c => c.Width));
			List<KeyValuePair<TreeListColumn, Rectangle>> bounds = new List<KeyValuePair<TreeListColumn, Rectangle>>();
			int left = 0;
			foreach (TreeListColumn column in shown)
			{
				int columnWidth = column == shown[shown.Count - 1] ? width - left : width * column.Width / total;
				bounds.Add(new KeyValuePair<TreeListColumn, Rectangle>(column, new Rectangle(left, 0, columnWidth, 0)));
				left += columnWidth;
			}
			return bounds;
		}

		/// <summary>Where the parts of a row's first cell begin: button, box, state image, text.</summary>
		private int[] TreeParts(TreeListNode node)
		{
			int x = node.Level * Indent;
			int button = x;
			if (Rows.Count > 0 && anyChildren)
			{
				x += Indent;
			}
			int box = x;
			if (HasCheckBox(node))
			{
				x += BoxSize + 2;
			}
			int image = x;
			if (StateImageList != null && node.StateImageIndex >= 0)
			{
				x += BoxSize + 2;
			}
			return new[] { button, box, image, x + 3 };
		}

		public TreeListHitInfo CalcHitInfo(Point point)
		{
			TreeListHitInfo hit = new TreeListHitInfo { HitInfoType = HitInfoType.None };
			List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
			KeyValuePair<TreeListColumn, Rectangle> column = columns.FirstOrDefault(c => point.X >= c.Value.Left && point.X < c.Value.Right);
			hit.Column = column.Key;
			if (point.Y < HeaderHeight)
			{
				hit.HitInfoType = HitInfoType.Column;
				return hit;
			}
			int index = scrollBar.Value + (point.Y - HeaderHeight) / RowHeight;
			if (index >= Rows.Count || column.Key == null)
			{
				hit.HitInfoType = HitInfoType.Empty;
				return hit;
			}
			hit.Node = Rows[index];
			hit.HitInfoType = HitInfoType.Cell;
			if (column.Key == columns[0].Key)
			{
				int[] parts = TreeParts(hit.Node);
				HitInfoType[] types = { HitInfoType.RowIndent, HitInfoType.Button, HitInfoType.NodeCheckBox, HitInfoType.StateImage };
				int x = point.X - column.Value.Left;
				for (int i = 0; i < parts.Length; i++)
				{
					if (x < parts[i])
					{
						hit.HitInfoType = types[i];
						break;
					}
				}
			}
			return hit;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
			if (HeaderHeight > 0)
			{
				foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
				{
					Rectangle cell = new Rectangle(column.Value.Left, 0, column.Value.Width, HeaderHeight);
					g.FillRectangle(SystemBrushes.Control, cell);
					ControlPaint.DrawBorder3D(g, cell, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
					TextRenderer.DrawText(g, column.Key.Caption, Font, Rectangle.Inflate(cell, -4, 0), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
				}
			}
			for (int index = scrollBar.Value, y = HeaderHeight; index < Rows.Count && y < ClientSize.Height; index++, y += RowHeight)
			{
				TreeListNode node = Rows[index];
				Rectangle row = new Rectangle(0, y, ClientSize.Width, RowHeight);
				if (node == focusedNode)
				{
					using (SolidBrush brush = new SolidBrush(focusedBackColor))
					{
						g.FillRectangle(brush, row);
					}
				}
				g.DrawLine(SystemPens.ControlLight, 0, row.Bottom - 1, row.Right, row.Bottom - 1);
				foreach (KeyValuePair<TreeListColumn, Rectangle> column in columns)
				{
					Rectangle cell = new Rectangle(column.Value.Left, y, column.Value.Width, RowHeight);
					int textLeft = column.Key == columns[0].Key ? PaintTreeParts(g, node, cell) : 3;
					AppearanceObject appearance = new AppearanceObject { ForeColor = ForeColor };
					NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(node, column.Key, appearance));
					if (!appearance.BackColor.IsEmpty)
					{
						using (SolidBrush brush = new SolidBrush(appearance.BackColor))
						{
							g.FillRectangle(brush, cell);
						}
					}
					Rectangle text = new Rectangle(cell.Left + textLeft, cell.Top, Math.Max(0, cell.Width - textLeft - 3), cell.Height);
					TextRenderer.DrawText(g, Convert.ToString(node[column.Key]), appearance.Font ?? Font, text, appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
				}
			}
		}

		private int PaintTreeParts(Graphics g, TreeListNode node, Rectangle cell)
		{
			int[] parts = TreeParts(node);
			int middle = cell.Top + cell.Height / 2;
			if (node.Nodes.Count > 0)
			{
				Rectangle button = new Rectangle(cell.Left + parts[0] + 4, middle - 5, 9, 9);
				g.FillRectangle(SystemBrushes.Window, button);
				g.DrawRectangle(SystemPens.ControlDark, button);
				g.DrawLine(SystemPens.ControlText, button.Left + 2, middle, button.Right - 2, middle);
				if (!node.Expanded)
				{
					g.DrawLine(SystemPens.ControlText, button.Left + 4, button.Top + 2, button.Left + 4, button.Bottom - 2);
				}
			}
			if (HasCheckBox(node))
			{
				Rectangle box = new Rectangle(cell.Left + parts[1] + 1, middle - 7, 14, 14);
				ButtonState state = node.Checked ? ButtonState.Checked : ButtonState.Normal;
				if (OptionsView.RootCheckBoxStyle == NodeCheckBoxStyle.Radio)
				{
					ControlPaint.DrawRadioButton(g, box, state);
				}
				else
				{
					ControlPaint.DrawCheckBox(g, box, state);
				}
			}
			Image image = (StateImageList as ImageCollection)?.Images[node.StateImageIndex];
			if (image != null && parts[3] - parts[2] > 3)
			{
				g.DrawImage(image, new Rectangle(cell.Left + parts[2], middle - 8, BoxSize, BoxSize));
			}
			return parts[3];
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Refresh(false);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A refused value keeps the editor open.
			if (!CloseEditor(true))
			{
				return;
			}
			Focus();
			TreeListHitInfo hit = CalcHitInfo(e.Location);
			editOnMouseUp = false;
			if (hit.Node != null)
			{
				bool cellWasFocused = hit.Node == focusedNode && hit.Column == FocusedColumn;
				if (e.Button == MouseButtons.Left && hit.HitInfoType == HitInfoType.Button)
				{
					hit.Node.Expanded = !hit.Node.Expanded;
				}
				else if (e.Button == MouseButtons.Left && hit.HitInfoType == HitInfoType.NodeCheckBox)
				{
					ToggleCheck(hit.Node);
				}
				FocusedNode = hit.Node;
				if (hit.HitInfoType == HitInfoType.Cell)
				{
					FocusedColumn = hit.Column;
				}
				editOnMouseUp = e.Button == MouseButtons.Left && e.Clicks == 1 && cellWasFocused && hit.HitInfoType == HitInfoType.Cell;
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (editOnMouseUp)
			{
				editOnMouseUp = false;
				ShowEditor();
			}
			if (e.Button == MouseButtons.Right)
			{
				ShowPopupMenu(e.Location);
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (scrollBar.Visible)
			{
				scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, scrollBar.Value - Math.Sign(e.Delta) * 3));
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			int index = focusedNode == null ? -1 : Rows.IndexOf(focusedNode);
			switch (e.KeyCode)
			{
			case Keys.Up:
			case Keys.Down:
			case Keys.PageUp:
			case Keys.PageDown:
				int step = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : e.KeyCode == Keys.PageUp ? -VisibleRowCount : VisibleRowCount;
				if (Rows.Count > 0)
				{
					FocusedNode = Rows[Math.Max(0, Math.Min(Rows.Count - 1, index + step))];
				}
				break;
			case Keys.Left:
				if (focusedNode != null && focusedNode.Expanded)
				{
					focusedNode.Expanded = false;
				}
				else if (focusedNode?.ParentNode != null)
				{
					FocusedNode = focusedNode.ParentNode;
				}
				break;
			case Keys.Right:
				if (focusedNode != null)
				{
					focusedNode.Expanded = true;
				}
				break;
			case Keys.Space:
				if (focusedNode != null && HasCheckBox(focusedNode))
				{
					ToggleCheck(focusedNode);
				}
				break;
			case Keys.F2:
			case Keys.Enter:
				ShowEditor();
				break;
			}
		}

		/// <summary>A user click on a box: a radio box checks its node and clears the other roots.</summary>
		private void ToggleCheck(TreeListNode node)
		{
			if (OptionsView.RootCheckBoxStyle != NodeCheckBoxStyle.Radio)
			{
				node.Checked = !node.Checked;
				return;
			}
			if (node.Checked)
			{
				return;
			}
			foreach (TreeListNode other in Nodes)
			{
				other.SetCheckedSilently(false);
			}
			node.Checked = true;
		}

		private void ShowPopupMenu(Point point)
		{
			if (PopupMenuShowing == null)
			{
				return;
			}
			TreeListHitInfo hit = CalcHitInfo(point);
			TreeListMenuType menuType = hit.Node != null ? TreeListMenuType.Node : hit.HitInfoType == HitInfoType.Column ? TreeListMenuType.Column : TreeListMenuType.User;
			PopupMenuShowingEventArgs e = new PopupMenuShowingEventArgs(new TreeListMenu(this), menuType, point, hit);
			PopupMenuShowing(this, e);
			if (e.Allow && e.Menu.Items.Count > 0)
			{
				e.Menu.ShowPopup(this, point);
			}
		}

		private bool CanEdit(TreeListColumn column)
		{
			return column != null && OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly;
		}

		/// <summary>Opens a text editor over the focused cell.</summary>
		public void ShowEditor()
		{
			List<KeyValuePair<TreeListColumn, Rectangle>> columns = ColumnBounds();
			TreeListColumn column = FocusedColumn ?? columns.FirstOrDefault().Key;
			int index = focusedNode == null ? -1 : Rows.IndexOf(focusedNode);
			if (editor != null || index < 0 || !CanEdit(column) || !columns.Any(c => c.Key == column))
			{
				return;
			}
			ScrollIntoView(focusedNode);
			Rectangle cell = columns.First(c => c.Key == column).Value;
			int textLeft = column == columns[0].Key ? TreeParts(focusedNode)[3] : 0;
			FocusedColumn = column;
			editNode = focusedNode;
			editColumn = column;
			editText = Convert.ToString(focusedNode[column]);
			editor = new TextBox { Text = editText, BorderStyle = BorderStyle.FixedSingle };
			editor.SetBounds(cell.Left + textLeft, HeaderHeight + (index - scrollBar.Value) * RowHeight, cell.Width - textLeft, RowHeight);
			editor.KeyDown += (sender, e) =>
			{
				if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
				{
					e.Handled = e.SuppressKeyPress = true;
					CloseEditor(e.KeyCode == Keys.Enter);
				}
			};
			editor.Leave += (sender, e) => CloseEditor(true);
			Controls.Add(editor);
			editor.Focus();
			editor.SelectAll();
		}

		/// <summary>
		/// Ends editing. A changed text is validated (ValidatingEditor may change the value or refuse
		/// it, which keeps the editor open), stored, and reported by CellValueChanged.
		/// </summary>
		public bool CloseEditor(bool post)
		{
			if (editor == null)
			{
				return true;
			}
			object value = editor.Text;
			if (post && editor.Text != editText)
			{
				BaseContainerValidateEditorEventArgs e = new BaseContainerValidateEditorEventArgs(value);
				ValidatingEditor?.Invoke(this, e);
				if (!e.Valid)
				{
					editor.BackColor = Color.MistyRose;
					TextBox current = editor;
					BeginInvoke(new Action(() =>
					{
						if (!current.IsDisposed)
						{
							current.Focus();
						}
					}));
					return false;
				}
				value = e.Value;
			}
			TextBox closing = editor;
			editor = null;
			Controls.Remove(closing);
			closing.Dispose();
			Focus();
			if (post && closing.Text != editText)
			{
				editNode.SetValue(editColumn, value);
				CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(editNode, editColumn, value));
			}
			return true;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			Refresh(false);
		}
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	public class TreeListNode
	{
		private readonly List<object> values;
		private readonly Dictionary<string, object> unboundValues = new Dictionary<string, object>();
		private bool isChecked;
		private bool expanded;
		private int stateImageIndex = -1;

		internal TreeListNode(TreeList treeList, int id, object[] values)
		{
			TreeList = treeList;
			Id = id;
			this.values = new List<object>(values);
			Nodes = new TreeListNodes(treeList, this);
		}

		public TreeList TreeList { get; }
		public int Id { get; }
		public object Tag { get; set; }
		public TreeListNodes Nodes { get; }
		public TreeListNode ParentNode { get; internal set; }
		internal TreeListNodes Owner { get; set; }

		public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

		public TreeListNode NextNode
		{
			get
			{
				int index = Owner?.IndexOf(this) ?? -1;
				return index >= 0 && index + 1 < Owner.Count ? Owner[index + 1] : null;
			}
		}

		public TreeListNode PrevNode
		{
			get
			{
				int index = Owner?.IndexOf(this) ?? -1;
				return index > 0 ? Owner[index - 1] : null;
			}
		}

		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value)
				{
					return;
				}
				isChecked = value;
				TreeList.OnNodeChanged(this, NodeChangeTypeEnum.CheckedState);
			}
		}

		internal void SetCheckedSilently(bool value)
		{
			isChecked = value;
		}

		public bool Expanded
		{
			get => expanded;
			set
			{
				if (expanded == value)
				{
					return;
				}
				expanded = value;
				TreeList.OnNodeChanged(this, NodeChangeTypeEnum.Expanded);
			}
		}

		public int StateImageIndex
		{
			get => stateImageIndex;
			set
			{
				stateImageIndex = value;
				TreeList.Refresh(false);
			}
		}

		/// <summary>A cell value by column, by column field name, or by column index.</summary>
		public object this[object column]
		{
			get => GetValue(column);
			set => SetValue(column, value);
		}

		public object GetValue(object column)
		{
			int index = ColumnIndex(column);
			if (index >= 0)
			{
				return index < values.Count ? values[index] : null;
			}
			return column is string name && unboundValues.TryGetValue(name, out object value) ? value : null;
		}

		public void SetValue(object column, object value)
		{
			int index = ColumnIndex(column);
			if (index < 0)
			{
				unboundValues[Convert.ToString(column)] = value;
				return;
			}
			while (values.Count <= index)
			{
				values.Add(null);
			}
			values[index] = value;
			TreeList.Refresh(false);
		}

		private int ColumnIndex(object column)
		{
			if (column is int index)
			{
				return index;
			}
			TreeListColumn treeColumn = column as TreeListColumn ?? TreeList.Columns[column as string];
			return treeColumn == null ? -1 : TreeList.Columns.IndexOf(treeColumn);
		}
	}

	public class TreeListNodes : IEnumerable<TreeListNode>
	{
		private readonly List<TreeListNode> nodes = new List<TreeListNode>();
		private readonly TreeList treeList;
		private readonly TreeListNode parent;

		internal TreeListNodes(TreeList treeList, TreeListNode parent)
		{
			this.treeList = treeList;
			this.parent = parent;
		}

		public int Count => nodes.Count;

		public TreeListNode this[int index] => nodes[index];

		internal int IndexOf(TreeListNode node)
		{
			return nodes.IndexOf(node);
		}

		internal void Add(TreeListNode node)
		{
			node.ParentNode = parent;
			node.Owner = this;
			nodes.Add(node);
			treeList.Refresh(true);
		}

		public void Remove(TreeListNode node)
		{
			if (!nodes.Contains(node))
			{
				return;
			}
			treeList.OnNodeRemoving(node);
			nodes.Remove(node);
			node.Owner = null;
			treeList.Refresh(true);
		}

		public void Clear()
		{
			foreach (TreeListNode node in nodes.ToArray())
			{
				Remove(node);
			}
		}

		public IEnumerator<TreeListNode> GetEnumerator()
		{
			return nodes.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

namespace DevExpress.XtraTreeList.Columns
{
	public class TreeListOptionsColumn
	{
		public bool AllowEdit { get; set; } = true;
		public bool ReadOnly { get; set; }
	}

	public class TreeListColumn
	{
		private string caption;
		private bool visible = true;
		private int width = 75;

		internal TreeList TreeList { get; set; }
		public string FieldName { get; set; }
		public string Name { get; set; }
		public int VisibleIndex { get; set; } = -1;
		public string ToolTip { get; set; }
		public ColumnSortMode SortMode { get; set; }
		public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

		public string Caption
		{
			get => caption ?? FieldName;
			set
			{
				caption = value;
				TreeList?.Refresh(false);
			}
		}

		public bool Visible
		{
			get => visible;
			set
			{
				visible = value;
				TreeList?.Refresh(false);
			}
		}

		public int Width
		{
			get => width;
			set
			{
				width = value;
				TreeList?.Refresh(false);
			}
		}
	}

	public class TreeListColumnCollection : Collection<TreeListColumn>
	{
		private readonly TreeList treeList;

		internal TreeListColumnCollection(TreeList treeList)
		{
			this.treeList = treeList;
		}

		/// <summary>The first column with this field name, or null.</summary>
		public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName);

		public void AddRange(TreeListColumn[] columns)
		{
			foreach (TreeListColumn column in columns)
			{
				Add(column);
			}
		}

		protected override void InsertItem(int index, TreeListColumn item)
		{
			base.InsertItem(index, item);
			item.TreeList = treeList;
			treeList.Refresh(false);
		}
	}

	public class TreeListBand
	{
		public string Caption { get; set; }
		public string Name { get; set; }
		public List<TreeListColumn> Columns { get; } = new List<TreeListColumn>();
	}

}

namespace DevExpress.XtraTreeList.Menu
{
	public enum TreeListMenuType
	{
		User,
		Column,
		Node
	}

	public class TreeListMenu : DXPopupMenu
	{
		public TreeListMenu(TreeList treeList)
		{
			TreeList = treeList;
		}

		public TreeList TreeList { get; }
	}
}
