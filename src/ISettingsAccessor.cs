/*
 * Public accessor for a sweep setting: paired getters and setters cover the name, channel, enabled
 * state, primary and secondary limits with their use flags, step, points, default, offset, primary
 * and secondary values, expansion, sweep type, delay, rate, scale and lock state. Further members
 * convert values and move them to and from a bound object.
 */
#pragma warning disable
public interface ISettingsAccessor
{
    string GetName();
    void SetName(string name);
    int GetChannel();
    void SetChannel(int channel);
    bool GetEnabled();
    void SetEnabled(bool enabled);
    /// <summary>
    /// Limits are decimals, and each pair has a bool use flag read beside it.
    /// </summary>
    decimal GetLower();
    void SetLower(decimal value);
    decimal GetUpper();
    void SetUpper(decimal value);
    bool GetUseLimits();
    void SetUseLimits(bool value);
    decimal GetSecondaryLower();
    void SetSecondaryLower(decimal value);
    decimal GetSecondaryUpper();
    void SetSecondaryUpper(decimal value);
    bool GetUseSecondaryLimits();
    void SetUseSecondaryLimits(bool value);
    decimal GetStep();
    void SetStep(decimal value);
    decimal GetPoints();
    void SetPoints(decimal value);
    decimal GetDefaultValue();
    void SetDefaultValue(decimal value);
    decimal GetOffset();
    void SetOffset(decimal value);
    decimal GetPrimaryValue();
    void SetPrimaryValue(decimal value);
    decimal GetSecondaryValue();
    void SetSecondaryValue(decimal value);
    /// <summary>
    /// ExpandMode and the IsExpanded flag are stored separately.
    /// </summary>
    ExpandMode GetExpandMode();
    void SetExpandMode(ExpandMode mode);
    bool GetIsExpanded();
    void SetIsExpanded(bool value);
    LibSlammer.SweepType GetSweepType();
    void SetSweepType(LibSlammer.SweepType sweepType);
    decimal GetDelay();
    void SetDelay(decimal value);
    decimal GetRate();
    void SetRate(decimal value);
    decimal GetScale();
    void SetScale(decimal value);
    bool GetIsLocked();
    void SetIsLocked(bool value);
    /// <summary>
    /// ApplySettings takes a whole SweepSettings object at once, and IsBoundTo compares against an
    /// ITypeQuery, which itself yields SweepSettings.
    /// </summary>
    void ApplySettings(SweepSettings settings);
    bool IsBoundTo(ITypeQuery query);
    /// <summary>
    /// Registers an Action to run on value change; more than one may be added.
    /// </summary>
    void AddValueChangedAction(global::System.Action action);
    /// <summary>
    /// Generic getters return the primary, secondary or default value as the caller's TOut, and the
    /// Text and Formatted variants give string forms.
    /// </summary>
    TOut GetPrimaryAs<TOut>();
    string GetPrimaryText();
    TOut GetPrimaryFormattedAs<TOut>();
    string GetPrimaryFormattedText();
    TOut GetSecondaryAs<TOut>();
    string GetSecondaryText();
    TOut GetDefaultAs<TOut>();
    /// <summary>
    /// PushToBinding returns a bool outcome, and PullFromBinding reads in the other direction.
    /// </summary>
    bool PushToBinding();
    void PullFromBinding();
    void SetBinding(object binding);
    /// <summary>
    /// The object setters accept untyped input, so conversion is left to the implementation.
    /// </summary>
    void SetPrimaryFromSource(object source);
    void SetPrimaryFromObject(object value);
    void SetSecondaryFromObject(object value);
    void SetLowerFromObject(object value);
    void SetUpperFromObject(object value);
    void SetStepFromObject(object value);
    void SetPointsFromObject(object value);
}
#pragma warning restore
