using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The horizontal slider of QuantitySlider: one thumb (LowValue, also Value), or two for a range
/// (IsRange, HighValue), on a linear or logarithmic scale from Minimum to Maximum, with ticks
/// labelled through ValueFormatter. Values set in code are kept as given and only drawn inside the
/// scale; dragging a thumb picks a value on the scale, rounded to DecimalPlaces. The regions,
/// limits, steps and colours not named here are kept for the designer only.
/// </summary>
public class SliderControl : Control
{
    private decimal lowValue;
    private decimal highValue;
    private int dragging = -1;

    public SliderControl()
    {
        this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
    }

    public event EventHandler ValueChanged;

    public Func<decimal, string> ValueFormatter { get; set; }
    public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();
    public decimal Minimum { get; set; }
    public decimal Maximum { get; set; } = 100M;
    public bool Logarithmic { get; set; }
    public int DecimalPlaces { get; set; }
    public bool IsRange { get; set; }
    public bool ShowRegions { get; set; }
    public decimal AllowedRegionMin { get; set; }
    public decimal AllowedRegionMax { get; set; }
    public decimal LowerLimit { get; set; }
    public decimal UpperLimit { get; set; }
    public decimal Step { get; set; }
    public int MaximalDelta { get; set; }
    public decimal TickFrequency { get; set; }
    public decimal MajorTickCount { get; set; } = 10M;
    public decimal MinorTickCount { get; set; }
    public bool ShowTicks { get; set; }
    public bool ShowTickLabels { get; set; }
    public int TrackHeight { get; set; } = 20;
    public float TickOffset { get; set; }
    public float PinTickOffset { get; set; }
    public TickStyle PinTickStyle { get; set; }
    public Size BarIntervalSize { get; set; }
    public Size PadIntervalSize { get; set; }
    public Size PadSize { get; set; } = new Size(8, 16);
    public Color BackgroundColor { get; set; } = SystemColors.Control;
    public Color BackgroundLightColor { get; set; }
    public Color BackgroundDarkColor { get; set; } = SystemColors.ControlDark;
    public Color BarColor { get; set; } = Color.Firebrick;
    public Color BarLightColor { get; set; }
    public Color BarDarkColor { get; set; }
    public Color PinColor { get; set; } = Color.SteelBlue;
    public Color PadColor { get; set; }
    public Color PadLightColor { get; set; }
    public Color PadDarkColor { get; set; }
    public Color TickColor { get; set; } = SystemColors.ControlDarkDark;

    public decimal Value
    {
        get => this.LowValue;
        set => this.LowValue = value;
    }

    public decimal LowValue
    {
        get => this.lowValue;
        set => this.SetValues(value, this.highValue);
    }

    public decimal HighValue
    {
        get => this.highValue;
        set => this.SetValues(this.lowValue, value);
    }

    private void SetValues(decimal low, decimal high)
    {
        if (low == this.lowValue && high == this.highValue)
        {
            return;
        }
        this.lowValue = low;
        this.highValue = high;
        this.Invalidate();
        this.ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The track runs across the middle of the control, with the ticks and their labels below it.
    /// </summary>
    private Rectangle Track
    {
        get
        {
            int height = Math.Min(this.TrackHeight, Math.Max(4, this.Height / 3));
            return new Rectangle(this.PadSize.Width / 2, (this.Height - height) / 2, Math.Max(1, this.Width - this.PadSize.Width), height);
        }
    }

    /// <summary>
    /// Where a value sits on the scale, from 0 at Minimum to 1 at Maximum.
    /// </summary>
    private double Fraction(decimal value)
    {
        double min = (double) this.Minimum, max = (double) this.Maximum, x = (double) value;
        double fraction = this.Logarithmic && min > 0 && x > 0
            ? Math.Log(x / min) / Math.Log(max / min)
            : (x - min) / (max - min);
        return double.IsNaN(fraction) ? 0 : Math.Max(0, Math.Min(1, fraction));
    }

    /// <summary>
    /// The value of the scale at a point of the track, rounded to DecimalPlaces.
    /// </summary>
    private decimal ScaleAt(int x)
    {
        double min = (double) this.Minimum, max = (double) this.Maximum;
        double fraction = Math.Max(0, Math.Min(1, (x - this.Track.Left) / (double) this.Track.Width));
        double value = this.Logarithmic && min > 0 ? min * Math.Pow(max / min, fraction) : min + fraction * (max - min);
        return Math.Round((decimal) value, Math.Max(0, Math.Min(28, this.DecimalPlaces)));
    }

    private int PositionOf(decimal value) => this.Track.Left + (int) Math.Round(this.Fraction(value) * this.Track.Width);

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Rectangle track = this.Track;
        Font font = this.Appearance.Font ?? this.Font;
        using (var background = new SolidBrush(this.BackgroundColor))
        using (var border = new Pen(this.BackgroundDarkColor))
        using (var bar = new SolidBrush(this.BarColor))
        using (var pin = new SolidBrush(this.PinColor))
        using (var tick = new Pen(this.TickColor))
        using (var text = new SolidBrush(this.Appearance.Options.UseForeColor ? this.Appearance.ForeColor : this.ForeColor))
        {
            e.Graphics.FillRectangle(background, track);
            int low = this.PositionOf(this.lowValue);
            int high = this.IsRange ? this.PositionOf(this.highValue) : low;
            e.Graphics.FillRectangle(bar, Math.Min(low, high), track.Top + track.Height / 3, Math.Abs(high - low) + 1, track.Height / 3);
            e.Graphics.DrawRectangle(border, track.Left, track.Top, track.Width - 1, track.Height - 1);
            foreach (int x in this.IsRange ? new[] { low, high } : new[] { low })
            {
                e.Graphics.FillRectangle(pin, x - this.PadSize.Width / 2, track.Top, this.PadSize.Width, track.Height);
            }

            // Major ticks split the scale evenly and carry the formatted value where it has room;
            // minor ticks sit between them.
            int majors = Math.Max(1, (int) this.MajorTickCount), minors = Math.Max(0, (int) this.MinorTickCount);
            float labelEnd = float.MinValue;
            for (int i = 0; this.ShowTicks && i <= majors * (minors + 1); i++)
            {
                int x = track.Left + track.Width * i / (majors * (minors + 1));
                bool major = i % (minors + 1) == 0;
                e.Graphics.DrawLine(tick, x, track.Bottom + 1, x, track.Bottom + (major ? 6 : 3));
                if (major && this.ShowTickLabels && this.ValueFormatter != null)
                {
                    string label = this.ValueFormatter(this.ScaleAt(x));
                    SizeF size = e.Graphics.MeasureString(label, font);
                    float left = Math.Max(0, Math.Min(this.Width - size.Width, x - size.Width / 2));
                    if (left > labelEnd)
                    {
                        e.Graphics.DrawString(label, font, text, left, track.Bottom + 7);
                        labelEnd = left + size.Width;
                    }
                }
            }
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (!this.Enabled || e.Button != MouseButtons.Left)
        {
            return;
        }
        // The nearer thumb is taken; a single slider has only the low one.
        this.dragging = this.IsRange && Math.Abs(e.X - this.PositionOf(this.highValue)) < Math.Abs(e.X - this.PositionOf(this.lowValue)) ? 1 : 0;
        this.OnMouseMove(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (this.dragging < 0)
        {
            return;
        }
        decimal value = this.ScaleAt(e.X);
        if (this.dragging == 0)
        {
            this.SetValues(this.IsRange ? Math.Min(value, this.highValue) : value, this.highValue);
        }
        else
        {
            this.SetValues(this.lowValue, Math.Max(value, this.lowValue));
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        this.dragging = -1;
    }
}
