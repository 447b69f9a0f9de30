// Stand-in for the DevExpress WinForms grid (DevExpress.XtraGrid, .Columns, .Views.Base, .Views.Grid),
// which no registry serves here: only the members the program uses. GridControl shows the rows of its
// data source list in a read-only DataGridView, one column per GridColumn bound to the public property
// named by its FieldName; double-click or Enter on a row opens the view's edit form in a modal dialog.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode
	{
		Default,
		Custom
	}

	public class GridControl : Control, ISupportInitialize
	{
		private readonly DataGridView grid = new DataGridView
		{
			Dock = DockStyle.Fill,
			ReadOnly = true,
			AllowUserToAddRows = false,
			AllowUserToDeleteRows = false,
			AllowUserToResizeRows = false,
			RowHeadersVisible = false,
			SelectionMode = DataGridViewSelectionMode.FullRowSelect,
			MultiSelect = false,
			AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
			BackgroundColor = SystemColors.Window
		};
		private object dataSource;
		private BaseView mainView;

		public GridControl()
		{
			Controls.Add(grid);
			grid.CellDoubleClick += (sender, e) =>
			{
				if (e.RowIndex >= 0)
				{
					(mainView as GridView)?.ShowEditForm(e.RowIndex);
				}
			};
			grid.KeyDown += (sender, e) =>
			{
				if (e.KeyCode == Keys.Enter && grid.CurrentRow != null)
				{
					e.Handled = true;
					(mainView as GridView)?.ShowEditForm(grid.CurrentRow.Index);
				}
			};
		}

		/// <summary>A list shows its items as rows; anything else (such as a Type) shows no rows.</summary>
		public object DataSource
		{
			get => dataSource;
			set
			{
				dataSource = value;
				RefreshDataSource();
			}
		}

		internal IList List => dataSource as IList;

		public BaseView MainView
		{
			get => mainView;
			set
			{
				mainView = value;
				if (value is GridView view)
				{
					view.GridControl = this;
				}
			}
		}

		public List<BaseView> ViewCollection { get; } = new List<BaseView>();

		/// <summary>Reads the rows again from the data source.</summary>
		public void RefreshDataSource()
		{
			GridView view = mainView as GridView;
			if (view == null)
			{
				return;
			}
			int current = grid.CurrentRow?.Index ?? -1;
			grid.Rows.Clear();
			grid.Columns.Clear();
			GridColumn[] columns = view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToArray();
			foreach (GridColumn column in columns)
			{
				grid.Columns.Add(new DataGridViewTextBoxColumn { Name = column.FieldName, HeaderText = column.Caption ?? column.FieldName, SortMode = DataGridViewColumnSortMode.NotSortable });
			}
			for (int row = 0; row < view.RowCount && columns.Length > 0; row++)
			{
				grid.Rows.Add(columns.Select(c => (object)Convert.ToString(view.GetRowCellValue(row, c.FieldName))).ToArray());
			}
			if (current >= 0 && current < grid.Rows.Count)
			{
				grid.CurrentCell = grid.Rows[current].Cells[0];
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			RefreshDataSource();
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public class GridColumn
	{
		public string FieldName { get; set; }
		public string Name { get; set; }
		public string Caption { get; set; }
		public bool Visible { get; set; }
		public int VisibleIndex { get; set; } = -1;
	}

}

namespace DevExpress.XtraGrid.Views.Base
{
	public class BaseView : InitComponent
	{
		public string Name { get; set; }
	}
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum GridEditingMode
	{
		Default,
		EditForm
	}

	public enum EditFormResult
	{
		None,
		Update,
		Cancel
	}

	public class GridOptionsBehavior
	{
		public GridEditingMode EditingMode { get; set; }
	}

	public class GridOptionsCustomization
	{
		public bool AllowQuickHideColumns { get; set; } = true;
		public bool AllowSort { get; set; } = true;
	}

	public class GridOptionsNavigation
	{
		public bool AutoFocusNewRow { get; set; }
	}

	public class GridOptionsView
	{
		public bool ShowGroupPanel { get; set; } = true;
	}

	public class GridOptionsEditForm
	{
		public EditFormUserControl CustomEditFormLayout { get; set; }
	}

	public class EditFormUserControl : XtraUserControl
	{
	}

	public class EditFormShowingEventArgs : EventArgs
	{
		public EditFormShowingEventArgs(int rowHandle)
		{
			RowHandle = rowHandle;
		}

		public int RowHandle { get; }
		public bool Allow { get; set; } = true;
	}

	public delegate void EditFormShowingEventHandler(object sender, EditFormShowingEventArgs e);

	public class EditFormHiddenEventArgs : EventArgs
	{
		public EditFormHiddenEventArgs(EditFormResult result)
		{
			Result = result;
		}

		public EditFormResult Result { get; }
	}

	public delegate void EditFormHiddenEventHandler(object sender, EditFormHiddenEventArgs e);

	public class GridView : BaseView
	{
		public GridControl GridControl { get; set; }
		public List<GridColumn> Columns { get; } = new List<GridColumn>();
		public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
		public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
		public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
		public GridOptionsView OptionsView { get; } = new GridOptionsView();
		public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();

		public event EditFormShowingEventHandler EditFormShowing;
		public event EditFormHiddenEventHandler EditFormHidden;

		public int RowCount => GridControl?.List?.Count ?? 0;

		/// <summary>Rows are never sorted or grouped, so a row handle is the list index.</summary>
		public int GetDataSourceRowIndex(int rowHandle)
		{
			return rowHandle;
		}

		public object GetRowCellValue(int rowHandle, string fieldName)
		{
			object row = rowHandle >= 0 && rowHandle < RowCount ? GridControl.List[rowHandle] : null;
			return row == null ? null : TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
		}

		/// <summary>
		/// Raises EditFormShowing, shows the custom edit form layout in a modal dialog with OK and
		/// Cancel (centred on the screen, and no taller than it), then raises EditFormHidden and reads
		/// the rows again.
		/// </summary>
		public void ShowEditForm(int rowHandle)
		{
			if (rowHandle < 0 || rowHandle >= RowCount)
			{
				return;
			}
			EditFormShowingEventArgs showing = new EditFormShowingEventArgs(rowHandle);
			EditFormShowing?.Invoke(this, showing);
			if (!showing.Allow)
			{
				return;
			}
			DialogResult result = DialogResult.OK;
			EditFormUserControl layout = OptionsEditForm.CustomEditFormLayout;
			if (layout != null)
			{
				using (Form dialog = new Form { StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false, MinimizeBox = false, MaximizeBox = false })
				{
					Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Top | AnchorStyles.Right };
					Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Top | AnchorStyles.Right };
					Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = ok.Height + 12 };
					buttons.Controls.Add(ok);
					buttons.Controls.Add(cancel);
					int contentHeight = layout.Controls.Count == 0 ? layout.Height : layout.Controls.Cast<Control>().Sum(c => c.Height + c.Margin.Vertical);
					int contentWidth = layout.Controls.Count == 0 ? layout.Width : layout.Controls.Cast<Control>().Max(c => c.Width + c.Margin.Horizontal);
					dialog.ClientSize = new Size(Math.Max(contentWidth + SystemInformation.VerticalScrollBarWidth, 400), Math.Min(contentHeight + buttons.Height, Math.Min(640, Screen.PrimaryScreen.WorkingArea.Height)));
					cancel.Location = new Point(buttons.Width - cancel.Width - 8, 6);
					ok.Location = new Point(cancel.Left - ok.Width - 8, 6);
					layout.Dock = DockStyle.Fill;
					layout.AutoScroll = true;
					dialog.Controls.Add(buttons);
					dialog.Controls.Add(layout);
					dialog.Controls.SetChildIndex(layout, 0);
					dialog.AcceptButton = ok;
					dialog.CancelButton = cancel;
					result = dialog.ShowDialog(GridControl?.FindForm());
					// The layout belongs to the caller and must outlive the dialog.
					dialog.Controls.Remove(layout);
				}
			}
			EditFormHidden?.Invoke(this, new EditFormHiddenEventArgs(result == DialogResult.OK ? EditFormResult.Update : EditFormResult.Cancel));
			GridControl?.RefreshDataSource();
		}
	}
}
