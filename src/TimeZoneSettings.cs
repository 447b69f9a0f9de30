/*
 * Holds a set of optional time-zone settings, each a nullable field where null means "not set",
 * and moves them between instances and out to JSON. Copy and the IValueSupplier Get build a new
 * instance field by field, while MergeFrom and both Merge entry points fill only the fields still
 * null here from another instance, so values already set are kept. WriteJson emits every field
 * into one JSON object under keys resolved through StringResolver. The time zone goes out as its
 * Id, plus its display name when the two differ. DeserializeTimeZone reads those same two keys
 * back into a TimeZoneInfo. Copies share the same TimeZoneInfo reference rather than cloning it.
 */
using System;
using System.Text.Json;

/// <summary>
/// The supplier and merge interfaces are implemented explicitly, so their members are reachable
/// only through an interface-typed reference; Copy and MergeFrom make those casts so callers
/// holding the class type can use them.
/// </summary>
internal sealed class TimeZoneSettings : RecordBase, IValueSupplier<TimeZoneSettings>, IMergeable<TimeZoneSettings>, IValueReceiver
    {
    /// <summary>
    /// Every field is nullable on purpose: null is the "unset" marker that Merge tests, so storing
    /// null clears a value and lets a later merge fill it, while any non-null value, even false or
    /// 0, counts as set and blocks a merge.
    /// </summary>
    private TimeZoneInfo? _timeZone;
    private string? _standardName;
    private string? _daylightName;
    private string? _abbreviation;
    private string? _description;
    private string? _culture;
    private string? _region;
    private string? _code;
    private short? _shortOffset;
    private bool? _isActive;
    private bool? _isDefault;
    /// <summary>
    /// Written to JSON as the lowercased enum member name, so renaming a member of Orientation2
    /// changes the serialized text.
    /// </summary>
    private Orientation2? _kind;
    private bool? _isEnabled;
    private long? _startTicks;
    private long? _endTicks;
    private long? _originTicks;
    private bool? _isHidden;
    private long? _rank;
    private long? _weight;
    private long? _priority;
    private long? _sequence;
    private string? _tag;
    private float? _ratio;
    private int? _level;
    private DateTimeOffset? _timestamp;
    private int? _version;
    private string? _label;
    private int? _position;
    private string? _title;
    private string? _subtitle;
    private string? _note;
    private bool? _isPrimary;
    private bool? _isSecondary;
    private bool? _isTertiary;
    private bool? _isQuaternary;
    private bool? _isQuinary;

    /// <summary>
    /// Each Get/Set pair reads or writes its field directly, with no validation or range check, so
    /// any value including null is accepted as is; the meaning of null comes from Merge and
    /// WriteJson.
    /// </summary>
    public TimeZoneInfo? GetTimeZone() { return _timeZone; }
    public void SetTimeZone(TimeZoneInfo? value) { _timeZone = value; }
    public string? GetStandardName() { return _standardName; }
    public void SetStandardName(string? value) { _standardName = value; }
    public string? GetDaylightName() { return _daylightName; }
    public void SetDaylightName(string? value) { _daylightName = value; }
    public string? GetAbbreviation() { return _abbreviation; }
    public void SetAbbreviation(string? value) { _abbreviation = value; }
    public string? GetDescription() { return _description; }
    public void SetDescription(string? value) { _description = value; }
    public string? GetCulture() { return _culture; }
    public void SetCulture(string? value) { _culture = value; }
    public string? GetRegion() { return _region; }
    public void SetRegion(string? value) { _region = value; }
    public string? GetCode() { return _code; }
    public void SetCode(string? value) { _code = value; }
    public short? GetShortOffset() { return _shortOffset; }
    public void SetShortOffset(short? value) { _shortOffset = value; }
    public bool? GetIsActive() { return _isActive; }
    public void SetIsActive(bool? value) { _isActive = value; }
    public bool? GetIsDefault() { return _isDefault; }
    public void SetIsDefault(bool? value) { _isDefault = value; }
    public Orientation2? GetKind() { return _kind; }
    public void SetKind(Orientation2? value) { _kind = value; }
    public bool? GetIsEnabled() { return _isEnabled; }
    public void SetIsEnabled(bool? value) { _isEnabled = value; }
    public long? GetStartTicks() { return _startTicks; }
    public void SetStartTicks(long? value) { _startTicks = value; }
    public long? GetEndTicks() { return _endTicks; }
    public void SetEndTicks(long? value) { _endTicks = value; }
    public long? GetOriginTicks() { return _originTicks; }
    public void SetOriginTicks(long? value) { _originTicks = value; }
    public bool? GetIsHidden() { return _isHidden; }
    public void SetIsHidden(bool? value) { _isHidden = value; }
    public long? GetRank() { return _rank; }
    public void SetRank(long? value) { _rank = value; }
    public long? GetWeight() { return _weight; }
    public void SetWeight(long? value) { _weight = value; }
    public long? GetPriority() { return _priority; }
    public void SetPriority(long? value) { _priority = value; }
    public long? GetSequence() { return _sequence; }
    public void SetSequence(long? value) { _sequence = value; }
    public string? GetTag() { return _tag; }
    public void SetTag(string? value) { _tag = value; }
    public float? GetRatio() { return _ratio; }
    public void SetRatio(float? value) { _ratio = value; }
    public int? GetLevel() { return _level; }
    public void SetLevel(int? value) { _level = value; }
    public DateTimeOffset? GetTimestamp() { return _timestamp; }
    public void SetTimestamp(DateTimeOffset? value) { _timestamp = value; }
    public int? GetVersion() { return _version; }
    public void SetVersion(int? value) { _version = value; }
    public string? GetLabel() { return _label; }
    public void SetLabel(string? value) { _label = value; }
    public int? GetPosition() { return _position; }
    public void SetPosition(int? value) { _position = value; }
    public string? GetTitle() { return _title; }
    public void SetTitle(string? value) { _title = value; }
    public string? GetSubtitle() { return _subtitle; }
    public void SetSubtitle(string? value) { _subtitle = value; }
    public string? GetNote() { return _note; }
    public void SetNote(string? value) { _note = value; }
    public bool? GetIsPrimary() { return _isPrimary; }
    public void SetIsPrimary(bool? value) { _isPrimary = value; }
    public bool? GetIsSecondary() { return _isSecondary; }
    public void SetIsSecondary(bool? value) { _isSecondary = value; }
    public bool? GetIsTertiary() { return _isTertiary; }
    public void SetIsTertiary(bool? value) { _isTertiary = value; }
    public bool? GetIsQuaternary() { return _isQuaternary; }
    public void SetIsQuaternary(bool? value) { _isQuaternary = value; }
    public bool? GetIsQuinary() { return _isQuinary; }
    public void SetIsQuinary(bool? value) { _isQuinary = value; }

    /// <summary>
    /// Routes through the explicit IValueSupplier Get, so a field added to the class must be added
    /// there to survive Copy.
    /// </summary>
    internal TimeZoneSettings Copy()
        {
        TimeZoneSettings retval = ((IValueSupplier<TimeZoneSettings>)this).Get();
        return retval;
        }

    /// <summary>
    /// Creates a fresh instance and copies all 36 fields through the setters; value-type fields and
    /// strings are copied by value or immutable reference, but the TimeZoneInfo object itself is
    /// shared between original and copy. The copy order differs from declaration order but has no
    /// effect, as each setter is independent.
    /// </summary>
    TimeZoneSettings IValueSupplier<TimeZoneSettings>.Get()
        {
        TimeZoneSettings retval = new();
        retval.SetStandardName(this.GetStandardName());
        retval.SetDaylightName(this.GetDaylightName());
        retval.SetAbbreviation(this.GetAbbreviation());
        retval.SetCode(this.GetCode());
        retval.SetShortOffset(this.GetShortOffset());
        retval.SetIsActive(this.GetIsActive());
        retval.SetIsDefault(this.GetIsDefault());
        retval.SetTimestamp(this.GetTimestamp());
        retval.SetSequence(this.GetSequence());
        retval.SetPriority(this.GetPriority());
        retval.SetTag(this.GetTag());
        retval.SetRatio(this.GetRatio());
        retval.SetLevel(this.GetLevel());
        retval.SetDescription(this.GetDescription());
        retval.SetEndTicks(this.GetEndTicks());
        retval.SetWeight(this.GetWeight());
        retval.SetStartTicks(this.GetStartTicks());
        retval.SetCulture(this.GetCulture());
        retval.SetRegion(this.GetRegion());
        retval.SetKind(this.GetKind());
        retval.SetIsEnabled(this.GetIsEnabled());
        retval.SetRank(this.GetRank());
        // Only the reference is copied; no new TimeZoneInfo is created.
        retval.SetTimeZone(this.GetTimeZone());
        retval.SetOriginTicks(this.GetOriginTicks());
        retval.SetIsHidden(this.GetIsHidden());
        retval.SetVersion(this.GetVersion());
        retval.SetLabel(this.GetLabel());
        retval.SetPosition(this.GetPosition());
        retval.SetIsPrimary(this.GetIsPrimary());
        retval.SetTitle(this.GetTitle());
        retval.SetSubtitle(this.GetSubtitle());
        retval.SetNote(this.GetNote());
        retval.SetIsSecondary(this.GetIsSecondary());
        retval.SetIsTertiary(this.GetIsTertiary());
        retval.SetIsQuaternary(this.GetIsQuaternary());
        retval.SetIsQuinary(this.GetIsQuinary());
        return retval;
        }

    /// <summary>
    /// Delegates to the explicit IMergeable Merge: fields already set on this instance win and only
    /// null ones are taken from other; other itself is left unchanged.
    /// </summary>
    internal void MergeFrom(TimeZoneSettings other)
        {
        ((IMergeable<TimeZoneSettings>)this).Merge(other);
        }

    /// <summary>
    /// Untyped entry point: a value that is not a TimeZoneSettings, including null, is ignored with
    /// no error, so a caller cannot tell a skipped merge from one that changed nothing.
    /// </summary>
    void IValueReceiver.Merge(object value)
        {
        if (value is TimeZoneSettings other)
            {
            ((IMergeable<TimeZoneSettings>)this).Merge(other);
            }
        }

    /// <summary>
    /// Rebuilds a TimeZoneInfo from the two keys WriteJson uses for the zone, the same
    /// StringResolver ids as there. A missing id property, JSON null, or an all-whitespace id
    /// returns null. A string that is found is looked up among system zones. An id the system does
    /// not know becomes a custom zone with a zero base offset and no adjustment rules, so a zone
    /// written on a machine that has it and read on one that lacks it loses its real offset.
    /// Exceptions other than TimeZoneNotFoundException, such as InvalidTimeZoneException, are not
    /// caught and propagate to the caller.
    /// </summary>
    private static TimeZoneInfo? DeserializeTimeZone(JsonElement element)
        {
        JsonElement? je = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079643291));
        // JsonElement.GetString returns null for a JSON null but throws InvalidOperationException
        // if the property holds a number, object or other non-string kind.
        string? stdId = je?.GetString();
        je = JsonHelpers.GetPropertyOrNull(element, StringResolver.GetString(-1079643274));
        // When no display name was written, which WriteJson does whenever it matches the Id
        // ignoring case, the id doubles as display name so the custom-zone fallback still has
        // readable text.
        var displayName = je?.GetString() ?? stdId;

        if (string.IsNullOrWhiteSpace(stdId))
            {
            return default;
            }

        TimeZoneInfo? retval;

        try {retval = System.TimeZoneInfo.FindSystemTimeZoneById(stdId);}
        catch (TimeZoneNotFoundException) {retval = System.TimeZoneInfo.CreateCustomTimeZone(stdId, TimeSpan.Zero, displayName, displayName);}

        return retval;
        }

    /// <summary>
    /// Writes one complete JSON object, opening and closing it itself, so the caller must have the
    /// writer positioned where a value is allowed, for example at the root or after a property
    /// name.
    /// </summary>
    public void WriteJson(Utf8JsonWriter writer, ILogWriter? log)
        {
        writer.WriteStartObject();
        // A fixed key/value pair is written first on every call, before any field, independent of
        // the instance's data.
        writer.WriteString(StringResolver.GetString(-1079703060), StringResolver.GetString(-1079657535));
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643291), this.GetTimeZone()?.Id);
        // With no time zone both sides are null and string.Equals returns true, so the
        // display-name property is skipped. With a zone whose DisplayName equals its Id ignoring
        // case, it is skipped too, and DeserializeTimeZone then reuses the Id as the display name.
        if (!string.Equals(this.GetTimeZone()?.Id, this.GetTimeZone()?.DisplayName, StringComparison.OrdinalIgnoreCase))
        {
            JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643274), this.GetTimeZone()?.DisplayName);
        }
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079702869), this.GetStandardName());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643366), this.GetDaylightName());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643353), this.GetAbbreviation());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643333), this.GetDescription());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643442), this.GetCulture());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643454), this.GetRegion());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643437), this.GetCode());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643416), this.GetShortOffset());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643404), this.GetIsActive());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643515), this.GetIsDefault());

        Orientation2? kind = this.GetKind();
        // ToLowerInvariant makes the text independent of the current culture; a value with no
        // named enum member prints as its number, so an undefined value is written as digits.
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643496), kind.HasValue ? kind.Value.ToString().ToLowerInvariant() : null);

        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643482), this.GetIsEnabled());
        // The remaining properties go out in this order regardless of field order; each nullable
        // is passed as is, and how JsonHelpers treats null decides whether unset fields appear as
        // JSON null or are left out.
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643466), this.GetStartTicks());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643580), this.GetEndTicks());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643566), this.GetOriginTicks());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643522), this.GetIsHidden());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643635), this.GetRank());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643622), this.GetWeight());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643609), this.GetPriority());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643701), this.GetSequence());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643665), this.GetTag());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643657), this.GetRatio());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643774), this.GetLevel());
        JsonHelpers.WriteDateTimeOffset(writer, StringResolver.GetString(-1079643759), this.GetTimestamp());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643743), this.GetVersion());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643829), this.GetLabel());
        JsonHelpers.WriteNumber(writer, StringResolver.GetString(-1079643819), this.GetPosition());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643781), this.GetTitle());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643895), this.GetSubtitle());
        JsonHelpers.WriteString(writer, StringResolver.GetString(-1079643884), this.GetNote());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643851), this.GetIsPrimary());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643940), this.GetIsSecondary());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079643905), this.GetIsTertiary());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079644026), this.GetIsQuaternary());
        JsonHelpers.WriteBoolean(writer, StringResolver.GetString(-1079644015), this.GetIsQuinary());
        writer.WriteEndObject();
        }

    /// <summary>
    /// Fills each field that is null here with the matching value from other, one independent check
    /// per field, so the result equals this where set and other elsewhere. For example, with this
    /// having StandardName set and Code null, and other having both set, StandardName stays and
    /// Code is taken from other. A null from other leaves the field unset. other is read whenever
    /// any field here is null, so it must be non-null then, or a NullReferenceException follows.
    /// </summary>
    void IMergeable<TimeZoneSettings>.Merge(TimeZoneSettings other)
        {
        if (this.GetStandardName() is null)
            {
            this.SetStandardName(other.GetStandardName());
            }

        if (this.GetDaylightName() is null)
            {
            this.SetDaylightName(other.GetDaylightName());
            }

        if (this.GetAbbreviation() is null)
            {
            this.SetAbbreviation(other.GetAbbreviation());
            }

        if (this.GetCode() is null)
            {
            this.SetCode(other.GetCode());
            }

        if (this.GetShortOffset() is null)
            {
            this.SetShortOffset(other.GetShortOffset());
            }

        if (this.GetIsActive() is null)
            {
            this.SetIsActive(other.GetIsActive());
            }

        if (this.GetIsDefault() is null)
            {
            this.SetIsDefault(other.GetIsDefault());
            }

        if (this.GetTimestamp() is null)
            {
            this.SetTimestamp(other.GetTimestamp());
            }

        if (this.GetSequence() is null)
            {
            this.SetSequence(other.GetSequence());
            }

        if (this.GetPriority() is null)
            {
            this.SetPriority(other.GetPriority());
            }

        if (this.GetTag() is null)
            {
            this.SetTag(other.GetTag());
            }

        if (this.GetRatio() is null)
            {
            this.SetRatio(other.GetRatio());
            }

        if (this.GetLevel() is null)
            {
            this.SetLevel(other.GetLevel());
            }

        if (this.GetDescription() is null)
            {
            this.SetDescription(other.GetDescription());
            }

        if (this.GetEndTicks() is null)
            {
            this.SetEndTicks(other.GetEndTicks());
            }

        if (this.GetWeight() is null)
            {
            this.SetWeight(other.GetWeight());
            }

        if (this.GetStartTicks() is null)
            {
            this.SetStartTicks(other.GetStartTicks());
            }

        if (this.GetCulture() is null)
            {
            this.SetCulture(other.GetCulture());
            }

        if (this.GetRegion() is null)
            {
            this.SetRegion(other.GetRegion());
            }

        if (this.GetKind() is null)
            {
            this.SetKind(other.GetKind());
            }

        if (this.GetIsEnabled() is null)
            {
            this.SetIsEnabled(other.GetIsEnabled());
            }

        if (this.GetRank() is null)
            {
            this.SetRank(other.GetRank());
            }

        // Only the reference is taken, so after merging both instances hold the same TimeZoneInfo
        // object.
        if (this.GetTimeZone() is null)
            {
            this.SetTimeZone(other.GetTimeZone());
            }

        if (this.GetOriginTicks() is null)
            {
            this.SetOriginTicks(other.GetOriginTicks());
            }

        if (this.GetIsHidden() is null)
            {
            this.SetIsHidden(other.GetIsHidden());
            }

        if (this.GetVersion() is null)
            {
            this.SetVersion(other.GetVersion());
            }

        if (this.GetLabel() is null)
            {
            this.SetLabel(other.GetLabel());
            }

        if (this.GetPosition() is null)
            {
            this.SetPosition(other.GetPosition());
            }

        if (this.GetIsPrimary() is null)
            {
            this.SetIsPrimary(other.GetIsPrimary());
            }

        if (this.GetTitle() is null)
            {
            this.SetTitle(other.GetTitle());
            }

        if (this.GetSubtitle() is null)
            {
            this.SetSubtitle(other.GetSubtitle());
            }

        if (this.GetNote() is null)
            {
            this.SetNote(other.GetNote());
            }

        if (this.GetIsSecondary() is null)
            {
            this.SetIsSecondary(other.GetIsSecondary());
            }

        if (this.GetIsTertiary() is null)
            {
            this.SetIsTertiary(other.GetIsTertiary());
            }

        if (this.GetIsQuaternary() is null)
            {
            this.SetIsQuaternary(other.GetIsQuaternary());
            }

        // The last check; a field added to the class needs its own block here as well as in Get
        // and WriteJson, or merges and copies will drop it.
        if (this.GetIsQuinary() is null)
            {
            this.SetIsQuinary(other.GetIsQuinary());
            }
        }
    }
