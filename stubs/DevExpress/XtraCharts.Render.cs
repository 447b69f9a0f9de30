// Stand-in for DevExpress.XtraCharts (DevExpress WinForms charts): draws the ChartControl with GDI+.
// The default pane and the added panes are stacked top to bottom and share the X axis; each pane
// has the Y axes its series use (primary next to the plot, secondary ones further out), linear or
// logarithmic. Long series are thinned to a minimum and maximum per pixel column. Titles, the
// legend (with check boxes) and text annotations are drawn too; hit tests find the nearest point.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
	public partial class ChartControl
	{
		static readonly Color[] palette =
		{
			Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162),
			Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70), Color.FromArgb(44, 77, 117), Color.FromArgb(119, 44, 42)
		};

		/// <summary>One axis as shown: its visible range and where that lies on screen.</summary>
		sealed class AxisView
		{
			public AxisBase Axis;
			public bool Log;
			public double Min, Max;
			public float From, To, Offset, Width;
			public List<(double Value, string Text)> Labels = new List<(double, string)>();
			public List<double> Minor = new List<double>();
			public bool Contains(double v) => v >= Min && v <= Max;
			public float Map(double v)
			{
				double t = Log ? Math.Log10(v / Min) / Math.Log10(Max / Min) : (v - Min) / (Max - Min);
				return (float)Math.Max(-1e5, Math.Min(1e5, From + t * (To - From)));
			}
		}

		sealed class PaneView
		{
			public XYDiagramPane Pane;
			public Rectangle Plot;
			public List<Series> Series = new List<Series>();
			public List<AxisView> Y = new List<AxisView>();
			public AxisView ScaleOf(AxisY axis) => Y.Find(s => s.Axis == axis);
		}

		sealed class ChartLayout
		{
			public AxisView X;
			public List<PaneView> Panes = new List<PaneView>();
			public List<(Rectangle Box, ChartTitle Title)> Titles = new List<(Rectangle, ChartTitle)>();
			public List<(Rectangle Box, Series Series)> Legend = new List<(Rectangle, Series)>();
		}

		ChartLayout layout;
		Font titleFont;

		Font TitleFont(Title title) => title.Font ?? (titleFont = titleFont ?? new Font(Font.FontFamily, 12f));
		bool CheckBoxes => Legend.MarkerMode == LegendMarkerMode.CheckBoxAndMarker;
		static double Y(SeriesPoint p) => p.Values.Length > 0 ? p.Values[0] : double.NaN;
		static bool Usable(double v, bool log) => !double.IsNaN(v) && !double.IsInfinity(v) && (!log || v > 0);

		AxisY AxisOf(Series series)
		{
			LineSeriesView view = series.View as LineSeriesView;
			return view?.AxisY ?? Diagram.SecondaryAxesY.FirstOrDefault(a => view?.AxisYName != null && a.Name == view.AxisYName) ?? Diagram.AxisY;
		}

		Color ColorOf(Series series)
		{
			Color color = series.View.Color;
			return color.IsEmpty ? palette[Math.Max(0, Series.IndexOf(series)) % palette.Length] : color;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			layout = Arrange(e.Graphics);
			Draw(e.Graphics, layout);
		}

		/// <summary>Finds the point nearest to (x, y), within 20 pixels, among the shown series of the pane there.</summary>
		public ChartHitInfo CalcHitInfo(int x, int y)
		{
			if (layout == null)
			{
				using (Bitmap bitmap = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					layout = Arrange(graphics);
				}
			}
			Series bestSeries = null;
			SeriesPoint bestPoint = null;
			double best = 20 * 20;
			foreach (PaneView pane in layout.Panes.Where(p => p.Plot.Contains(x, y)))
			{
				foreach (Series series in pane.Series)
				{
					AxisView sy = pane.ScaleOf(AxisOf(series));
					for (int i = 0; i < series.Points.Count; i++)
					{
						SeriesPoint point = series.Points[i];
						if (!Usable(point.NumericalArgument, layout.X.Log) || !Usable(Y(point), sy.Log))
						{
							continue;
						}
						double dx = layout.X.Map(point.NumericalArgument) - x, dy = sy.Map(Y(point)) - y;
						if (dx * dx + dy * dy < best)
						{
							best = dx * dx + dy * dy;
							bestSeries = series;
							bestPoint = point;
						}
					}
				}
			}
			return new ChartHitInfo(bestSeries, bestPoint);
		}

		/// <summary>As CalcHitInfo(int, int); the layout of the last paint is always used.</summary>
		public ChartHitInfo CalcHitInfo(Point point, bool useCache) => CalcHitInfo(point.X, point.Y);

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Series series = layout?.Legend.FirstOrDefault(item => item.Box.Contains(e.Location)).Series;
			if (series == null || !CheckBoxes)
			{
				return;
			}
			series.Visible = !series.Visible;
			LegendItemChecked?.Invoke(this, new LegendItemCheckedEventArgs(series, series.Visible));
		}

		(double, double) Extent(IEnumerable<Series> series, bool log, Func<SeriesPoint, double> value, AxisView x)
		{
			double lo = double.MaxValue, hi = double.MinValue;
			foreach (Series s in series)
			{
				for (int i = 0; i < s.Points.Count; i++)
				{
					SeriesPoint point = s.Points[i];
					double v = value(point);
					if (Usable(v, log) && (x == null || x.Contains(point.NumericalArgument)))
					{
						lo = Math.Min(lo, v);
						hi = Math.Max(hi, v);
					}
				}
			}
			return (lo, hi);
		}

		/// <summary>The whole range is the one set, else the data's (padded by 5% on Y); the visual range is the one set, kept inside it.</summary>
		static AxisView MakeScale(AxisBase axis, (double Lo, double Hi) data, bool pad)
		{
			bool log = axis.Logarithmic;
			double? Ok(double? v) => v.HasValue && Usable(v.Value, log) ? v : null;
			Range whole = axis.WholeRange, visual = axis.VisualRange;
			bool has = data.Lo <= data.Hi;
			double margin = has && pad && !log ? (data.Hi - data.Lo) * 0.05 : 0;
			double lo = Ok(whole.Min) ?? (has ? data.Lo - margin : Ok(visual.Min) ?? (log ? 1 : 0));
			double hi = Ok(whole.Max) ?? (has ? data.Hi + margin : Ok(visual.Max) ?? (log ? 10 : 1));
			if (!(lo < hi))
			{
				double m = hi == 0 ? 1 : Math.Abs(hi) * 0.1;
				(lo, hi) = log ? (hi / 10, hi * 10) : (hi - m, hi + m);
			}
			double vlo = Math.Max(Ok(visual.Min) ?? lo, lo), vhi = Math.Min(Ok(visual.Max) ?? hi, hi);
			return vlo < vhi ? new AxisView { Axis = axis, Log = log, Min = vlo, Max = vhi } : new AxisView { Axis = axis, Log = log, Min = lo, Max = hi };
		}

		/// <summary>Picks the labelled values (decades on a log axis, else 1-2-5 steps) about every spacing pixels, and raises CustomDrawAxisLabel for each.</summary>
		void Ticks(AxisView s, float pixels, int spacing)
		{
			int most = Math.Max(2, (int)(pixels / spacing));
			int minors = s.Axis.GridLines.MinorVisible ? s.Axis.MinorCount : 0;
			if (s.Log)
			{
				int d0 = (int)Math.Floor(Math.Log10(s.Min)), d1 = (int)Math.Ceiling(Math.Log10(s.Max));
				int every = Math.Max(1, (d1 - d0 + most - 1) / most);
				for (int d = d0; d <= d1; d++)
				{
					double decade = Math.Pow(10, d);
					if ((d - d0) % every == 0)
					{
						AddLabel(s, decade, decade);
					}
					for (int i = 1; i <= minors; i++)
					{
						s.Minor.Add(decade * (1 + i * 9.0 / (minors + 1)));
					}
				}
				if (s.Labels.Count >= 2)
				{
					return;
				}
				s.Labels.Clear();
			}
			double raw = (s.Max - s.Min) / most, magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
			double step = new[] { 1, 2, 5, 10 }.Select(k => k * magnitude).First(k => k >= raw * 0.999);
			for (long k = (long)Math.Ceiling(s.Min / step); k * step <= s.Max + step * 1e-9; k++)
			{
				AddLabel(s, k * step, step);
				for (int i = 1; i <= minors && !s.Log; i++)
				{
					s.Minor.Add((k + i / (double)(minors + 1)) * step);
				}
			}
		}

		void AddLabel(AxisView s, double value, double step)
		{
			if (value < s.Min - (s.Max - s.Min) * 1e-9 || value > s.Max + (s.Max - s.Min) * 1e-9)
			{
				return;
			}
			AxisLabelItemBase item = new AxisLabelItemBase(s.Axis, (Math.Round(value / step) * step).ToString("G10", CultureInfo.CurrentCulture));
			CustomDrawAxisLabel?.Invoke(this, new CustomDrawAxisLabelEventArgs(item));
			s.Labels.Add((value, item.Text));
		}

		ChartLayout Arrange(Graphics g)
		{
			ChartLayout l = new ChartLayout();
			Rectangle area = Rectangle.Inflate(ClientRectangle, -6, -6);
			foreach (ChartTitle title in Titles.Where(t => !string.IsNullOrEmpty(t.Text)))
			{
				int h = (int)g.MeasureString(title.Text, TitleFont(title), title.WordWrap ? area.Width : int.MaxValue).Height + 4;
				bool bottom = title.Dock == ChartTitleDockStyle.Bottom;
				l.Titles.Add((new Rectangle(area.X, bottom ? area.Bottom - h : area.Y, area.Width, h), title));
				area.Height -= h;
				area.Y += bottom ? 0 : h;
			}
			List<Series> entries = Series.Where(s => !string.IsNullOrEmpty(s.Name) && (s.Visible || CheckBoxes)).ToList();
			if (entries.Count > 0)
			{
				int w = Math.Min(area.Width / 3, (int)entries.Max(s => g.MeasureString(s.Name, Font).Width) + (CheckBoxes ? 42 : 26));
				for (int i = 0; i < entries.Count; i++)
				{
					l.Legend.Add((new Rectangle(area.Right - w, area.Y + i * (Font.Height + 4), w, Font.Height + 4), entries[i]));
				}
				area.Width -= w + 6;
			}
			XYDiagram d = Diagram;
			l.Panes.Add(new PaneView());
			l.Panes.AddRange(d.Panes.Select(p => new PaneView { Pane = p }));
			foreach (Series series in Series.Where(s => s.Visible))
			{
				LineSeriesView view = series.View as LineSeriesView;
				XYDiagramPane pane = view?.Pane ?? d.Panes.FirstOrDefault(p => view?.PaneName != null && p.Name == view.PaneName);
				(l.Panes.Find(p => p.Pane == pane) ?? l.Panes[0]).Series.Add(series);
			}
			List<Series> shown = l.Panes.SelectMany(p => p.Series).ToList();
			l.X = MakeScale(d.AxisX, Extent(shown, d.AxisX.Logarithmic, p => p.NumericalArgument, null), false);
			int n = l.Panes.Count, gap = 10, xh = Font.Height + 8;
			int ph = (area.Height - xh - gap * (n - 1)) / n, left = 0;
			if (ph < 8 || area.Width < 60)
			{
				l.Panes.Clear();
				return l;
			}
			for (int i = 0; i < n; i++)
			{
				PaneView pane = l.Panes[i];
				pane.Plot = new Rectangle(0, area.Y + i * (ph + gap), 0, ph);
				List<AxisY> axes = pane.Series.Select(AxisOf).Distinct().OrderBy(a => a is SecondaryAxisY ? 1 : 0).ToList();
				foreach (AxisY axis in axes.Count > 0 ? axes : new List<AxisY> { d.AxisY })
				{
					AxisView s = MakeScale(axis, Extent(pane.Series.Where(x => AxisOf(x) == axis), axis.Logarithmic, Y, l.X), true);
					s.From = pane.Plot.Bottom;
					s.To = pane.Plot.Top;
					Ticks(s, ph, 35);
					s.Width = s.Labels.Select(t => g.MeasureString(t.Text, Font).Width).DefaultIfEmpty(0).Max() + 10;
					pane.Y.Add(s);
				}
				left = Math.Max(left, (int)pane.Y.Sum(s => s.Width));
			}
			foreach (PaneView pane in l.Panes)
			{
				pane.Plot.X = area.X + left;
				pane.Plot.Width = area.Width - left - 24;
				float offset = pane.Plot.Left;
				foreach (AxisView s in pane.Y)
				{
					s.Offset = offset;
					offset -= s.Width;
				}
			}
			l.X.From = l.Panes[0].Plot.Left;
			l.X.To = l.Panes[0].Plot.Right;
			Ticks(l.X, l.X.To - l.X.From, 80);
			return l;
		}

		void Draw(Graphics g, ChartLayout l)
		{
			g.Clear(BackColor);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (Pen frame = new Pen(Color.Gray))
			using (Pen grid = new Pen(Color.FromArgb(222, 222, 222)))
			using (Pen minor = new Pen(Color.FromArgb(242, 242, 242)))
			using (SolidBrush text = new SolidBrush(ForeColor))
			using (SolidBrush grayText = new SolidBrush(Color.Gray))
			{
				foreach ((Rectangle box, ChartTitle title) in l.Titles)
				{
					StringFormat format = new StringFormat { Alignment = title.Alignment, FormatFlags = title.WordWrap ? 0 : StringFormatFlags.NoWrap };
					g.DrawString(title.Text, TitleFont(title), text, box, format);
				}
				foreach (PaneView pane in l.Panes)
				{
					Rectangle plot = pane.Plot;
					Grid(g, l.X, pane, true, grid, minor);
					foreach (AxisView s in pane.Y)
					{
						Grid(g, s, pane, false, grid, minor);
						g.DrawLine(frame, s.Offset, plot.Top, s.Offset, plot.Bottom);
						foreach ((double value, string label) in s.Labels)
						{
							SizeF size = g.MeasureString(label, Font);
							g.DrawString(label, Font, text, s.Offset - 3 - size.Width, s.Map(value) - size.Height / 2);
						}
					}
					g.DrawRectangle(frame, plot);
					g.SetClip(plot);
					ConstantLines(g, pane, true);
					foreach (Series series in pane.Series)
					{
						DrawSeries(g, series, l.X, pane.ScaleOf(AxisOf(series)));
					}
					ConstantLines(g, pane, false);
					g.ResetClip();
				}
				if (l.Panes.Count > 0)
				{
					int bottom = l.Panes[l.Panes.Count - 1].Plot.Bottom;
					foreach ((double value, string label) in l.X.Labels)
					{
						float x = l.X.Map(value);
						g.DrawLine(frame, x, bottom, x, bottom + 4);
						g.DrawString(label, Font, text, x - g.MeasureString(label, Font).Width / 2, bottom + 5);
					}
				}
				foreach ((Rectangle box, Series series) in l.Legend)
				{
					int x = box.X + 2, y = box.Y + box.Height / 2;
					if (CheckBoxes)
					{
						g.FillRectangle(Brushes.White, x, y - 6, 12, 12);
						g.DrawRectangle(frame, x, y - 6, 12, 12);
						if (series.Visible)
						{
							g.DrawLines(Pens.Black, new[] { new Point(x + 3, y), new Point(x + 5, y + 3), new Point(x + 10, y - 3) });
						}
						x += 16;
					}
					using (Pen pen = new Pen(ColorOf(series), 2))
					{
						g.DrawLine(pen, x, y, x + 16, y);
					}
					g.DrawString(series.Name, Font, series.Visible ? text : grayText, x + 20, y - Font.Height / 2);
				}
				foreach (TextAnnotation annotation in Annotations.OfType<TextAnnotation>().Where(a => a.Visible))
				{
					DrawAnnotation(g, annotation, l, frame, text);
				}
			}
		}

		void Grid(Graphics g, AxisView s, PaneView pane, bool vertical, Pen grid, Pen minor)
		{
			if (!s.Axis.GridLines.Visible)
			{
				return;
			}
			Rectangle r = pane.Plot;
			foreach ((double v, Pen pen) in s.Minor.Where(s.Contains).Select(v => (v, minor)).Concat(s.Labels.Select(t => (t.Value, grid))))
			{
				float p = s.Map(v);
				if (vertical)
				{
					g.DrawLine(pen, p, r.Top, p, r.Bottom);
				}
				else
				{
					g.DrawLine(pen, r.Left, p, r.Right, p);
				}
			}
		}

		void ConstantLines(Graphics g, PaneView pane, bool behind)
		{
			foreach (AxisView s in pane.Y)
			{
				foreach (ConstantLine line in ((AxisY)s.Axis).ConstantLines.Where(c => c.ShowBehind == behind && c.AxisValue != null))
				{
					using (Pen pen = new Pen(line.Color.IsEmpty ? Color.DimGray : line.Color, 1.5f) { DashStyle = DashStyle.Dash })
					{
						float y = s.Map(Convert.ToDouble(line.AxisValue, CultureInfo.InvariantCulture));
						g.DrawLine(pen, pane.Plot.Left, y, pane.Plot.Right, y);
					}
				}
			}
		}

		/// <summary>Draws the series as a polyline of the first, lowest, highest and last point of each pixel column.</summary>
		void DrawSeries(Graphics g, Series series, AxisView sx, AxisView sy)
		{
			LineSeriesView view = series.View as LineSeriesView;
			bool markers = view?.MarkerVisibility == DefaultBoolean.True && series.Points.Count <= 5000;
			List<PointF> line = new List<PointF>();
			using (Pen pen = new Pen(ColorOf(series), 1.5f))
			using (SolidBrush brush = new SolidBrush(ColorOf(series)))
			{
				void Flush()
				{
					if (line.Count > 1)
					{
						g.DrawLines(pen, line.ToArray());
					}
					line.Clear();
				}
				int column = int.MinValue, start = 0;
				float low = 0, high = 0;
				for (int i = 0; i < series.Points.Count; i++)
				{
					SeriesPoint point = series.Points[i];
					if (!Usable(point.NumericalArgument, sx.Log) || !Usable(Y(point), sy.Log))
					{
						Flush();
						column = int.MinValue;
						continue;
					}
					PointF p = new PointF(sx.Map(point.NumericalArgument), sy.Map(Y(point)));
					if (markers)
					{
						float m = view.LineMarkerOptions.Size / 2f + 1;
						g.FillPolygon(brush, new[] { new PointF(p.X, p.Y - m), new PointF(p.X + m, p.Y), new PointF(p.X, p.Y + m), new PointF(p.X - m, p.Y) });
					}
					if ((int)Math.Floor(p.X) != column)
					{
						column = (int)Math.Floor(p.X);
						start = line.Count;
						line.Add(p);
						low = high = p.Y;
						continue;
					}
					// Same column: keep its first point, one point at its lowest and highest Y, and the last point.
					low = Math.Min(low, p.Y);
					high = Math.Max(high, p.Y);
					line.RemoveRange(start + 1, line.Count - start - 1);
					line.AddRange(new[] { new PointF(p.X, low), new PointF(p.X, high), p });
				}
				Flush();
			}
		}

		void DrawAnnotation(Graphics g, TextAnnotation annotation, ChartLayout l, Pen frame, Brush text)
		{
			PointF anchor;
			if (annotation.AnchorPoint is ChartAnchorPoint point)
			{
				anchor = new PointF(point.X, point.Y);
			}
			else if (annotation.AnchorPoint is SeriesPointAnchorPoint seriesPoint && seriesPoint.SeriesPoint.Owner is Series series)
			{
				PaneView pane = l.Panes.Find(p => p.Series.Contains(series));
				SeriesPoint target = seriesPoint.SeriesPoint;
				if (pane == null || !l.X.Contains(target.NumericalArgument) || !pane.ScaleOf(AxisOf(series)).Contains(Y(target)))
				{
					return;
				}
				anchor = new PointF(l.X.Map(target.NumericalArgument), pane.ScaleOf(AxisOf(series)).Map(Y(target)));
			}
			else
			{
				return;
			}
			SizeF size = g.MeasureString(annotation.Text ?? string.Empty, Font);
			SizeF box = new SizeF(annotation.AutoWidth ? size.Width + 8 : annotation.Width, annotation.AutoHeight ? size.Height + 6 : annotation.Height);
			RectangleF rect;
			if (annotation.ShapePosition is FreePosition free)
			{
				rect = new RectangleF(new PointF(free.InnerIndents.Left, free.InnerIndents.Top), box);
			}
			else
			{
				double angle = ((annotation.ShapePosition as RelativePosition)?.Angle ?? 45) * Math.PI / 180, reach = 30 + Math.Max(box.Width, box.Height) / 2;
				PointF centre = new PointF(anchor.X + (float)(Math.Cos(angle) * reach), anchor.Y - (float)(Math.Sin(angle) * reach));
				rect = new RectangleF(centre.X - box.Width / 2, centre.Y - box.Height / 2, box.Width, box.Height);
			}
			g.DrawLine(frame, anchor, new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2));
			g.FillRectangle(Brushes.White, rect);
			g.DrawRectangle(frame, rect.X, rect.Y, rect.Width, rect.Height);
			g.DrawString(annotation.Text, Font, text, rect, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
		}
	}
}
