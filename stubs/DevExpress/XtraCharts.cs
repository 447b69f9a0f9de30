// Stand-in for DevExpress.XtraCharts (DevExpress WinForms charts), which no registry serves here:
// the chart model the program builds (series and points, the diagram with its panes and axes,
// ranges, constant lines, titles, legend, annotations), with only the members the program uses.
// XtraCharts.Render.cs draws it with GDI+.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
	public enum ViewType { Line }
	public enum MarkerKind { Diamond }
	public enum AxisAlignment { Near }
	public enum LegendMarkerMode { Marker, CheckBoxAndMarker }
	public enum ChartTitleDockStyle { Top, Bottom }
	public enum CrosshairLabelMode { ShowForNearestSeries }

	/// <summary>Base of the chart's parts: a part reaches its chart through its owners, so a change repaints it.</summary>
	public class ChartElement : ISupportInitialize
	{
		internal ChartElement Owner;
		internal ChartControl Control;
		public object Tag { get; set; }
		internal ChartControl Chart => Control ?? Owner?.Chart;
		internal void Changed() => Chart?.Redraw();
		internal void Set<T>(ref T field, T value)
		{
			field = value;
			Changed();
		}
		public void BeginInit() { }
		public void EndInit() => Changed();
	}

	public class ChartCollection<T> : Collection<T> where T : ChartElement
	{
		readonly ChartElement owner;
		internal ChartCollection(ChartElement owner) { this.owner = owner; }
		public void AddRange(IEnumerable<T> items)
		{
			foreach (T item in items)
			{
				item.Owner = owner;
				Items.Add(item);
			}
			owner.Changed();
		}
		protected override void InsertItem(int index, T item)
		{
			item.Owner = owner;
			base.InsertItem(index, item);
			owner.Changed();
		}
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			owner.Changed();
		}
		protected override void ClearItems()
		{
			base.ClearItems();
			owner.Changed();
		}
	}

	public class SeriesCollection : ChartCollection<Series>
	{
		internal SeriesCollection(ChartElement owner) : base(owner) { }
		/// <summary>The first series of that name, or null.</summary>
		public Series this[string name] => this.FirstOrDefault(s => s.Name == name);
	}

	public class SeriesPointCollection : ChartCollection<SeriesPoint>
	{
		internal SeriesPointCollection(ChartElement owner) : base(owner) { }
		public void AddPoint(double argument, double value) => Add(new SeriesPoint(argument, value));
	}

	public class AnnotationCollection : ChartCollection<Annotation>
	{
		internal AnnotationCollection(ChartElement owner) : base(owner) { }
		public TextAnnotation AddTextAnnotation()
		{
			TextAnnotation annotation = new TextAnnotation();
			Add(annotation);
			return annotation;
		}
	}

	public class SeriesPoint : ChartElement
	{
		public SeriesPoint(object argument, params double[] values)
		{
			NumericalArgument = Convert.ToDouble(argument, CultureInfo.CurrentCulture);
			Values = values;
		}
		public string Argument => NumericalArgument.ToString(CultureInfo.CurrentCulture);
		public double NumericalArgument { get; }
		public double[] Values { get; }
	}

	public abstract class SeriesBase : ChartElement { }

	public class Series : SeriesBase
	{
		bool visible = true;
		SeriesViewBase view;
		public Series()
		{
			Points = new SeriesPointCollection(this);
			View = new LineSeriesView();
		}
		public Series(string name, ViewType viewType) : this() { Name = name; }
		public string Name { get; set; }
		public bool Visible { get => visible; set => Set(ref visible, value); }
		public bool AllowResample { get; set; }
		public SeriesPointCollection Points { get; }
		public SeriesViewBase View
		{
			get => view;
			set
			{
				value.Owner = this;
				Set(ref view, value);
			}
		}
	}

	public class SeriesViewBase : ChartElement
	{
		public Color Color { get; set; }
	}

	public class LineSeriesView : SeriesViewBase
	{
		/// <summary>The pane the series is drawn in; else the pane named PaneName; else the default pane.</summary>
		public XYDiagramPane Pane { get; set; }
		public string PaneName { get; set; }
		/// <summary>The Y axis the series uses; else the secondary axis named AxisYName; else the primary one.</summary>
		public AxisY AxisY { get; set; }
		public string AxisYName { get; set; }
		public LineMarkerOptions LineMarkerOptions { get; } = new LineMarkerOptions();
		public DefaultBoolean MarkerVisibility { get; set; } = DefaultBoolean.Default;
	}

	public class LineMarkerOptions
	{
		public MarkerKind Kind { get; set; }
		public int Size { get; set; } = 5;
	}

	public class XYDiagram : ChartElement
	{
		public XYDiagram()
		{
			AxisX = new AxisX { Owner = this };
			AxisY = new AxisY { Owner = this };
			SecondaryAxesY = new ChartCollection<SecondaryAxisY>(this);
			Panes = new ChartCollection<XYDiagramPane>(this);
		}
		public AxisX AxisX { get; }
		public AxisY AxisY { get; }
		public ChartCollection<SecondaryAxisY> SecondaryAxesY { get; }
		/// <summary>The panes added below the default pane.</summary>
		public ChartCollection<XYDiagramPane> Panes { get; }
		public bool EnableAxisXScrolling { get; set; }
		public bool EnableAxisXZooming { get; set; }
		public bool EnableAxisYScrolling { get; set; }
		public bool EnableAxisYZooming { get; set; }
		public ZoomingOptions ZoomingOptions { get; } = new ZoomingOptions();
	}

	public class ZoomingOptions
	{
		public double AxisXMaxZoomPercent { get; set; }
		public double AxisYMaxZoomPercent { get; set; }
	}

	public class XYDiagramPane : ChartElement
	{
		public string Name { get; set; }
		public int PaneID { get; set; }
	}

	public class AxisBase : ChartElement
	{
		internal AxisBase()
		{
			VisualRange = new Range { Owner = this };
			WholeRange = new Range { Owner = this };
		}
		public bool Logarithmic { get; set; }
		public GridLines GridLines { get; } = new GridLines();
		public int MinorCount { get; set; } = 1;
		public string VisibleInPanesSerializable { get; set; }
		public DefaultBoolean Visibility { get; set; }
		public AxisLabel Label { get; } = new AxisLabel();
		/// <summary>The part shown, kept inside the whole range.</summary>
		public Range VisualRange { get; }
		/// <summary>The range the data may span; from the data where not set.</summary>
		public Range WholeRange { get; }
	}

	public class AxisX : AxisBase { }

	public class AxisY : AxisBase
	{
		public AxisY()
		{
			GridLines.Visible = !(this is SecondaryAxisY);
			ConstantLines = new ChartCollection<ConstantLine>(this);
		}
		public ChartCollection<ConstantLine> ConstantLines { get; }
	}

	public class SecondaryAxisY : AxisY
	{
		public AxisAlignment Alignment { get; set; }
		public int AxisID { get; set; }
		public string Name { get; set; }
	}

	public class GridLines
	{
		public bool Visible { get; set; }
		public bool MinorVisible { get; set; }
	}

	public class AxisLabel
	{
		public string TextPattern { get; set; }
	}

	/// <summary>Axis bounds: numbers, or null where the data decides; setting one turns Auto off.</summary>
	public class Range : ChartElement
	{
		bool auto = true;
		object min, max;
		public bool Auto { get => auto; set => Set(ref auto, value); }
		public object MinValue { get => min; set { min = value; Auto = false; } }
		public object MaxValue { get => max; set { max = value; Auto = false; } }
		public void SetMinMaxValues(object minValue, object maxValue)
		{
			min = minValue;
			MaxValue = maxValue;
		}
		public string MinValueSerializable { get => Convert.ToString(min, CultureInfo.InvariantCulture); set => MinValue = Parse(value); }
		public string MaxValueSerializable { get => Convert.ToString(max, CultureInfo.InvariantCulture); set => MaxValue = Parse(value); }
		public bool AutoSideMargins { get; set; } = true;
		public double StartSideMargin { get; set; }
		public double EndSideMargin { get; set; }
		public bool AlwaysShowZeroLevel { get; set; } = true;
		internal double? Min => Bound(min);
		internal double? Max => Bound(max);
		double? Bound(object value) => auto || value == null ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		static object Parse(string text) => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : (object)null;
	}

	public class ConstantLine : ChartElement
	{
		object axisValue;
		public ConstantLine(string name, object axisValue)
		{
			Name = name;
			this.axisValue = axisValue;
		}
		public string Name { get; set; }
		public object AxisValue { get => axisValue; set => Set(ref axisValue, value); }
		public Color Color { get; set; }
		/// <summary>True draws the line under the series, false over them.</summary>
		public bool ShowBehind { get; set; }
		public bool ShowInLegend { get; set; }
	}

	public class Title : ChartElement
	{
		string text;
		public string Text { get => text; set => Set(ref text, value); }
		public Font Font { get; set; }
		public StringAlignment Alignment { get; set; } = StringAlignment.Center;
		public bool WordWrap { get; set; }
		public DefaultBoolean EnableAntialiasing { get; set; }
	}

	public class ChartTitle : Title
	{
		public ChartTitleDockStyle Dock { get; set; }
	}

	public class Legend
	{
		public string Name { get; set; }
		public LegendMarkerMode MarkerMode { get; set; }
	}

	public class Annotation : ChartElement
	{
		bool visible = true;
		public string Name { get; set; }
		public bool Visible { get => visible; set => Set(ref visible, value); }
		public AnnotationAnchorPoint AnchorPoint { get; set; }
		public AnnotationShapePosition ShapePosition { get; set; } = new RelativePosition();
		public bool AutoSize { get; set; } = true;
		public bool AutoWidth { get; set; } = true;
		public bool AutoHeight { get; set; } = true;
		public int Width { get; set; } = 80;
		public int Height { get; set; } = 24;
	}

	public class TextAnnotation : Annotation
	{
		public string Text { get; set; }
	}

	public abstract class AnnotationAnchorPoint { }

	/// <summary>A point of the chart, in pixels from its top left corner.</summary>
	public class ChartAnchorPoint : AnnotationAnchorPoint
	{
		public int X { get; set; }
		public int Y { get; set; }
	}

	public class SeriesPointAnchorPoint : AnnotationAnchorPoint
	{
		public SeriesPointAnchorPoint(SeriesPoint point) { SeriesPoint = point; }
		public SeriesPoint SeriesPoint { get; }
	}

	public abstract class AnnotationShapePosition { }

	/// <summary>The box at InnerIndents from the chart's top left corner.</summary>
	public class FreePosition : AnnotationShapePosition
	{
		public RectangleIndents InnerIndents { get; } = new RectangleIndents();
	}

	public class RectangleIndents
	{
		public int Left { get; set; }
		public int Top { get; set; }
	}

	/// <summary>The box off the anchor, in the direction Angle (degrees, counter-clockwise from the right).</summary>
	public class RelativePosition : AnnotationShapePosition
	{
		public double Angle { get; set; } = 45;
	}

	public class CrosshairOptions
	{
		public CrosshairLabelMode CrosshairLabelMode { get; set; }
		public bool ShowArgumentLabels { get; set; }
		public bool ShowOnlyInFocusedPane { get; set; }
		public bool ShowValueLine { get; set; }
	}

	public class ChartHitInfo
	{
		internal ChartHitInfo(SeriesBase series, SeriesPoint point)
		{
			Series = series;
			SeriesPoint = point;
		}
		public SeriesBase Series { get; }
		public SeriesPoint SeriesPoint { get; }
	}

	public class AxisLabelItemBase
	{
		internal AxisLabelItemBase(AxisBase axis, string text)
		{
			Axis = axis;
			Text = text;
		}
		public AxisBase Axis { get; }
		public string Text { get; set; }
	}

	public class CustomDrawAxisLabelEventArgs : EventArgs
	{
		internal CustomDrawAxisLabelEventArgs(AxisLabelItemBase item) { Item = item; }
		public AxisLabelItemBase Item { get; }
	}

	public delegate void CustomDrawAxisLabelEventHandler(object sender, CustomDrawAxisLabelEventArgs e);

	public class LegendItemCheckedEventArgs : EventArgs
	{
		internal LegendItemCheckedEventArgs(object element, bool state)
		{
			CheckedElement = element;
			NewCheckState = state;
		}
		public object CheckedElement { get; }
		public bool NewCheckState { get; }
	}

	public delegate void LegendItemCheckedEventHandler(object sender, LegendItemCheckedEventArgs e);

	// The crosshair is not drawn, so these are never made; they are here for the handlers.
	public class CrosshairAxisLabelElement
	{
		public string Text { get; set; }
	}

	public class CrosshairLabelElement
	{
		public string Text { get; set; }
	}

	public class CrosshairElement
	{
		public Series Series { get; }
		public SeriesPoint SeriesPoint { get; }
		public CrosshairLabelElement LabelElement { get; }
	}

	public class CrosshairElementGroup
	{
		public IList<CrosshairElement> CrosshairElements { get; }
	}

	public class CustomDrawCrosshairEventArgs : EventArgs
	{
		public IList<CrosshairAxisLabelElement> CrosshairAxisLabelElements { get; }
		public IList<CrosshairElementGroup> CrosshairElementGroups { get; }
	}

	public delegate void CustomDrawCrosshairEventHandler(object sender, CustomDrawCrosshairEventArgs e);

	public partial class ChartControl : System.Windows.Forms.Control, ISupportInitialize
	{
		readonly ChartElement root = new ChartElement();
		XYDiagram diagram;

		public ChartControl()
		{
			root.Control = this;
			Series = new SeriesCollection(root);
			Titles = new ChartCollection<ChartTitle>(root);
			Annotations = new AnnotationCollection(root);
			Diagram = new XYDiagram();
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
		}

		public SeriesCollection Series { get; }
		public Series[] SeriesSerializable
		{
			get => Series.ToArray();
			set
			{
				Series.Clear();
				Series.AddRange(value);
			}
		}
		public XYDiagram Diagram
		{
			get => diagram;
			set
			{
				value.Owner = root;
				root.Set(ref diagram, value);
			}
		}
		public ChartCollection<ChartTitle> Titles { get; }
		public Legend Legend { get; } = new Legend();
		public AnnotationCollection Annotations { get; }
		/// <summary>The same annotations as Annotations.</summary>
		public AnnotationCollection AnnotationRepository => Annotations;
		public bool AutoLayout { get; set; }
		public bool CacheToMemory { get; set; }
		public DefaultBoolean CrosshairEnabled { get; set; }
		public CrosshairOptions CrosshairOptions { get; } = new CrosshairOptions();

		/// <summary>Raised for every axis label drawn; the handler may change the label's text.</summary>
		public event CustomDrawAxisLabelEventHandler CustomDrawAxisLabel;
#pragma warning disable CS0067 // the crosshair is not drawn
		public event CustomDrawCrosshairEventHandler CustomDrawCrosshair;
#pragma warning restore CS0067
		/// <summary>Raised after a legend check box has shown or hidden its series.</summary>
		public event LegendItemCheckedEventHandler LegendItemChecked;

		public void BeginInit() { }
		public void EndInit() => Redraw();

		internal void Redraw()
		{
			if (!IsHandleCreated)
			{
				return;
			}
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Invalidate));
			}
			else
			{
				Invalidate();
			}
		}
	}
}
