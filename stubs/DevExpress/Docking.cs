// Stand-in for DevExpress WinForms docking (DevExpress.XtraBars.Docking, .Docking2010 and its views,
// DevExpress.Utils.WorkspaceManager), which no registry serves here: only the members the program
// uses. A dock panel sits on a side of the form with a splitter, floats in a small tool window, or is
// a tab of the tabbed view; the tabbed view is a TabControl filling the rest of the form, whose tabs
// may host a Form. The workspace manager saves which panels are where to XML and restores them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Controls;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle
	{
		Float,
		Top,
		Bottom,
		Left,
		Right,
		Fill
	}

	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel)
		{
			Panel = panel;
		}

		public DockPanel Panel { get; }
	}

	public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);

	public class ControlContainer : Panel
	{
	}

	public class DockPanelOptions
	{
		internal Action Changed;
		private bool showCloseButton = true;

		public bool ShowCloseButton
		{
			get => showCloseButton;
			set
			{
				showCloseButton = value;
				Changed?.Invoke();
			}
		}
	}

	public class DockPanelImageOptions
	{
		public SvgImage SvgImage { get; set; }
		public Image Image { get; set; }
	}

	/// <summary>
	/// A panel with a caption row and a close button above its ControlContainer (Controls[0]).
	/// </summary>
	public class DockPanel : Panel
	{
		private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 22 };
		private readonly Label caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
		private readonly Button closeButton = new Button { Dock = DockStyle.Right, Width = 22, Text = "\u00d7", FlatStyle = FlatStyle.Flat };
		private Splitter splitter;
		private Form floatForm;
		private Size floatSize = new Size(300, 250);
		private bool detaching;

		internal DockPanel(DockManager manager)
		{
			Manager = manager;
			header.BackColor = SystemColors.ControlLight;
			closeButton.FlatAppearance.BorderSize = 0;
			closeButton.Click += (sender, e) => Close();
			header.Controls.Add(caption);
			header.Controls.Add(closeButton);
			Controls.Add(ControlContainer);
			Controls.Add(header);
			Options.Changed = () => closeButton.Visible = Options.ShowCloseButton;
		}

		public DockManager Manager { get; }
		public ControlContainer ControlContainer { get; } = new ControlContainer { Dock = DockStyle.Fill };
		public DockPanelOptions Options { get; } = new DockPanelOptions();
		public DockPanelImageOptions ImageOptions { get; } = new DockPanelImageOptions();
		public Guid ID { get; set; } = Guid.NewGuid();

		public Size FloatSize
		{
			get => floatSize;
			set
			{
				floatSize = value;
				if (floatForm != null)
				{
					floatForm.ClientSize = value;
				}
			}
		}

		/// <summary>Where the panel is shown; null while it is closed.</summary>
		internal DockingStyle? DockedAs { get; private set; }

		internal BaseDocument Document { get; set; }

		[Browsable(true)]
		public override string Text
		{
			get => base.Text;
			set
			{
				base.Text = value;
				caption.Text = value;
				if (floatForm != null)
				{
					floatForm.Text = value;
				}
				if (Document != null)
				{
					Document.Caption = value;
				}
			}
		}

		public event DockPanelEventHandler ClosedPanel;

		/// <summary>Makes the panel a tab of the form's tabbed view.</summary>
		public void DockAsMdiDocument()
		{
			BaseView view = FormRegistry<DocumentManager>.Get(Manager.Form)?.View;
			if (view == null)
			{
				return;
			}
			Detach();
			header.Visible = false;
			DockedAs = DockingStyle.Fill;
			view.AddDocument(this, Text);
		}

		/// <summary>Takes the panel out of view and raises ClosedPanel.</summary>
		public void Close()
		{
			Detach();
			ClosedPanel?.Invoke(this, new DockPanelEventArgs(this));
		}

		/// <summary>Shows the panel on a side of the form, floating, or as a tab.</summary>
		internal void DockTo(DockingStyle style, Size size, Point location)
		{
			if (style == DockingStyle.Fill)
			{
				DockAsMdiDocument();
				return;
			}
			Detach();
			DockedAs = style;
			if (style == DockingStyle.Float)
			{
				header.Visible = false;
				Dock = DockStyle.Fill;
				floatForm = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Text = Text, ClientSize = size, StartPosition = FormStartPosition.Manual };
				Form owner = Manager.Form?.FindForm();
				floatForm.Location = location != Point.Empty ? location : owner != null ? new Point(owner.Left + (owner.Width - size.Width) / 2, owner.Top + (owner.Height - size.Height) / 2) : Point.Empty;
				floatForm.Controls.Add(this);
				floatForm.FormClosing += (sender, e) =>
				{
					// Closed by the user: the window goes on closing without the panel.
					if (floatForm == sender)
					{
						floatForm = null;
						Close();
					}
				};
				floatForm.Show(owner);
				return;
			}
			header.Visible = true;
			Dock = style == DockingStyle.Left ? DockStyle.Left : style == DockingStyle.Right ? DockStyle.Right : style == DockingStyle.Top ? DockStyle.Top : DockStyle.Bottom;
			if (Dock == DockStyle.Left || Dock == DockStyle.Right)
			{
				Width = size.Width;
			}
			else
			{
				Height = size.Height;
			}
			splitter = new Splitter { Dock = Dock };
			Manager.AddToForm(this, splitter);
		}

		/// <summary>Removes the panel from wherever it is shown, without raising ClosedPanel.</summary>
		internal void Detach()
		{
			if (detaching)
			{
				return;
			}
			detaching = true;
			try
			{
				DockedAs = null;
				Parent?.Controls.Remove(this);
				if (splitter != null)
				{
					splitter.Parent?.Controls.Remove(splitter);
					splitter.Dispose();
					splitter = null;
				}
				if (floatForm != null)
				{
					Form form = floatForm;
					floatForm = null;
					form.Close();
					form.Dispose();
				}
				if (Document != null)
				{
					Document.View.RemoveDocument(Document);
					Document = null;
				}
			}
			finally
			{
				detaching = false;
			}
		}

		internal Rectangle FloatBounds => floatForm == null ? Rectangle.Empty : new Rectangle(floatForm.Location, floatForm.ClientSize);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Detach();
				Manager.Forget(this);
			}
			base.Dispose(disposing);
		}
	}

	public class DockingOptions
	{
		public bool FloatOnDblClick { get; set; } = true;
		public SnapMode SnapMode { get; set; }
	}

	/// <summary>The manager of one kind that each form has.</summary>
	internal static class FormRegistry<T> where T : class
	{
		private static readonly ConditionalWeakTable<Control, T> managers = new ConditionalWeakTable<Control, T>();

		internal static void Set(Control form, T manager)
		{
			if (form != null)
			{
				managers.Remove(form);
				managers.Add(form, manager);
			}
		}

		internal static T Get(Control form)
		{
			return form != null && managers.TryGetValue(form, out T manager) ? manager : null;
		}
	}

	public class DockManager : Utils.InitComponent
	{
		private Control form;

		public DockManager(IContainer container) : base(container)
		{
		}

		public Control Form
		{
			get => form;
			set
			{
				form = value;
				FormRegistry<DockManager>.Set(value, this);
			}
		}

		private readonly List<DockPanel> panels = new List<DockPanel>();

		/// <summary>A copy, so panels may be added or removed while it is enumerated.</summary>
		public IEnumerable<DockPanel> Panels => panels.ToArray();
		public object MenuManager { get; set; }
		public DockingOptions DockingOptions { get; } = new DockingOptions();
		public List<string> TopZIndexControls { get; } = new List<string>();

		public DockPanel AddPanel(DockingStyle style)
		{
			DockPanel panel = new DockPanel(this);
			panels.Add(panel);
			// A panel meant for the tabbed view waits for DockAsMdiDocument.
			if (style != DockingStyle.Fill)
			{
				panel.DockTo(style, style == DockingStyle.Float ? panel.FloatSize : new Size(200, 200), Point.Empty);
			}
			return panel;
		}

		public void RemovePanel(DockPanel panel)
		{
			panel.Dispose();
		}

		public void Clear()
		{
			foreach (DockPanel panel in Panels)
			{
				panel.Dispose();
			}
		}

		internal void Forget(DockPanel panel)
		{
			panels.Remove(panel);
		}

		/// <summary>
		/// Docks a side panel inside the panels docked before it and outside the tabbed view.
		/// </summary>
		internal void AddToForm(DockPanel panel, Splitter splitter)
		{
			Control host = FormRegistry<DocumentManager>.Get(form)?.View?.Host;
			int index = host != null && host.Parent == form ? form.Controls.GetChildIndex(host) + 1 : 0;
			form.Controls.Add(panel);
			form.Controls.SetChildIndex(panel, index);
			form.Controls.Add(splitter);
			form.Controls.SetChildIndex(splitter, index);
		}
	}
}

namespace DevExpress.XtraBars.Docking2010
{
	/// <summary>Puts its view's tabs into the MdiParent, filling what the docked controls leave.</summary>
	public class DocumentManager : Utils.InitComponent
	{
		private Form mdiParent;

		public DocumentManager(IContainer container) : base(container)
		{
		}

		public Form MdiParent
		{
			get => mdiParent;
			set
			{
				mdiParent = value;
				FormRegistry<DocumentManager>.Set(value, this);
			}
		}

		public BaseView View { get; set; }
		public List<BaseView> ViewCollection { get; } = new List<BaseView>();
		public object MenuManager { get; set; }

		public override void EndInit()
		{
			if (mdiParent == null || View == null)
			{
				return;
			}
			mdiParent.Controls.Add(View.Host);
			mdiParent.Controls.SetChildIndex(View.Host, 0);
			// The MDI client of an MDI container would cover the tabs.
			foreach (MdiClient client in mdiParent.Controls.OfType<MdiClient>())
			{
				client.Visible = false;
			}
			mdiParent.Load += (sender, e) =>
			{
				foreach (MdiClient client in mdiParent.Controls.OfType<MdiClient>())
				{
					client.Visible = false;
				}
			};
		}
	}
}

namespace DevExpress.XtraBars.Docking2010.Views
{
	public class BaseDocument
	{
		internal BaseDocument(BaseView view, Control control, string caption, TabPage page)
		{
			View = view;
			Control = control;
			Page = page;
			Caption = caption;
		}

		internal BaseView View { get; }
		internal TabPage Page { get; }
		public Control Control { get; }
		public Form Form => Control as Form;

		public string Caption
		{
			get => Page.Text;
			set => Page.Text = value ?? string.Empty;
		}
	}

	public class BaseDocumentCollection : IEnumerable<BaseDocument>
	{
		private readonly BaseView view;
		internal readonly List<BaseDocument> List = new List<BaseDocument>();

		internal BaseDocumentCollection(BaseView view)
		{
			this.view = view;
		}

		public int Count => List.Count;

		public BaseDocument this[int index] => List[index];

		/// <summary>Removes every tab; panels are taken out, other controls disposed.</summary>
		public void Clear()
		{
			foreach (BaseDocument document in List.ToArray())
			{
				if (document.Control is DockPanel panel)
				{
					panel.Detach();
					continue;
				}
				view.RemoveDocument(document);
				document.Control.Dispose();
			}
		}

		public IEnumerator<BaseDocument> GetEnumerator()
		{
			return List.ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class QueryControlEventArgs : EventArgs
	{
		internal QueryControlEventArgs(string caption)
		{
			Caption = caption;
		}

		public string Caption { get; }
		public Control Control { get; set; }
	}

	public delegate void QueryControlEventHandler(object sender, QueryControlEventArgs e);

	/// <summary>Documents as tabs of a TabControl, with a close button for the selected tab.</summary>
	public class BaseView : Utils.InitComponent
	{
		private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
		private readonly Button closeButton = new Button { Text = "\u00d7", Size = new Size(24, 22), Visible = false };

		public BaseView()
		{
			Documents = new BaseDocumentCollection(this);
			Host.Controls.Add(closeButton);
			Host.Controls.Add(tabs);
			Host.Layout += (sender, e) => closeButton.Location = new Point(Host.ClientSize.Width - closeButton.Width - 2, 1);
			closeButton.Click += (sender, e) => CloseDocument(Documents.List.FirstOrDefault(d => d.Page == tabs.SelectedTab));
		}

		public BaseView(IContainer container) : this()
		{
			container?.Add(this);
		}

		internal Panel Host { get; } = new Panel { Dock = DockStyle.Fill };

		public BaseDocumentCollection Documents { get; }

		/// <summary>Adds a tab; a Form shown there is closed when its tab is closed.</summary>
		public BaseDocument AddDocument(Control control, string caption)
		{
			TabPage page = new TabPage();
			BaseDocument document = new BaseDocument(this, control, caption ?? control.Text, page);
			if (control is Form form)
			{
				form.TopLevel = false;
				form.FormBorderStyle = FormBorderStyle.None;
				form.FormClosed += (sender, e) => RemoveDocument(document);
			}
			if (caption == null)
			{
				control.TextChanged += (sender, e) => document.Caption = control.Text;
			}
			control.Dock = DockStyle.Fill;
			page.Controls.Add(control);
			control.Visible = true;
			control.Disposed += (sender, e) => RemoveDocument(document);
			if (control is DockPanel panel)
			{
				panel.Document = document;
			}
			Documents.List.Add(document);
			tabs.TabPages.Add(page);
			tabs.SelectedTab = page;
			closeButton.Visible = true;
			closeButton.BringToFront();
			return document;
		}

		private void CloseDocument(BaseDocument document)
		{
			if (document == null)
			{
				return;
			}
			if (document.Control is Form form)
			{
				form.Close();
			}
			else if (document.Control is DockPanel panel)
			{
				panel.Close();
			}
			else
			{
				RemoveDocument(document);
				document.Control.Dispose();
			}
		}

		internal void RemoveDocument(BaseDocument document)
		{
			if (!Documents.List.Remove(document))
			{
				return;
			}
			if (document.Control is DockPanel panel)
			{
				panel.Document = null;
			}
			document.Page.Controls.Remove(document.Control);
			tabs.TabPages.Remove(document.Page);
			document.Page.Dispose();
			closeButton.Visible = Documents.Count > 0;
		}

		internal virtual Control RaiseQueryControl(string caption)
		{
			return null;
		}
	}
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
	public class TabbedView : BaseView
	{
		public TabbedView(IContainer container) : base(container)
		{
		}

		/// <summary>Raised for each document a workspace brings back, to get its control.</summary>
		public event QueryControlEventHandler QueryControl;

		internal override Control RaiseQueryControl(string caption)
		{
			QueryControlEventArgs e = new QueryControlEventArgs(caption);
			QueryControl?.Invoke(this, e);
			return e.Control;
		}
	}
}

namespace DevExpress.Utils
{
	/// <summary>
	/// Captures which dock panels (by ID) are where (side and size, floating bounds, or tab) and
	/// which other tabs are open; saves these workspaces as XML and applies them again. Applying
	/// recreates a missing panel empty with its ID, then raises AfterApplyWorkspace.
	/// </summary>
	public class WorkspaceManager : InitComponent
	{
		private readonly Dictionary<string, XElement> workspaces = new Dictionary<string, XElement>();

		public WorkspaceManager(IContainer container) : base(container)
		{
		}

		public DefaultBoolean AllowTransitionAnimation { get; set; }
		public Control TargetControl { get; set; }
		public FadeTransition TransitionType { get; set; }

		public event EventHandler AfterApplyWorkspace;

		/// <summary>Controls are not serialized here, so this only accepts the call.</summary>
		public static void SetSerializationEnabled(IComponent component, bool enabled, bool withChildren)
		{
		}

		public void CaptureWorkspace(string name, bool overwrite)
		{
			XElement workspace = new XElement("Workspace", new XAttribute("Name", name));
			DockManager dockManager = FormRegistry<DockManager>.Get(TargetControl);
			foreach (DockPanel panel in dockManager?.Panels ?? Enumerable.Empty<DockPanel>())
			{
				if (panel.DockedAs == null)
				{
					continue;
				}
				Rectangle floatBounds = panel.FloatBounds;
				workspace.Add(new XElement("Panel",
					new XAttribute("Id", panel.ID),
					new XAttribute("Text", panel.Text ?? string.Empty),
					new XAttribute("Dock", panel.DockedAs.Value),
					new XAttribute("Width", panel.DockedAs == DockingStyle.Float ? floatBounds.Width : panel.Width),
					new XAttribute("Height", panel.DockedAs == DockingStyle.Float ? floatBounds.Height : panel.Height),
					new XAttribute("X", floatBounds.X),
					new XAttribute("Y", floatBounds.Y)));
			}
			foreach (BaseDocument document in FormRegistry<DocumentManager>.Get(TargetControl)?.View?.Documents ?? Enumerable.Empty<BaseDocument>())
			{
				if (!(document.Control is DockPanel))
				{
					workspace.Add(new XElement("Document", new XAttribute("Caption", document.Caption)));
				}
			}
			if (overwrite || !workspaces.ContainsKey(name))
			{
				workspaces[name] = workspace;
			}
		}

		public void RemoveWorkspace(string name)
		{
			workspaces.Remove(name);
		}

		public void SaveWorkspaces(Stream stream)
		{
			new XDocument(new XElement("Workspaces", workspaces.Values)).Save(stream);
		}

		/// <summary>Reads the workspaces saved in a file; false when there is no such file.</summary>
		public bool LoadWorkspaces(string path)
		{
			if (!File.Exists(path))
			{
				return false;
			}
			XDocument document = XDocument.Load(path);
			workspaces.Clear();
			foreach (XElement workspace in document.Root.Elements("Workspace"))
			{
				workspaces[(string)workspace.Attribute("Name")] = workspace;
			}
			return true;
		}

		public bool ApplyWorkspace(string name)
		{
			if (!workspaces.TryGetValue(name, out XElement workspace))
			{
				return false;
			}
			DockManager dockManager = FormRegistry<DockManager>.Get(TargetControl);
			foreach (XElement element in workspace.Elements("Panel"))
			{
				if (dockManager == null)
				{
					break;
				}
				Guid id = (Guid)element.Attribute("Id");
				DockPanel panel = dockManager.Panels.FirstOrDefault(p => p.ID == id) ?? dockManager.AddPanel(DockingStyle.Fill);
				panel.ID = id;
				panel.Text = (string)element.Attribute("Text");
				Size size = new Size((int)element.Attribute("Width"), (int)element.Attribute("Height"));
				DockingStyle style = (DockingStyle)Enum.Parse(typeof(DockingStyle), (string)element.Attribute("Dock"));
				if (style == DockingStyle.Float)
				{
					panel.FloatSize = size;
				}
				panel.DockTo(style, size, new Point((int)element.Attribute("X"), (int)element.Attribute("Y")));
			}
			BaseView view = FormRegistry<DocumentManager>.Get(TargetControl)?.View;
			foreach (XElement element in workspace.Elements("Document"))
			{
				string caption = (string)element.Attribute("Caption");
				Control control = view?.RaiseQueryControl(caption);
				if (control != null)
				{
					view.AddDocument(control, caption);
				}
			}
			AfterApplyWorkspace?.Invoke(this, EventArgs.Empty);
			return true;
		}
	}
}
