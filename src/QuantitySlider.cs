using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using UnitsNet;

/// <summary>
/// A panel control to configure a sweep
/// </summary>
/// <typeparam name="T">The type of value analyzed by the sweep</typeparam>
/// <category>Load SLAMMER Hardware Interface</category>
public partial class QuantitySlider<T> : XtraUserControl, ISettingsAccessor where T : IComparable<T>
{
    /// <summary>
    /// The events are private and reachable only through the Add and Remove methods below.
    /// </summary>
    private event EventHandler<bool> ExpandedChanged;
    private event EventHandler<LibSlammer.SweepType> SweepTypeChanged;
    private event EventHandler<T> ValueChanged;
    private event EventHandler<T> RangeChanged;
    private event EventHandler<long> PointsChanged;

    private BoundedValue<T> binding;
    private readonly UnitsNet.QuantityInfo quantityInfo;
    private ExpandMode mode = ExpandMode.Sweep;
    private LibSlammer.SweepType sweepType;
    /// <summary>
    /// Re-entrancy guard shared by both sliders' ValueChanged handlers and the three Validating
    /// handlers. While it is set, changes made from code neither echo back into the text boxes nor
    /// raise events.
    /// </summary>
    private bool updating;
    private decimal defaultValue;
    private decimal previousPrimary;
    private decimal previousSecondary;
    private ValueSource primarySource;
    private ValueSource secondarySource;
    private bool suppressed;
    /// <summary>
    /// Overwritten in the constructor with measured heights.
    /// </summary>
    private readonly int collapsedHeight = 80;
    private readonly int expandedHeight = 165;

    /// <summary>
    /// Constructs a <see cref="QuantitySlider{T}"/> panel
    /// </summary>
    public QuantitySlider()
    {
        InitializeComponent();

        // Reads a public static property of T, named by the resolved string, through reflection.
        // If T has no such property, quantityInfo stays null and every conversion and format call
        // receives null.
        var _quantityProperty = typeof(T).GetProperty(StringResolver.GetString(-1079746429));
        if (_quantityProperty != null)
        {
            // The getter is static, so it is invoked with no target and no arguments. A missing
            // getter yields null here.
            this.quantityInfo = (UnitsNet.QuantityInfo) _quantityProperty.GetMethod?.Invoke(null, null);
        }
        // An empty hidden name finds no property; a quantity's own QuantityInfo is the same info.
        this.quantityInfo ??= (default(T) as IQuantity)?.QuantityInfo;

        // The value slider labels its ticks with the quantity's unit formatting.
        this.logSlider.ValueFormatter = this.FormatValue;
        // These replace the 80 and 165 initializers with heights measured from the designer
        // layout. They must run after InitializeComponent, once pnTitle and pnSettings have their
        // bounds.
        this.collapsedHeight = pnTitle.Bottom + pnTitle.Padding.Bottom;
        this.expandedHeight = pnSettings.Bottom + pnSettings.Padding.Bottom;
    }

    public void AddExpandedChangedHandler(EventHandler<bool> handler)
    {
        this.ExpandedChanged += handler;
    }

    public void RemoveExpandedChangedHandler(EventHandler<bool> handler)
    {
        this.ExpandedChanged -= handler;
    }

    public void AddSweepTypeChangedHandler(EventHandler<LibSlammer.SweepType> handler)
    {
        this.SweepTypeChanged += handler;
    }

    public void RemoveSweepTypeChangedHandler(EventHandler<LibSlammer.SweepType> handler)
    {
        this.SweepTypeChanged -= handler;
    }

    public void AddValueChangedHandler(EventHandler<T> handler)
    {
        this.ValueChanged += handler;
    }

    public void RemoveValueChangedHandler(EventHandler<T> handler)
    {
        this.ValueChanged -= handler;
    }

    public void AddRangeChangedHandler(EventHandler<T> handler)
    {
        this.RangeChanged += handler;
    }

    public void RemoveRangeChangedHandler(EventHandler<T> handler)
    {
        this.RangeChanged -= handler;
    }

    public void AddPointsChangedHandler(EventHandler<long> handler)
    {
        this.PointsChanged += handler;
    }

    public void RemovePointsChangedHandler(EventHandler<long> handler)
    {
        this.PointsChanged -= handler;
    }

    /// <summary>
    /// Gets and sets the name of the input
    /// </summary>
    [DefaultValue("Unnamed Input Field")]
    public string Title
    {
        get => this.gcInputName.Text;
        set => this.gcInputName.Text = value;
    }
    /// <summary>
    /// Gets and sets the number of decimal places used to display the value in the number selector
    /// </summary>
    [DefaultValue(0)]
    [Browsable(true)]
    public int Granularity
    {
        get => this.logSlider.DecimalPlaces;
        set => this.logSlider.DecimalPlaces = value;
    }
    /// <summary>
    /// Gets and sets whether Value slider scale is a logrithmic 
    /// </summary>
    [DefaultValue(false)]
    [Description("Whether Value slider scale is a logrithmic")]
    public bool LogarithmicScale
    {
        get => this.logSlider.Logarithmic;
        set => this.logSlider.Logarithmic = value;
    }
    /// <summary>
    /// Gets and sets the value slider minimum point
    /// </summary>
    [DefaultValue(1)]
    public decimal Minimum
    {
        get => this.logSlider.Minimum;
        set => this.logSlider.Minimum = value;
    }
    /// <summary>
    /// Gets and sets the value slider maximum point
    /// </summary>
    [DefaultValue(100)]
    public decimal Maximum
    {
        get => this.logSlider.Maximum;
        set => this.logSlider.Maximum = value;
    }
    /// <summary>
    /// Gets and sets whether the allowed regions have any affect
    /// </summary>
    [Description("Whether the allowed regions have any affect")]
    [DefaultValue(false)]
    public bool RegionsEnabled
    {
        get => this.logSlider.ShowRegions;
        set => this.logSlider.ShowRegions = value;
    }
    /// <summary>
    /// Gets and sets the Slider minimal point
    /// </summary>
    [Description("Set Slider minimal point")]
    [DefaultValue(1)]
    public decimal SliderMinimum
    {
        get => this.logSlider.AllowedRegionMin;
        set => this.logSlider.AllowedRegionMin = value;
    }
    /// <summary>
    /// Gets and sets the Slider maximal point
    /// </summary>
    [Description("Set Slider maximal point")]
    [DefaultValue(100)]
    public decimal SliderMaximum
    {
        get => this.logSlider.AllowedRegionMax;
        set => this.logSlider.AllowedRegionMax = value;
    }
    /// <summary>
    /// Gets and sets whether the slider is a range
    /// </summary>
    [DefaultValue(false)]
    [Description("Whether wlider is a range")]
    public bool IsRange
    {
        get => this.logSlider.IsRange;
        set
        {
            this.logSlider.IsRange = value;
            if (value)
            {
                this.txtMaxValue.Visible = true;
                // The max box is given the same width as the min box so both slots take equal
                // space in the width calculation.
                this.txtMaxValue.Width = this.txtMinValue.Width;
            }
            else
            {
                this.txtMaxValue.Visible = false;
                // The width is zeroed along with hiding, to match the single-slot case in
                // CalculateSliderWidth.
                this.txtMaxValue.Width = 0;
            }
        }
    }
    /// <summary>
    /// Gets and sets the slider's lower limit
    /// </summary>
    [DefaultValue(1)]
    public decimal LowerLimit
    {
        get => this.logSlider.LowerLimit;
        set => this.logSlider.LowerLimit = value;
    }
    /// <summary>
    /// Gets and sets the slider's upper limit
    /// </summary>
    [DefaultValue(1)]
    public decimal UpperLimit
    {
        get => this.logSlider.UpperLimit;
        set => this.logSlider.UpperLimit = value;
    }
    /// <summary>
    /// Gets and sets the slider's step
    /// </summary>
    [DefaultValue(10)]
    public decimal Step
    {
        get => this.logSlider.Step;
        set => this.logSlider.Step = value;
    }
    /// <summary>
    /// Gets and sets the input's primary value
    /// </summary>
    [DefaultValue(1)]
    public decimal PrimaryValue
    {
        get => this.GetPrimaryValue();
        set => this.SetPrimaryValue(value);
    }

    public decimal GetPrimaryValue()
    {
        return this.logSlider.LowValue;
    }

    public void SetPrimaryValue(decimal value)
    {
        // The old value is recorded before the slider moves. The logSlider ValueChanged handler
        // compares against it to tell whether the primary thumb or the secondary thumb moved.
        this.previousPrimary = this.logSlider.Value;
        this.logSlider.Value = value;
    }

    /// <summary>
    /// Gets and sets the input's secondary value
    /// </summary>
    [DefaultValue(100)]
    public decimal SecondaryValue
    {
        get => this.logSlider.HighValue;
        set
        {
            // Recorded for the same reason as previousPrimary: the change handler uses it to
            // decide whether RangeChanged fires.
            this.previousSecondary = this.logSlider.HighValue;
            this.logSlider.HighValue = value;
        }
    }
    /// <summary>
    /// Gets and sets whether this element can be expanded into a sweep
    /// </summary>
    [DefaultValue(ExpandMode.Sweep)]
    public ExpandMode Mode
    {
        get => this.mode;
        set
        {
            this.mode = value;
            this.chkbAllowSweep.Visible = (this.mode != ExpandMode.Discrete);
            if (this.mode == ExpandMode.Discrete)
            {
                // Discrete mode always leaves the sweep box unchecked and hidden, because the
                // expression is false in this branch.
                this.chkbAllowSweep.Checked = (this.mode != ExpandMode.Discrete);
            }
        }
    }
    /// <summary>
    /// Gets and sets whether this element is applying sweeps
    /// </summary>
    [DefaultValue(false)]
    public bool Expanded
    {
        get => this.chkbAllowSweep.Checked;
        set
        {
            // IsRange is set before Checked. Changing Checked raises CheckedChanged, which runs
            // ToggleExpanded, and that reads this state. WinForms raises the event only when the
            // checked state actually changes.
            this.IsRange = value;
            this.chkbAllowSweep.Checked = value;
        }
    }
    /// <summary>
    /// Gets and sets the input's sweep type
    /// </summary>
    [DefaultValue(LibSlammer.SweepType.Logarithmic)]
    public LibSlammer.SweepType SweepType
    {
        get => this.sweepType;
        set
        {
            // Only Linear and Logarithmic are accepted. Any other value is ignored and the current
            // type is kept.
            if (value == LibSlammer.SweepType.Linear || value == LibSlammer.SweepType.Logarithmic)
            {
                this.rbLinearType.Checked = (value == LibSlammer.SweepType.Linear);
                this.rbLogType.Checked = (value == LibSlammer.SweepType.Logarithmic);
                this.sweepType = value;
            }
        }
    }
    /// <summary>
    /// Gets and sets the number of points in the sweep
    /// </summary>
    [DefaultValue(10)]
    public decimal PointCount
    {
        // The points slider can hold fractional values, so the count is rounded before it is
        // exposed, for example 29.6 becomes 30.
        get => Math.Round(this.pnPointsRange.Value);
        set => this.pnPointsRange.Value = value;
    }
    /// <summary>
    /// Gets and sets the points slider minimum
    /// </summary>
    [DefaultValue(5)]
    public decimal SecondaryMinimum
    {
        get => this.pnPointsRange.Minimum;
        set => this.pnPointsRange.Minimum = value;
    }
    /// <summary>
    /// Gets and sets the points slider maximum
    /// </summary>
    [DefaultValue(100)]
    public decimal SecondaryMaximum
    {
        get => this.pnPointsRange.Maximum;
        set => this.pnPointsRange.Maximum = value;
    }
    /// <summary>
    /// Gets and sets whether Points slider scale is a logrithmic 
    /// </summary>
    [DefaultValue(false)]
    [Description("Whether Points slider scale is a logrithmic")]
    public bool SecondaryLogarithmic
    {
        get => this.pnPointsRange.Logarithmic;
        set => this.pnPointsRange.Logarithmic = value;
    }

    // ISettingsAccessor's getters and setters are the properties above, in the same order, and the
    // default value.
    public string GetName() => this.Title; public void SetName(string name) => this.Title = name;
    public int GetChannel() => this.Granularity; public void SetChannel(int channel) => this.Granularity = channel;
    public bool GetEnabled() => this.LogarithmicScale; public void SetEnabled(bool enabled) => this.LogarithmicScale = enabled;
    public decimal GetLower() => this.Minimum; public void SetLower(decimal value) => this.Minimum = value;
    public decimal GetUpper() => this.Maximum; public void SetUpper(decimal value) => this.Maximum = value;
    public bool GetUseLimits() => this.RegionsEnabled; public void SetUseLimits(bool value) => this.RegionsEnabled = value;
    public decimal GetSecondaryLower() => this.SliderMinimum; public void SetSecondaryLower(decimal value) => this.SliderMinimum = value;
    public decimal GetSecondaryUpper() => this.SliderMaximum; public void SetSecondaryUpper(decimal value) => this.SliderMaximum = value;
    public bool GetUseSecondaryLimits() => this.IsRange; public void SetUseSecondaryLimits(bool value) => this.IsRange = value;
    public decimal GetStep() => this.LowerLimit; public void SetStep(decimal value) => this.LowerLimit = value;
    public decimal GetPoints() => this.UpperLimit; public void SetPoints(decimal value) => this.UpperLimit = value;
    public decimal GetDefaultValue() => this.defaultValue; public void SetDefaultValue(decimal value) => this.defaultValue = value;
    public decimal GetOffset() => this.Step; public void SetOffset(decimal value) => this.Step = value;
    public decimal GetSecondaryValue() => this.SecondaryValue; public void SetSecondaryValue(decimal value) => this.SecondaryValue = value;
    public ExpandMode GetExpandMode() => this.Mode; public void SetExpandMode(ExpandMode mode) => this.Mode = mode;
    public bool GetIsExpanded() => this.Expanded; public void SetIsExpanded(bool value) => this.Expanded = value;
    public LibSlammer.SweepType GetSweepType() => this.SweepType; public void SetSweepType(LibSlammer.SweepType sweepType) => this.SweepType = sweepType;
    public decimal GetDelay() => this.PointCount; public void SetDelay(decimal value) => this.PointCount = value;
    public decimal GetRate() => this.SecondaryMinimum; public void SetRate(decimal value) => this.SecondaryMinimum = value;
    public decimal GetScale() => this.SecondaryMaximum; public void SetScale(decimal value) => this.SecondaryMaximum = value;
    public bool GetIsLocked() => this.SecondaryLogarithmic; public void SetIsLocked(bool value) => this.SecondaryLogarithmic = value;

    /// <summary>
    /// Gets whether the value has been edited
    /// </summary>
    /// <returns>Returns true if the value has been edited</returns>
    public bool IsSuppressed()
    {
        // True after the operator moves a slider. Cleared when a value is set through the
        // From-methods or pushed to the binding.
        return this.suppressed;
    }

    /// <summary>
    /// Sets whether the value and setting have been edited
    /// </summary>
    /// <param name="edited"></param>
    protected void SetSuppressed(bool edited)
    {
        this.suppressed = edited;
    }

    /// <summary>
    /// Copies the configuration of a settings entry into this panel
    /// </summary>
    public void ApplySettings(SweepSettings settings)
    {
        this.Title = settings.Title;
        // Each field of the settings entry maps to the property it is assigned to here, one to
        // one. The order matters only in that IsRange and the limits come before the values.
        this.Granularity = settings.PointCount;
        this.LogarithmicScale = settings.IsAutoRange;
        this.Maximum = settings.EndValue;
        this.Minimum = settings.StartFrequency;
        this.RegionsEnabled = settings.IsReversed;
        this.SliderMaximum = settings.MaxValue;
        this.SliderMinimum = settings.StepSize;
        this.IsRange = settings.IsEnabled;
        this.SetLowerFromObject(settings.StartValue);
        this.SetUpperFromObject(settings.StepValue);
        this.SetStepFromObject(settings.SampleCount);
        this.SetPrimaryFromObject(settings.MinimumLevel);
        this.SetSecondaryFromObject(settings.MaximumLevel);
        this.Mode = settings.Output;
        this.Expanded = settings.IsRunning;
        this.SweepType = settings.SweepMode;
        this.PointCount = settings.DwellTime;
        this.SecondaryMinimum = settings.SettleTime;
        this.SecondaryMaximum = settings.Limit;
        this.SecondaryLogarithmic = settings.IsDirty;
        this.Visible = settings.IsVerbose;
    }

    /// <summary>
    /// Loads the displayed values from the bound value
    /// </summary>
    public void LinkSettings()
    {
        // The cast goes through object because the compiler cannot convert a generic
        // BoundedValue<T> pattern directly.
        if ((object) this.binding is SweepParameter<T> _parameter)
        {
            if (_parameter.IsActive())
            {
                // For an active sweep, the bounds, type and point count come from the parameter.
                // An inactive one loads only the single value. Expanded is set last so the expand
                // toggle sees the loaded values.
                this.SetSecondaryFromObject(_parameter.GetUpperBound());
                this.SetPrimaryFromObject(_parameter.GetLowerBound());
                this.SweepType = _parameter.GetSweepKind();
                this.SetPointsFromObject(_parameter.GetStep());
            }
            else
            {
                this.SetPrimaryFromSource(_parameter.GetValue());
            }
            this.Expanded = _parameter.IsActive();
        }
        else
        {
            // A binding that is not a SweepParameter has only a single value.
            this.SetPrimaryFromSource(this.binding.GetValue());
        }
    }

    public void SetBinding(object value)
    {
        this.SetBinding(value as BoundedValue<T>);
    }

    /// <summary>
    /// Binds the value and loads it into the panel
    /// </summary>
    public void SetBinding(BoundedValue<T> value)
    {
        this.binding = value;
        // The value slider's scale is the bound value's range, in the unit of its values.
        if (this.TryConvert(value.GetMinimum(), out decimal _minimum) && this.TryConvert(value.GetMaximum(), out decimal _maximum))
        {
            this.Minimum = _minimum;
            this.Maximum = _maximum;
        }
        this.LinkSettings();
    }

    public void PullFromBinding() => this.LinkSettings();

    /// <summary>
    /// Formats a value in the input's quantity
    /// </summary>
    public string FormatValue(decimal value)
    {
        return UnitHelpers.FormatDecimal(this.quantityInfo, value);
    }

    /// <summary>
    /// Adapts the points slider to the selected sweep type
    /// </summary>
    private void UpdateSlider()
    {
        // The points slider uses the opposite scale to the sweep. A linear sweep spans 5 to 5000
        // points on a logarithmic scale. A logarithmic sweep spans 5 to 100 on a linear scale.
        this.SecondaryLogarithmic = !this.rbLogType.Checked;
        if (this.rbLogType.Checked)
        {
            this.SecondaryMaximum = 100M;
            this.SecondaryMinimum = 5M;
            this.pnPointsRange.UpperLimit = 1M;
            this.pnPointsRange.Step = 10M;
            return;
        }
        this.SecondaryMaximum = 5000M;
        this.SecondaryMinimum = 5M;
        this.pnPointsRange.UpperLimit = 0.02M;
        this.pnPointsRange.Step = 10M;
        // Only the linear branch resets the count, to the 5-point minimum. The logarithmic branch
        // keeps the current count.
        this.pnPointsRange.Value = 5M;
    }

    private void QuantitySlider_Load(object sender, EventArgs e)
    {
        // The initial height follows the checkbox state, since the animated resize in
        // ToggleExpanded has not run yet.
        this.Height = this.Expanded ? this.expandedHeight : this.collapsedHeight;
        this.txtMaxValue.Visible = this.Expanded;
        this.logSlider.Width = this.CalculateSliderWidth();
        this.UpdateSlider();
    }

    /// <summary>
    /// Validates the input when the enter key is pressed
    /// </summary>
    private void QuantitySlider_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Only Enter is handled. Validate raises Validating on the focused box, so typed text is
        // applied without leaving the field. Handled stops the key from reaching the editor.
        if (e.KeyChar != '\r')
            return;
        this.Validate();
        e.Handled = true;
    }

    public bool IsBoundTo(ITypeQuery query)
    {
        // Throws NullReferenceException if no binding has been set.
        return this.binding.Equals(query);
    }

    /// <summary>
    /// Converts the input a supplied type.  The input must be decimal or string.
    /// </summary>
    /// <param name="value">The value to convert</param>
    /// <typeparam name="TOut">The type to convert the input to</typeparam>
    /// <returns>Returns the input as an instance of TOut, or the default if the conversion fails</returns>
    private TOut ConvertTo<TOut>(object value)
    {
        try
        {
            // An exact type match is returned unchanged. UnitsNet quantity types are built through
            // Quantity. Every other type goes through Convert.ChangeType.
            if (value is TOut _value)
            {
                return _value;
            }
            else if (typeof(TOut).Assembly == typeof(IQuantity).Assembly)
            {
                if (value is string _text)
                {
                    // Text is parsed with invariant culture and must include a unit abbreviation
                    // UnitsNet knows for TOut.
                    return (TOut) (object) Quantity.Parse(CultureInfo.InvariantCulture, typeof(TOut), _text);
                }
                // Plain numbers are taken to be in the quantity's base unit.
                return (TOut) (object) Quantity.From(Convert.ToDecimal(value), this.quantityInfo.BaseUnitInfo.Value);
            }
            else
            {
                return (TOut) Convert.ChangeType(value, typeof(TOut));
            }
        }
        catch (Exception _exception)
        {
            // Conversion failures never propagate. They are logged and default(TOut) is returned,
            // which is null for reference types.
            Logger.LogException(_exception);
            return default(TOut);
        }
    }

    /// <summary>
    /// Gets the input's primary value
    /// </summary>
    public TOut GetPrimaryAs<TOut>()
    {
        return this.ConvertTo<TOut>(this.GetPrimaryValue());
    }

    /// <summary>
    /// Gets the input's primary value as text
    /// </summary>
    public string GetPrimaryText()
    {
        return this.FormatValue(this.GetPrimaryValue());
    }

    /// <summary>
    /// Gets the input's primary value
    /// </summary>
    public TOut GetPrimaryFormattedAs<TOut>()
    {
        return this.ConvertTo<TOut>(this.GetPrimaryValue());
    }

    /// <summary>
    /// Gets the input's primary value as text
    /// </summary>
    public string GetPrimaryFormattedText()
    {
        return this.FormatValue(this.GetPrimaryValue());
    }

    /// <summary>
    /// Gets the input's secondary value
    /// </summary>
    public TOut GetSecondaryAs<TOut>()
    {
        return this.ConvertTo<TOut>(this.SecondaryValue);
    }

    /// <summary>
    /// Gets the input's secondary value as text
    /// </summary>
    public string GetSecondaryText()
    {
        return this.FormatValue(this.SecondaryValue);
    }

    /// <summary>
    /// Gets the input's default value
    /// </summary>
    public TOut GetDefaultAs<TOut>()
    {
        return this.ConvertTo<TOut>(this.defaultValue);
    }

    /// <summary>
    /// Assigns the primary value and drops any linked variable
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    /// <exception cref="ArgumentNullException">If "value" is null.</exception>
    public void SetPrimaryFromSource(object value)
    {
        if (value == null)
        {
            // A null value always throws, before the linked variable is touched.
            throw new ArgumentNullException(StringResolver.GetString(-1079650971), StringResolver.GetString(-1079650950));
        }

        if (this.primarySource != null)
        {
            this.primarySource.RemoveValueChangedHandler(this.PrimarySource_ValueChanged);
            this.primarySource = null;
        }
        // A value that cannot be converted leaves the slider as it was, yet the suppressed flag is
        // still cleared.
        if (this.TryConvert(value, out decimal _param))
        {
            this.logSlider.LowValue = _param;
        }

        this.SetSuppressed(false);
    }

    public void SetPrimaryFromObject(object value)
    {
        this.SetPrimaryFromSource(value);
    }

    /// <summary>
    /// Assigns the secondary value and drops any linked variable
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    /// <exception cref="ArgumentNullException">If "value" is null.</exception>
    public void SetSecondaryFromObject(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079651043), StringResolver.GetString(-1079650950));
        }

        if (this.secondarySource != null)
        {
            this.secondarySource.RemoveValueChangedHandler(this.SecondarySource_ValueChanged);
            this.secondarySource = null;
        }
        if (this.TryConvert(value, out decimal _param))
        {
            this.logSlider.HighValue = _param;
        }

        this.SetSuppressed(false);
    }

    /// <summary>
    /// Assigns the lower limit of the value slider
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    /// <exception cref="ArgumentNullException">If "value" is null.</exception>
    public void SetLowerFromObject(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079651054), StringResolver.GetString(-1079650950));
        }

        // On a logarithmic scale the limit is taken as a raw number without unit conversion.
        // Convert.ToDecimal throws if the value is not numeric.
        if (this.LogarithmicScale)
        {
            this.LowerLimit = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            return;
        }
        if (this.TryConvert(value, out decimal _param))
        {
            this.LowerLimit = _param;
        }
    }

    /// <summary>
    /// Assigns the upper limit of the value slider
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    /// <exception cref="ArgumentNullException">If "value" is null.</exception>
    public void SetUpperFromObject(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079651033), StringResolver.GetString(-1079650950));
        }

        if (this.LogarithmicScale)
        {
            this.UpperLimit = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            return;
        }
        if (this.TryConvert(value, out decimal _param))
        {
            this.UpperLimit = _param;
        }
    }

    /// <summary>
    /// Assigns the step of the value slider
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    /// <exception cref="ArgumentNullException">If "value" is null.</exception>
    public void SetStepFromObject(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-1079651012), StringResolver.GetString(-1079650950));
        }

        if (this.TryConvert(value, out decimal _param))
        {
            this.Step = _param;
        }
    }

    /// <summary>
    /// Assigns the number of points to be used in the input
    /// </summary>
    /// <param name="value">The value to assign to the setting</param>
    public void SetPointsFromObject(object value)
    {
        // There is no null check. Convert.ToDecimal on a null object returns 0.
        this.pnPointsRange.Value = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        this.SetSuppressed(false);
    }

    private bool TryConvert(object value, out decimal outValue)
    {
        return UnitHelpers.TryConvertDecimal(this.quantityInfo, value, out outValue);
    }

    /// <summary>
    /// Updates the primary value from the text box or from a linked variable ("$name")
    /// </summary>
    /// <param name="sender">The object that invoked the event</param>
    /// <param name="e">The event arguments</param>
    private void txtMinValue_Validating(object sender, CancelEventArgs e)
    {
        if (this.updating)
        {
            return;
        }
        // Any earlier link is always dropped first, so a field follows at most one variable at a
        // time.
        if (this.primarySource != null)
        {
            this.primarySource.RemoveValueChangedHandler(this.PrimarySource_ValueChanged);
            this.primarySource = null;
        }

        // Text starting with "$" links the field to a live variable. Any other text is parsed as a
        // quantity. Empty or whitespace text takes the parse path.
        if (!String.IsNullOrWhiteSpace(this.txtMinValue.Text) &&
            this.txtMinValue.Text[0] == '$')
        {
            // The "$" is stripped and the rest is looked up as a session variable name. If no
            // variable matches, TryGetValue leaves primarySource null, so the field stays unlinked
            // and the value is unchanged.
            if (MainForm.Current.session.Variables.TryGetValue(this.txtMinValue.Text.Remove(0, 1), out this.primarySource))
            {
                // The guard stays raised while the linked value is applied. Otherwise the slider
                // handler would see the primary change and unsubscribe the source that was just
                // linked.
                this.updating = true;
                this.SetPrimaryValue((decimal) this.primarySource.GetValue());
                this.updating = false;
                // Subscribe so that the value gets updated when the variable does
                this.primarySource.AddValueChangedHandler(this.PrimarySource_ValueChanged);
            }
        }
        else
        {
            if (this.TryConvert(this.txtMinValue.Text, out decimal _result))
            {
                this.SetPrimaryValue(_result);
            }
            else
            {
                // Failback!
                this.SetPrimaryValue(this.logSlider.LowValue);
            }
        }
    }

    /// <summary>
    /// Updates the secondary value from the text box or from a linked variable ("$name")
    /// </summary>
    /// <param name="sender">The object that invoked the event</param>
    /// <param name="e">The event arguments</param>
    private void txtMaxValue_Validating(object sender, CancelEventArgs e)
    {
        if (this.updating)
        {
            return;
        }
        if (this.secondarySource != null)
        {
            this.secondarySource.RemoveValueChangedHandler(this.SecondarySource_ValueChanged);
            this.secondarySource = null;
        }

        if (!String.IsNullOrWhiteSpace(this.txtMaxValue.Text) && this.txtMaxValue.Text[0] == '$')
        {
            if (MainForm.Current.session.Variables.TryGetValue(this.txtMaxValue.Text.Remove(0, 1), out this.secondarySource))
            {
                this.SecondaryValue = (decimal) this.secondarySource.GetValue();
                // Subscribe so that the value gets updated when the variable does
                this.secondarySource.AddValueChangedHandler(this.SecondarySource_ValueChanged);
            }
        }
        else
        {
            if (this.TryConvert(this.txtMaxValue.Text, out decimal _result))
            {
                this.SecondaryValue = _result;
            }
            else
            {
                // Failback!
                this.SecondaryValue = this.logSlider.HighValue;
            }
        }
    }

    /// <summary>
    /// Updates the number of points from the text box
    /// </summary>
    /// <param name="sender">The object that invoked the event</param>
    /// <param name="e">The event arguments</param>
    private void txtNumPoints_Validating(object sender, CancelEventArgs e)
    {
        if (this.updating)
        {
            return;
        }
        // Parsing uses invariant culture, so "." is the decimal separator whatever the operator's
        // locale. Text that does not parse is ignored.
        if (decimal.TryParse(this.txtNumPoints.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal _points))
        {
            this.pnPointsRange.Value = _points;
        }
    }

    private void chkbAllowSweep_CheckedChanged(object sender, EventArgs e)
    {
        this.ToggleExpanded(sender, e);
    }

    /// <summary>
    /// Extends and collapses the advanced sweep settings on toggle
    /// </summary>
    private async Task ToggleExpanded(object sender, EventArgs e)
    {
        this.Expanded = this.chkbAllowSweep.Checked;
        this.pnSettings.Visible = this.Expanded;
        this.gcSweepMode.Enabled = this.Expanded;
        this.gcSweepMode.Visible = true;
        this.gcPointSettings.Enabled = this.Expanded;
        this.gcPointSettings.Visible = true;
        this.txtMaxValue.Enabled = this.Expanded;
        this.txtMaxValue.Visible = true;
        this.txtMaxValue.Width = this.txtMinValue.Width;
        this.IsRange = this.Expanded;

        // The four size changes run as one batch after a 150 ms delay.
        var _batch = new LayoutBatch(new DelayDuration(150));
        _batch.Add(this,
            StringResolver.GetString(-1079650999),
            this.Expanded ? this.expandedHeight : this.collapsedHeight);
        _batch.Add(this.logSlider,
            StringResolver.GetString(-1079650980),
            this.CalculateSliderWidth());
        _batch.Add(this.gcSweepMode,
            StringResolver.GetString(-1079650999),
            this.Expanded ? 74 : 0);
        _batch.Add(this.gcPointSettings,
            StringResolver.GetString(-1079650999),
            this.Expanded ? 74 : 0);
        _batch.Start();

        // The 300 ms wait lets the animation finish before the max box is hidden and the slider
        // width is recomputed. Hiding it earlier would cut the box off while it is still
        // shrinking.
        await Task.Delay(TimeSpan.FromMilliseconds(300));
        if (!this.IsRange)
        {
            this.txtMaxValue.Visible = false;
        }
        this.logSlider.Width = this.CalculateSliderWidth();
        this.Invalidate();
        // Expansion changes made from code, while updating is set, raise no event.
        if (!this.updating)
            this.ExpandedChanged?.Invoke(sender, this.chkbAllowSweep.Checked);
    }

    /// <summary>
    /// Invoked when the linear sweep radio button is checked
    /// </summary>
    private void LinearSweepButton_Checked(object sender, EventArgs e)
    {
        if (!this.rbLinearType.Checked)
        {
            return;
        }
        this.gcPointSettings.Text = StringResolver.GetString(-1079651023);
        this.UpdateSlider();
        this.SweepType = LibSlammer.SweepType.Linear;
        // SweepType is set before subscribers are told, so handlers reading SweepType see the new
        // value.
        this.SweepTypeChanged?.Invoke(sender, LibSlammer.SweepType.Linear);
    }

    /// <summary>
    /// Invoked when the logarithmic sweep radio button is checked
    /// </summary>
    private void LogSweepButton_Checked(object sender, EventArgs e)
    {
        if (!this.rbLogType.Checked)
        {
            return;
        }
        this.gcPointSettings.Text = StringResolver.GetString(-1079651093);
        this.UpdateSlider();
        this.SweepType = LibSlammer.SweepType.Logarithmic;
        this.SweepTypeChanged?.Invoke(sender, LibSlammer.SweepType.Logarithmic);
    }

    /// <summary>
    /// Invoked when the linked primary variable changes
    /// </summary>
    private void PrimarySource_ValueChanged(object sender, double e)
    {
        // This handler and the secondary one keep the field tracking its variable until the
        // operator moves the slider, which unlinks it.
        if (this.TryConvert(this.PrimaryValue, out decimal _setting))
        {
            this.logSlider.LowValue = _setting;
        }
    }

    /// <summary>
    /// Invoked when the linked secondary variable changes
    /// </summary>
    private void SecondarySource_ValueChanged(object sender, double e)
    {
        if (this.TryConvert(this.PrimaryValue, out decimal _setting))
        {
            this.logSlider.HighValue = _setting;
        }
    }

    /// <summary>
    /// Writes the displayed values into the bound value
    /// </summary>
    /// <returns>Returns false if no value is bound</returns>
    public bool PushToBinding()
    {
        if (this.binding == null)
        {
            return false;
        }
        // Both bounds are converted before anything is written. A failed conversion writes
        // default(T) rather than stopping the push.
        T _lower = this.ConvertTo<T>(this.GetPrimaryValue());
        T _upper = this.ConvertTo<T>(this.SecondaryValue);
        this.SetSuppressed(false);
        this.binding.SetValue(_lower);
        if ((object) this.binding is SweepParameter<T> _parameter)
        {
            _parameter.SetLowerBound(_lower);
            _parameter.SetUpperBound(_upper);
            // The rounded point count is truncated to long, for example 29.6 rounds to 30 and is
            // stored as 30.
            _parameter.SetStep((long) this.PointCount);
            // The sweep is marked active from the checkbox, not from IsRange.
            _parameter.SetActive(this.chkbAllowSweep.Checked);
            _parameter.SetSweepKind(this.SweepType);
        }
        return true;
    }

    public void AddValueChangedAction(Action action)
    {
        // The action is wrapped and never removed. No handle is kept for
        // RemoveValueChangedHandler.
        this.AddValueChangedHandler((sender, value) => action());
    }

    /// <summary>
    /// Calculates the width left for the value slider
    /// </summary>
    private int CalculateSliderWidth()
    {
        // The slider gets the group width minus padding, one or two text-box slots, and its own
        // margins. For example, with a group 544 wide, padding 2+2, a 60-wide box with left margin
        // 3, and slider margins 3+3: 544-4-66-6 = 468 for a single value, and 544-4-132-6 = 402
        // for a range.
        return this.gcInputName.Width - this.gcInputName.Padding.Left - this.gcInputName.Padding.Right -
            (1 + Convert.ToInt32(this.IsRange)) *
            (this.txtMinValue.Width + this.txtMinValue.Margin.Left + this.txtMinValue.Margin.Left) -
            this.logSlider.Margin.Left - this.logSlider.Margin.Right;
    }

    /// <summary>
    /// Passes the enabled state on to the sliders
    /// </summary>
    protected override void OnEnabledChanged(System.EventArgs e)
    {
        base.OnEnabledChanged(e);
        // The sliders do not follow the panel's Enabled on their own, so the state is copied.
        this.logSlider.Enabled = this.Enabled;
        this.pnPointsRange.Enabled = this.Enabled;
        this.Invalidate();
    }

    /// <summary>
    /// Unsubscribe from linked variables on destroy
    /// </summary>
    protected override void OnHandleDestroyed(System.EventArgs e)
    {
        // Unsubscribing here stops live variables from calling into a control whose handle is
        // gone.
        if (this.primarySource != null)
        {
            this.primarySource.RemoveValueChangedHandler(this.PrimarySource_ValueChanged);
            this.primarySource = null;
        }
        if (this.secondarySource != null)
        {
            this.secondarySource.RemoveValueChangedHandler(this.SecondarySource_ValueChanged);
            this.secondarySource = null;
        }
        base.OnHandleDestroyed(e);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// In the value slider's handler, whichever thumbs moved unlink their variables and raise
    /// ValueChanged or RangeChanged. The previous values are then recorded again. Exceptions are
    /// logged, and the updating guard is cleared in every case.
    /// </summary>
    private void InitializeComponent()
    {
        chkbAllowSweep = new CheckBox();
        rbLinearType = new RadioButton();
        rbLogType = new RadioButton();
        pnPointsRange = new SliderControl();
        logSlider = new SliderControl();
        txtMinValue = new DevExpress.XtraEditors.TextEdit();
        txtMaxValue = new DevExpress.XtraEditors.TextEdit();
        txtNumPoints = new DevExpress.XtraEditors.TextEdit();
        gcSweepMode = new DevExpress.XtraEditors.GroupControl();
        gcPointSettings = new DevExpress.XtraEditors.GroupControl();
        gcInputName = new DevExpress.XtraEditors.GroupControl();
        pnSettings = new DevExpress.XtraEditors.PanelControl();
        pnTitle = new DevExpress.XtraEditors.PanelControl();
        ((System.ComponentModel.ISupportInitialize) (txtMinValue.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize) (txtMaxValue.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize) (txtNumPoints.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize) (gcSweepMode)).BeginInit();
        gcSweepMode.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (gcPointSettings)).BeginInit();
        gcPointSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (gcInputName)).BeginInit();
        gcInputName.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (pnSettings)).BeginInit();
        pnSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize) (pnTitle)).BeginInit();
        pnTitle.SuspendLayout();
        base.SuspendLayout();
        // 
        // chkbAllowSweep
        // 
        chkbAllowSweep.AutoSize = true;
        chkbAllowSweep.Location = new System.Drawing.Point(0, 29);
        chkbAllowSweep.Margin = new System.Windows.Forms.Padding(5);
        chkbAllowSweep.MinimumSize = new System.Drawing.Size(51, 16);
        chkbAllowSweep.Name = StringResolver.GetString(-1079651191);
        chkbAllowSweep.Size = new System.Drawing.Size(60, 17);
        chkbAllowSweep.TabIndex = 3;
        chkbAllowSweep.Text = StringResolver.GetString(-1079651173);
        chkbAllowSweep.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        chkbAllowSweep.UseVisualStyleBackColor = true;
        chkbAllowSweep.CheckedChanged += chkbAllowSweep_CheckedChanged;
        // 
        // rbLinearType
        // 
        rbLinearType.AutoSize = true;
        rbLinearType.Checked = true;
        rbLinearType.Dock = DockStyle.Top;
        rbLinearType.Location = new System.Drawing.Point(2, 23);
        rbLinearType.Name = StringResolver.GetString(-1079651153);
        rbLinearType.Size = new System.Drawing.Size(105, 17);
        rbLinearType.TabIndex = 4;
        rbLinearType.TabStop = true;
        rbLinearType.Text = StringResolver.GetString(-1079651139);
        rbLinearType.UseVisualStyleBackColor = true;
        rbLinearType.CheckedChanged += LinearSweepButton_Checked;
        // 
        // rbLogType
        // 
        rbLogType.AutoSize = true;
        rbLogType.Dock = DockStyle.Top;
        rbLogType.Location = new System.Drawing.Point(2, 40);
        rbLogType.Name = StringResolver.GetString(-1079651152);
        rbLogType.Size = new System.Drawing.Size(105, 17);
        rbLogType.TabIndex = 4;
        rbLogType.Text = StringResolver.GetString(-1079651239);
        rbLogType.UseVisualStyleBackColor = true;
        rbLogType.CheckedChanged += LogSweepButton_Checked;
        // 
        // pnPointsRange
        // 
        pnPointsRange.AllowedRegionMax = 100M;
        pnPointsRange.AllowedRegionMin = 1M;
        pnPointsRange.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnPointsRange.BackColor = System.Drawing.Color.Transparent;
        pnPointsRange.Appearance.BackColor = System.Drawing.Color.Transparent;
        pnPointsRange.Appearance.Font = new System.Drawing.Font(StringResolver.GetString(-1079644256), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        pnPointsRange.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
        pnPointsRange.Appearance.Options.UseBackColor = true;
        pnPointsRange.Appearance.Options.UseFont = true;
        pnPointsRange.Appearance.Options.UseForeColor = true;
        pnPointsRange.BackgroundColor = System.Drawing.SystemColors.Control;
        pnPointsRange.BackgroundLightColor = System.Drawing.SystemColors.ControlLight;
        pnPointsRange.BackgroundDarkColor = System.Drawing.SystemColors.ControlDark;
        pnPointsRange.BarIntervalSize = new System.Drawing.Size(8, 8);
        pnPointsRange.BarColor = System.Drawing.Color.Firebrick;
        pnPointsRange.BarDarkColor = System.Drawing.Color.FromArgb(21, 56, 152);
        pnPointsRange.BarLightColor = System.Drawing.Color.FromArgb(21, 56, 152);
        pnPointsRange.PinColor = System.Drawing.Color.FromArgb(95, 140, 180);
        pnPointsRange.Font = new System.Drawing.Font(StringResolver.GetString(-1079644256), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        pnPointsRange.Step = 10M;
        pnPointsRange.Location = new System.Drawing.Point(51, -6);
        pnPointsRange.TickFrequency = 10M;
        pnPointsRange.Maximum = 100M;
        pnPointsRange.Minimum = 0M;
        pnPointsRange.LowerLimit = 1M;
        pnPointsRange.Name = StringResolver.GetString(-1079651225);
        pnPointsRange.TrackHeight = 20;
        pnPointsRange.MajorTickCount = 10M;
        pnPointsRange.MinorTickCount = 9M;
        pnPointsRange.ShowTickLabels = true;
        pnPointsRange.ShowTicks = true;
        pnPointsRange.Size = new System.Drawing.Size(369, 69);
        pnPointsRange.UpperLimit = 1M;
        pnPointsRange.TabIndex = 6;
        pnPointsRange.PadColor = System.Drawing.SystemColors.Control;
        pnPointsRange.PadLightColor = System.Drawing.SystemColors.ControlLight;
        pnPointsRange.PadDarkColor = System.Drawing.SystemColors.ControlDarkDark;
        pnPointsRange.PadIntervalSize = new System.Drawing.Size(2, 2);
        pnPointsRange.PadSize = new System.Drawing.Size(8, 16);
        pnPointsRange.PinTickOffset = 0F;
        pnPointsRange.TickColor = System.Drawing.SystemColors.ControlDarkDark;
        pnPointsRange.TickOffset = 0F;
        pnPointsRange.PinTickStyle = System.Windows.Forms.TickStyle.BottomRight;
        pnPointsRange.Value = 30M;
        pnPointsRange.HighValue = 31M;
        pnPointsRange.LowValue = 30M;
        pnPointsRange.ValueChanged += new System.EventHandler((object sender, System.EventArgs e) => {
            if (this.updating)
            {
                return;
            }
            this.updating = true;
            this.SetSuppressed(true);
            this.txtNumPoints.Text = string.Format(StringResolver.GetString(-1079741942), this.PointCount);
            this.PointsChanged?.Invoke(this, (long) this.PointCount);
            this.updating = false;
        });
        // 
        // logSlider
        // 
        logSlider.AllowedRegionMax = 80M;
        logSlider.AllowedRegionMin = 5M;
        logSlider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        logSlider.BackColor = System.Drawing.Color.Transparent;
        logSlider.Appearance.Font = new System.Drawing.Font(StringResolver.GetString(-1079644256), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        logSlider.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
        logSlider.Appearance.Options.UseFont = true;
        logSlider.Appearance.Options.UseForeColor = true;
        logSlider.BackgroundColor = System.Drawing.SystemColors.Control;
        logSlider.BackgroundLightColor = System.Drawing.SystemColors.ControlLight;
        logSlider.BackgroundDarkColor = System.Drawing.SystemColors.ControlDark;
        logSlider.BarIntervalSize = new System.Drawing.Size(8, 8);
        logSlider.BarColor = System.Drawing.Color.Firebrick;
        logSlider.BarDarkColor = System.Drawing.Color.FromArgb(21, 56, 152);
        logSlider.BarLightColor = System.Drawing.Color.FromArgb(21, 56, 152);
        logSlider.PinColor = System.Drawing.Color.FromArgb(95, 140, 180);
        logSlider.Font = new System.Drawing.Font(StringResolver.GetString(-1079644256), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        logSlider.Step = 1000M;
        logSlider.Location = new System.Drawing.Point(56, -21);
        logSlider.TickFrequency = 10M;
        logSlider.Maximum = 100M;
        logSlider.Minimum = 0M;
        logSlider.LowerLimit = 1M;
        logSlider.MaximalDelta = 100;
        logSlider.Name = StringResolver.GetString(-1079651207);
        logSlider.TrackHeight = 20;
        logSlider.MajorTickCount = 10M;
        logSlider.MinorTickCount = 9M;
        logSlider.ShowTickLabels = true;
        logSlider.ShowTicks = true;
        logSlider.Size = new System.Drawing.Size(427, 69);
        logSlider.UpperLimit = 100M;
        logSlider.TabIndex = 1;
        logSlider.PadColor = System.Drawing.SystemColors.Control;
        logSlider.PadLightColor = System.Drawing.SystemColors.ControlLight;
        logSlider.PadDarkColor = System.Drawing.SystemColors.ControlDarkDark;
        logSlider.PadIntervalSize = new System.Drawing.Size(2, 2);
        logSlider.PadSize = new System.Drawing.Size(8, 16);
        logSlider.PinTickOffset = 0F;
        logSlider.TickColor = System.Drawing.SystemColors.ControlDarkDark;
        logSlider.TickOffset = 0F;
        logSlider.PinTickStyle = System.Windows.Forms.TickStyle.BottomRight;
        logSlider.Value = 10M;
        logSlider.HighValue = 11M;
        logSlider.LowValue = 10M;
        logSlider.ValueChanged += new System.EventHandler((object sender, System.EventArgs e) => {
            if (this.updating)
            {
                return;
            }
            this.updating = true;
            try
            {
                bool _primaryChanged = this.previousPrimary != this.GetPrimaryValue();
                bool _secondaryChanged = this.previousSecondary != this.SecondaryValue;

                this.txtMinValue.Text = this.FormatValue(this.GetPrimaryValue());
                this.txtMaxValue.Text = this.FormatValue(this.SecondaryValue);

                if (_primaryChanged)
                {
                    if (this.primarySource != null)
                    {
                        this.primarySource.RemoveValueChangedHandler(this.PrimarySource_ValueChanged);
                        this.primarySource = null;
                    }
                    T _value = this.ConvertTo<T>(this.GetPrimaryValue());
                    this.ValueChanged?.Invoke(this, _value);
                }
                if (_secondaryChanged)
                {
                    if (this.secondarySource != null)
                    {
                        this.secondarySource.RemoveValueChangedHandler(this.SecondarySource_ValueChanged);
                        this.secondarySource = null;
                    }
                    T _value = this.ConvertTo<T>(this.SecondaryValue);
                    this.RangeChanged?.Invoke(this, _value);
                }
                this.SetSuppressed(true);
                this.previousPrimary = this.GetPrimaryValue();
                this.previousSecondary = this.SecondaryValue;
            }
            catch (Exception _e)
            {
                Logger.LogException(_e);
            }
            this.updating = false;
        });
        // 
        // txtMinValue
        // 
        txtMinValue.Location = new System.Drawing.Point(3, 3);
        txtMinValue.Name = StringResolver.GetString(-1079651316);
        txtMinValue.Size = new System.Drawing.Size(60, 20);
        txtMinValue.TabIndex = 21;
        txtMinValue.KeyPress += QuantitySlider_KeyPress;
        txtMinValue.Validating += txtMinValue_Validating;
        // 
        // txtMaxValue
        // 
        txtMaxValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        txtMaxValue.Location = new System.Drawing.Point(474, 3);
        txtMaxValue.Name = StringResolver.GetString(-1079651298);
        txtMaxValue.Size = new System.Drawing.Size(60, 20);
        txtMaxValue.TabIndex = 22;
        txtMaxValue.KeyPress += QuantitySlider_KeyPress;
        txtMaxValue.Validating += txtMaxValue_Validating;
        // 
        // txtNumPoints
        // 
        txtNumPoints.Location = new System.Drawing.Point(4, 23);
        txtNumPoints.Name = StringResolver.GetString(-1079651310);
        txtNumPoints.Size = new System.Drawing.Size(60, 20);
        txtNumPoints.TabIndex = 7;
        txtNumPoints.KeyPress += QuantitySlider_KeyPress;
        txtNumPoints.Validating += txtNumPoints_Validating;
        // 
        // gcSweepMode
        // 
        gcSweepMode.Controls.Add(rbLogType);
        gcSweepMode.Controls.Add(rbLinearType);
        gcSweepMode.Location = new System.Drawing.Point(0, 0);
        gcSweepMode.Name = StringResolver.GetString(-1079651293);
        gcSweepMode.Size = new System.Drawing.Size(109, 68);
        gcSweepMode.TabIndex = 8;
        gcSweepMode.Text = StringResolver.GetString(-1079651279);
        // 
        // gcPointSettings
        // 
        gcPointSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        gcPointSettings.Controls.Add(txtNumPoints);
        gcPointSettings.Controls.Add(pnPointsRange);
        gcPointSettings.Location = new System.Drawing.Point(115, 0);
        gcPointSettings.Name = StringResolver.GetString(-1079649344);
        gcPointSettings.Size = new System.Drawing.Size(420, 68);
        gcPointSettings.TabIndex = 23;
        gcPointSettings.Text = StringResolver.GetString(-1079651023);
        // 
        // gcInputName
        // 
        gcInputName.Appearance.BackColor = System.Drawing.SystemColors.Control;
        gcInputName.Appearance.Options.UseBackColor = true;
        gcInputName.Controls.Add(pnSettings);
        gcInputName.Controls.Add(pnTitle);
        gcInputName.Dock = DockStyle.Fill;
        gcInputName.Location = new System.Drawing.Point(0, 0);
        gcInputName.Name = StringResolver.GetString(-1079649327);
        gcInputName.Size = new System.Drawing.Size(544, 144);
        gcInputName.TabIndex = 22;
        gcInputName.Text = StringResolver.GetString(-1079687055);
        // 
        // pnSettings
        // 
        pnSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        pnSettings.Appearance.BackColor = System.Drawing.Color.Transparent;
        pnSettings.Appearance.Options.UseBackColor = true;
        pnSettings.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        pnSettings.Controls.Add(gcSweepMode);
        pnSettings.Controls.Add(gcPointSettings);
        pnSettings.Location = new System.Drawing.Point(3, 71);
        pnSettings.Name = StringResolver.GetString(-1079649308);
        pnSettings.Padding = new System.Windows.Forms.Padding(0, 0, 0, 29);
        pnSettings.Size = new System.Drawing.Size(539, 71);
        pnSettings.TabIndex = 25;
        pnSettings.Visible = false;
        // 
        // pnTitle
        // 
        pnTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        pnTitle.Appearance.BackColor = System.Drawing.Color.Transparent;
        pnTitle.Appearance.Options.UseBackColor = true;
        pnTitle.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        pnTitle.Controls.Add(txtMinValue);
        pnTitle.Controls.Add(txtMaxValue);
        pnTitle.Controls.Add(logSlider);
        pnTitle.Controls.Add(chkbAllowSweep);
        pnTitle.Location = new System.Drawing.Point(4, 21);
        pnTitle.Name = StringResolver.GetString(-1079649289);
        pnTitle.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
        pnTitle.Size = new System.Drawing.Size(537, 48);
        pnTitle.TabIndex = 24;
        // 
        // QuantitySlider
        // 
        base.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.Controls.Add(gcInputName);
        base.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
        base.Name = StringResolver.GetString(-1079649405);
        base.Size = new System.Drawing.Size(544, 144);
        this.Load += new System.EventHandler(this.QuantitySlider_Load);
        ((System.ComponentModel.ISupportInitialize) (txtMinValue.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize) (txtMaxValue.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize) (txtNumPoints.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize) (gcSweepMode)).EndInit();
        gcSweepMode.ResumeLayout(false);
        gcSweepMode.PerformLayout();
        ((System.ComponentModel.ISupportInitialize) (gcPointSettings)).EndInit();
        gcPointSettings.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize) (gcInputName)).EndInit();
        gcInputName.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize) (pnSettings)).EndInit();
        pnSettings.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize) (pnTitle)).EndInit();
        pnTitle.ResumeLayout(false);
        pnTitle.PerformLayout();
        base.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components = null;
    private CheckBox chkbAllowSweep;
    private SliderControl logSlider;
    private RadioButton rbLinearType;
    private RadioButton rbLogType;
    private SliderControl pnPointsRange;
    private DevExpress.XtraEditors.TextEdit txtMaxValue;
    private DevExpress.XtraEditors.TextEdit txtMinValue;
    private DevExpress.XtraEditors.TextEdit txtNumPoints;
    private DevExpress.XtraEditors.GroupControl gcSweepMode;
    private DevExpress.XtraEditors.GroupControl gcPointSettings;
    private DevExpress.XtraEditors.GroupControl gcInputName;
    private DevExpress.XtraEditors.PanelControl pnSettings;
    private DevExpress.XtraEditors.PanelControl pnTitle;
}
