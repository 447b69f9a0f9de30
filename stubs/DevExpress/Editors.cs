// Stand-in for DevExpress WinForms editors (DevExpress.XtraEditors, .Controls, .Repository,
// DevExpress.XtraTab, DevExpress.XtraSplashScreen), which no registry serves here: only the members
// the program uses, built on the System.Windows.Forms controls. Appearance is stored, not drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class FormIconOptions
	{
		public bool ShowIcon { get; set; } = true;
		public SvgImage SvgImage { get; set; }
		public Image Image { get; set; }
	}

	public class XtraForm : Form
	{
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public FormIconOptions IconOptions { get; } = new FormIconOptions();
	}

	public class XtraUserControl : UserControl
	{
		public AppearanceObject Appearance { get; } = new AppearanceObject();

		/// <summary>
		/// As .NET does, a child is selected only once this control has become its container's
		/// active control: where the control being left refuses its value, the focus stays there
		/// (Mono goes on and validates it again).
		/// </summary>
		protected override void Select(bool directed, bool forward)
		{
			IContainerControl container = Parent?.GetContainerControl();
			if (container != null)
			{
				container.ActiveControl = this;
			}
			if (directed && (container == null || container.ActiveControl == this))
			{
				SelectNextControl(null, forward, true, true, false);
			}
		}
	}

	public static class WindowsFormsSettings
	{
		public static TouchUIMode TouchUIMode { get; set; } = TouchUIMode.Default;
		public static DefaultBoolean CompactUIMode { get; set; } = DefaultBoolean.Default;
	}

	public class SimpleButton : Button
	{
		public object StyleController { get; set; }
	}

	public class LabelControl : Label
	{
		public LabelControl()
		{
			AutoSize = true;
		}

		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class TextEdit : TextBox
	{
		public TextEdit()
		{
			Properties = CreateProperties();
			Properties.Changed = ApplyProperties;
		}

		protected virtual RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemTextEdit();
		}

		public RepositoryItemTextEdit Properties { get; }

		public object MenuManager { get; set; }

		public object EditValue
		{
			get => Text;
			set => Text = value?.ToString() ?? string.Empty;
		}

		protected virtual void ApplyProperties()
		{
			ReadOnly = Properties.ReadOnly;
		}

		/// <summary>
		/// As .NET's message handling does, an exception from a Validating handler goes to
		/// Application.ThreadException whatever started the validation (under Mono a Tab's
		/// validation runs outside the catch that raises it), once the focus change it stopped has
		/// ended; the handler's Cancel is kept, so the focus stays here. A click validates twice
		/// under Mono: one exception is reported at a time.
		/// </summary>
		protected override void OnValidating(CancelEventArgs e)
		{
			try
			{
				base.OnValidating(e);
			}
			catch (Exception ex)
			{
				if (!reporting)
				{
					reporting = true;
					BeginInvoke(new Action(() =>
					{
						Application.OnThreadException(ex);
						reporting = false;
					}));
				}
			}
		}

		private bool reporting;
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			Multiline = true;
			ScrollBars = ScrollBars.Vertical;
		}

		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemMemoEdit();
		}

		public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

		protected override void ApplyProperties()
		{
			base.ApplyProperties();
			WordWrap = Properties.WordWrap;
		}
	}

	public class ComboBoxEdit : ComboBox
	{
		public ComboBoxEdit()
		{
			Properties.Changed = () =>
			{
				DropDownStyle = Properties.TextEditStyle == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
				Properties.Items.CopyTo(Items);
			};
		}

		public RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();

		public object EditValue
		{
			get => SelectedItem ?? Text;
			set => SelectedItem = value;
		}
	}

	public class CheckEdit : CheckBox
	{
		public CheckEdit()
		{
			Properties.Changed = () =>
			{
				Text = Properties.Caption;
				AutoCheck = !Properties.ReadOnly;
			};
		}

		public RepositoryItemCheckEdit Properties { get; } = new RepositoryItemCheckEdit();
	}

	/// <summary>Radio buttons stacked top to bottom, one per item.</summary>
	public class RadioGroup : Panel
	{
		private int selectedIndex = -1;

		public RadioGroup()
		{
			Properties.Items.Changed = BuildButtons;
		}

		public RepositoryItemRadioGroup Properties { get; } = new RepositoryItemRadioGroup();

		public event EventHandler SelectedIndexChanged;

		public object EditValue => selectedIndex >= 0 && selectedIndex < Properties.Items.Count ? Properties.Items[selectedIndex].Value : null;

		public int SelectedIndex
		{
			get => selectedIndex;
			set
			{
				if (value == selectedIndex)
				{
					return;
				}
				selectedIndex = value;
				for (int i = 0; i < Controls.Count; i++)
				{
					((RadioButton)Controls[i]).Checked = i == value;
				}
				SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		private void BuildButtons()
		{
			Controls.Clear();
			for (int i = 0; i < Properties.Items.Count; i++)
			{
				int index = i;
				RadioButton button = new RadioButton { Text = Properties.Items[i].Description, Checked = i == selectedIndex };
				button.CheckedChanged += (sender, e) =>
				{
					if (button.Checked)
					{
						SelectedIndex = index;
					}
				};
				Controls.Add(button);
			}
			PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int count = Math.Max(1, Controls.Count);
			for (int i = 0; i < Controls.Count; i++)
			{
				Controls[i].SetBounds(4, i * ClientSize.Height / count, ClientSize.Width - 8, ClientSize.Height / count);
			}
		}
	}

	/// <summary>A panel with a caption row; docked children sit below the caption.</summary>
	public class GroupControl : Panel, ISupportInitialize
	{
		private const int CaptionHeight = 21;

		public GroupControl()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public AppearanceObject Appearance { get; } = new AppearanceObject();

		[Browsable(true)]
		public override string Text
		{
			get => base.Text;
			set
			{
				base.Text = value;
				Invalidate();
			}
		}

		public override Rectangle DisplayRectangle => new Rectangle(2, CaptionHeight + 2, Math.Max(0, Width - 4), Math.Max(0, Height - CaptionHeight - 4));

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle caption = new Rectangle(0, 0, Width - 1, CaptionHeight);
			using (SolidBrush brush = new SolidBrush(SystemColors.ControlLight))
			{
				e.Graphics.FillRectangle(brush, caption);
			}
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
			e.Graphics.DrawLine(SystemPens.ControlDark, 0, CaptionHeight, Width - 1, CaptionHeight);
			TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(6, 0, Width - 12, CaptionHeight), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		private BorderStyles borderStyle = BorderStyles.Default;

		public PanelControl()
		{
			base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		}

		public AppearanceObject Appearance { get; } = new AppearanceObject();

		public new BorderStyles BorderStyle
		{
			get => borderStyle;
			set
			{
				borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public enum SplitPanelVisibility
	{
		Both,
		Panel1,
		Panel2
	}

	public enum SplitCollapsePanel
	{
		None,
		Panel1,
		Panel2
	}

	public enum SplitFixedPanel
	{
		None,
		Panel1,
		Panel2
	}

	public class SplitGroupPanel : Panel, ISupportInitialize
	{
		[Browsable(true)]
		public override string Text
		{
			get => base.Text;
			set => base.Text = value;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// Two panels with a splitter: side by side when Horizontal, else stacked. The fixed panel keeps
	/// SplitterPosition as its size; PanelVisibility and Collapsed hide one panel.
	/// </summary>
	public class SplitContainerControl : Control, ISupportInitialize
	{
		private readonly Splitter splitter = new Splitter();
		private bool horizontal = true;
		private bool collapsed;
		private int splitterPosition = 100;
		private SplitPanelVisibility panelVisibility;
		private SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;

		public SplitContainerControl()
		{
			Controls.Add(Panel2);
			Controls.Add(splitter);
			Controls.Add(Panel1);
			splitter.SplitterMoved += (sender, e) => splitterPosition = FixedGroup.Dock == DockStyle.Left || FixedGroup.Dock == DockStyle.Right ? FixedGroup.Width : FixedGroup.Height;
			ApplyLayout();
		}

		public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel();
		public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel();
		public SplitCollapsePanel CollapsePanel { get; set; }

		private SplitGroupPanel FixedGroup => fixedPanel == SplitFixedPanel.Panel2 ? Panel2 : Panel1;

		public bool Horizontal
		{
			get => horizontal;
			set
			{
				horizontal = value;
				ApplyLayout();
			}
		}

		public SplitFixedPanel FixedPanel
		{
			get => fixedPanel;
			set
			{
				fixedPanel = value;
				ApplyLayout();
			}
		}

		public int SplitterPosition
		{
			get => splitterPosition;
			set
			{
				splitterPosition = value;
				ApplyLayout();
			}
		}

		public SplitPanelVisibility PanelVisibility
		{
			get => panelVisibility;
			set
			{
				panelVisibility = value;
				ApplyLayout();
			}
		}

		public bool Collapsed
		{
			get => collapsed;
			set
			{
				collapsed = value;
				ApplyLayout();
			}
		}

		private void ApplyLayout()
		{
			bool show1 = panelVisibility != SplitPanelVisibility.Panel2 && !(collapsed && CollapsePanel == SplitCollapsePanel.Panel1);
			bool show2 = panelVisibility != SplitPanelVisibility.Panel1 && !(collapsed && CollapsePanel == SplitCollapsePanel.Panel2);
			SplitGroupPanel fixedGroup = FixedGroup;
			SplitGroupPanel fillGroup = fixedGroup == Panel1 ? Panel2 : Panel1;
			DockStyle edge = horizontal ? (fixedGroup == Panel1 ? DockStyle.Left : DockStyle.Right) : (fixedGroup == Panel1 ? DockStyle.Top : DockStyle.Bottom);
			Panel1.Visible = show1;
			Panel2.Visible = show2;
			splitter.Visible = show1 && show2;
			fixedGroup.Dock = show1 && show2 ? edge : DockStyle.Fill;
			fillGroup.Dock = DockStyle.Fill;
			splitter.Dock = edge;
			if (horizontal)
			{
				fixedGroup.Width = splitterPosition;
			}
			else
			{
				fixedGroup.Height = splitterPosition;
			}
			Controls.SetChildIndex(fillGroup, 0);
			Controls.SetChildIndex(splitter, 1);
			Controls.SetChildIndex(fixedGroup, 2);
			PerformLayout();
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public enum SvgImageSizeMode
	{
		Squeeze
	}

	/// <summary>Holds an SVG image; the repository has no SVG data, so nothing is drawn.</summary>
	public class SvgImageBox : Control, ISupportInitialize
	{
		public SvgImageSizeMode SizeMode { get; set; }
		public SvgImage SvgImage { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines
	{
		Combo
	}

	public enum BorderStyles
	{
		Default,
		NoBorder
	}

	public enum TextEditStyles
	{
		Standard,
		DisableTextEditor
	}

	public class EditorButton
	{
		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; set; }
	}

	public class RadioGroupItem
	{
		public RadioGroupItem(object value, string description)
		{
			Value = value;
			Description = description;
		}

		public object Value { get; set; }
		public string Description { get; set; }
	}

	/// <summary>A list that tells its owner when it changes.</summary>
	public class NotifyingCollection<T> : Collection<T>
	{
		internal Action Changed;

		public void AddRange(T[] items)
		{
			foreach (T item in items)
			{
				Items.Add(item);
			}
			Changed?.Invoke();
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			Changed?.Invoke();
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			Changed?.Invoke();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			Changed?.Invoke();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			Changed?.Invoke();
		}
	}

	public class RadioGroupItemCollection : NotifyingCollection<RadioGroupItem>
	{
	}

	public class BaseContainerValidateEditorEventArgs : EventArgs
	{
		public BaseContainerValidateEditorEventArgs(object value)
		{
			Value = value;
		}

		public object Value { get; set; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}

	public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItem : InitComponent
	{
		/// <summary>Applies changed settings to the editor that owns these properties.</summary>
		internal Action Changed;

		public string Name { get; set; }

		protected void OnChanged()
		{
			Changed?.Invoke();
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		private bool readOnly;

		public bool ReadOnly
		{
			get => readOnly;
			set
			{
				readOnly = value;
				OnChanged();
			}
		}

		public bool AutoHeight { get; set; } = true;
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		private bool wordWrap = true;

		public bool WordWrap
		{
			get => wordWrap;
			set
			{
				wordWrap = value;
				OnChanged();
			}
		}
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		private string caption;
		private bool readOnly;

		public string Caption
		{
			get => caption;
			set
			{
				caption = value;
				OnChanged();
			}
		}

		public bool ReadOnly
		{
			get => readOnly;
			set
			{
				readOnly = value;
				OnChanged();
			}
		}
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
		public DefaultBoolean AllowHtmlDraw { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	public class ComboBoxItemCollection : NotifyingCollection<object>
	{
		internal void CopyTo(ComboBox.ObjectCollection target)
		{
			target.Clear();
			foreach (object item in this)
			{
				target.Add(item);
			}
		}
	}

	public class RepositoryItemComboBox : RepositoryItemTextEdit
	{
		private TextEditStyles textEditStyle;

		public RepositoryItemComboBox()
		{
			Items.Changed = OnChanged;
		}

		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public List<EditorButton> Buttons { get; } = new List<EditorButton>();

		public TextEditStyles TextEditStyle
		{
			get => textEditStyle;
			set
			{
				textEditStyle = value;
				OnChanged();
			}
		}

		/// <summary>Raised when the user picks an item in an editor made from these properties.</summary>
		public event EventHandler SelectedIndexChanged;

		internal void RaiseSelectedIndexChanged(object editor)
		{
			SelectedIndexChanged?.Invoke(editor, EventArgs.Empty);
		}
	}
}

namespace DevExpress.XtraTab
{
	public class XtraTabPage : TabPage
	{
	}

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		private XtraTabPage pendingPage;

		/// <summary>A page chosen before it is added is selected once it is added.</summary>
		public XtraTabPage SelectedTabPage
		{
			get => SelectedTab as XtraTabPage;
			set
			{
				pendingPage = TabPages.Contains(value) ? null : value;
				if (pendingPage == null)
				{
					SelectedTab = value;
				}
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control == pendingPage)
			{
				SelectedTabPage = pendingPage;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}

namespace DevExpress.XtraSplashScreen
{
	/// <summary>Wait screens are not shown: both calls do nothing.</summary>
	public static class SplashScreenManager
	{
		public static void ShowForm(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
		{
		}

		public static void CloseForm(bool throwExceptionIfAlreadyClosed)
		{
		}
	}
}
