// Stand-in for DevExpress WinForms (DevExpress.Utils and its sub-namespaces, DevExpress.LookAndFeel,
// DevExpress.Skins), which no registry serves here: only the members the program uses, on
// System.Windows.Forms. Appearance, skins and animation are stored, not drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils
{
	public enum DefaultBoolean
	{
		True,
		False,
		Default
	}

	public class AppearanceOptions
	{
		public bool UseFont { get; set; }
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
	}

	public class AppearanceObject
	{
		public Font Font { get; set; }
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public AppearanceOptions Options { get; } = new AppearanceOptions();
	}

	/// <summary>Base of the designer components that only hold settings.</summary>
	public class InitComponent : Component, ISupportInitialize
	{
		public InitComponent()
		{
		}

		public InitComponent(IContainer container)
		{
			container?.Add(this);
		}

		public virtual void BeginInit()
		{
		}

		public virtual void EndInit()
		{
		}
	}

	public class SvgImageCollection : InitComponent
	{
		private readonly List<KeyValuePair<string, SvgImage>> images = new List<KeyValuePair<string, SvgImage>>();

		public SvgImageCollection(IContainer container) : base(container)
		{
		}

		public int Count => images.Count;

		public void Add(string name, SvgImage image)
		{
			images.Add(new KeyValuePair<string, SvgImage>(name, image));
		}
	}

	public class ImageCollectionStreamer
	{
	}

	public class ImageCollectionImages
	{
		private readonly List<Image> images = new List<Image>();
		private readonly List<string> keys = new List<string>();

		public int Count => images.Count;

		public Image this[int index] => index >= 0 && index < images.Count ? images[index] : null;

		internal void Insert(int index, Image image, string key)
		{
			index = Math.Max(0, Math.Min(index, images.Count));
			images.Insert(index, image);
			keys.Insert(index, key);
		}

		public void SetKeyName(int index, string name)
		{
			keys[index] = name;
		}
	}

	/// <summary>Indexed images (null where the art is missing), used as a tree's state images.</summary>
	public class ImageCollection : InitComponent
	{
		public ImageCollection(IContainer container) : base(container)
		{
		}

		public ImageCollectionStreamer ImageStream { get; set; }

		public ImageCollectionImages Images { get; } = new ImageCollectionImages();

		public void InsertImage(Image image, string name, Type resourceType, int index)
		{
			Images.Insert(index, image, name);
		}
	}
}

namespace DevExpress.Utils.Svg
{
	/// <summary>Opaque vector image: the repository holds no SVG data, so it carries none.</summary>
	public class SvgImage
	{
	}

	public class SvgBitmap
	{
		public SvgBitmap(SvgImage image)
		{
		}

		/// <summary>No SVG data exists to draw, so the result is a blank image of the asked size.</summary>
		public Image Render(Size size, Design.ISvgPaletteProvider palette, DefaultBoolean useDefaultPalette, DefaultBoolean autoSize)
		{
			return new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
		}
	}
}

namespace DevExpress.Utils.Design
{
	public interface ISvgPaletteProvider
	{
	}
}

namespace DevExpress.Utils.Animation
{
	public class FadeTransition
	{
	}
}

namespace DevExpress.Utils.Controls
{
	public enum SnapMode
	{
		None,
		All
	}
}

namespace DevExpress.Utils.Paint
{
	public class XPaint
	{
	}
}

namespace DevExpress.Skins
{
	public class SkinManager
	{
	}
}

namespace DevExpress.LookAndFeel
{
	public enum TouchUIMode
	{
		True,
		False,
		Default
	}
}

namespace DevExpress.Utils.Menu
{
	public enum DXMenuItemPriority
	{
		Normal
	}

	public class DXMenuItem
	{
		public DXMenuItem()
		{
		}

		public DXMenuItem(string caption, EventHandler click, Image image, DXMenuItemPriority priority)
		{
			Caption = caption;
			Image = image;
			if (click != null)
			{
				Click += click;
			}
		}

		public DXMenuItem(string caption, EventHandler click, SvgImage svgImage, DXMenuItemPriority priority) : this(caption, click, (Image)null, priority)
		{
			SvgImage = svgImage;
		}

		public string Caption { get; set; }
		public Image Image { get; set; }
		public SvgImage SvgImage { get; set; }
		public bool BeginGroup { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public object Tag { get; set; }

		public event EventHandler Click;

		public void PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
		}

		internal virtual ToolStripItem CreateStripItem()
		{
			ToolStripMenuItem item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Available = Visible };
			item.Click += (sender, e) => PerformClick();
			return item;
		}
	}

	public class DXMenuItemCollection : List<DXMenuItem>
	{
	}

	public class DXSubMenuItem : DXMenuItem
	{
		public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

		internal static void Fill(ToolStripItemCollection target, IEnumerable<DXMenuItem> items)
		{
			foreach (DXMenuItem menuItem in items)
			{
				if (menuItem.BeginGroup && target.Count > 0)
				{
					target.Add(new ToolStripSeparator());
				}
				target.Add(menuItem.CreateStripItem());
			}
		}

		internal override ToolStripItem CreateStripItem()
		{
			ToolStripMenuItem item = (ToolStripMenuItem)base.CreateStripItem();
			Fill(item.DropDownItems, Items);
			return item;
		}
	}

	public class DXPopupMenu : DXSubMenuItem
	{
		/// <summary>Shows the items as a context menu at a point of the control.</summary>
		public void ShowPopup(Control control, Point point)
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			Fill(strip.Items, Items);
			strip.Closed += (sender, e) => control.BeginInvoke(new Action(strip.Dispose));
			strip.Show(control, point);
		}
	}
}
