using System.Text.Json;

/// <summary>
/// A five-field text record. Any field may be null, and null means "unset" for Merge.
/// </summary>
internal sealed class DataRecord : RecordBase, IValueSupplier<DataRecord>, IMergeable<DataRecord>, IValueReceiver
{
  private string primary;
  private string secondary;
  private string tertiary;
  private string quaternary;
  private string quinary;

  public string GetPrimary()
  {
    return primary;
  }

  public void SetPrimary(string value)
  {
    primary = value;
  }

  public string GetSecondary()
  {
    return secondary;
  }

  public void SetSecondary(string value)
  {
    secondary = value;
  }

  public string GetTertiary()
  {
    return tertiary;
  }

  public void SetTertiary(string value)
  {
    tertiary = value;
  }

  public string GetQuaternary()
  {
    return quaternary;
  }

  public void SetQuaternary(string value)
  {
    quaternary = value;
  }

  public string GetQuinary()
  {
    return quinary;
  }

  public void SetQuinary(string value)
  {
    quinary = value;
  }

  public DataRecord Clone()
  {
    return ((IValueSupplier<DataRecord>)this).Get();
  }

  /// <summary>
  /// The copy is shallow, but since the fields are strings, the copy and the original share no
  /// mutable state.
  /// </summary>
  DataRecord IValueSupplier<DataRecord>.Get()
  {
    DataRecord copy = new DataRecord();
    copy.SetPrimary(GetPrimary());
    copy.SetSecondary(GetSecondary());
    copy.SetQuaternary(GetQuaternary());
    copy.SetQuinary(GetQuinary());
    copy.SetTertiary(GetTertiary());
    return copy;
  }

  internal void Merge(DataRecord other)
  {
    ((IMergeable<DataRecord>)this).__n7e5dfeb9bebeca73e19587fd(other);
  }

  void IValueReceiver.__n7e5dfeb9bebeca73e19587fd(object value)
  {
    DataRecord other = value as DataRecord;
    if (other != null)
      ((IMergeable<DataRecord>)this).__n7e5dfeb9bebeca73e19587fd(other);
  }

  /// <summary>
  /// Fills only the fields that are null here from other, so existing values win. An empty string
  /// counts as set and is never overwritten. Passing a null other throws here, while the
  /// IValueReceiver path ignores anything that is not a DataRecord.
  /// </summary>
  void IMergeable<DataRecord>.__n7e5dfeb9bebeca73e19587fd(DataRecord other)
  {
    if (GetPrimary() == null)
      SetPrimary(other.GetPrimary());
    if (GetSecondary() == null)
      SetSecondary(other.GetSecondary());
    if (GetQuaternary() == null)
      SetQuaternary(other.GetQuaternary());
    if (GetQuinary() == null)
      SetQuinary(other.GetQuinary());
    if (GetTertiary() == null)
      SetTertiary(other.GetTertiary());
  }

  public void WriteJson(Utf8JsonWriter writer, ILogWriter log)
  {
    writer.WriteStartObject();
    // Writes a fixed type tag first, ahead of the five fields. ReadJson does not read it back.
    writer.WriteString(StringResolver.GetString(-1079703060), StringResolver.GetString(-1079657476));
    // The property names used here must match those in ReadJson for a round trip to restore every
    // field.
    JsonHelpers.kfq(writer, StringResolver.GetString(-1079702869), GetPrimary());
    JsonHelpers.kfq(writer, StringResolver.GetString(-1079669029), GetSecondary());
    JsonHelpers.kfq(writer, StringResolver.GetString(-1079641099), GetTertiary());
    JsonHelpers.kfq(writer, StringResolver.GetString(-1079641373), GetQuaternary());
    JsonHelpers.kfq(writer, StringResolver.GetString(-1079641185), GetQuinary());
    writer.WriteEndObject();
  }

  public static DataRecord ReadJson(JsonElement json)
  {
    // The ?. turns a lookup that returned null into a null field, so missing properties read back
    // as unset.
    string primaryValue = JsonHelpers.kev(json, StringResolver.GetString(-1079702869))?.GetString();
    string secondaryValue = JsonHelpers.kev(json, StringResolver.GetString(-1079669029))?.GetString();
    string tertiaryValue = JsonHelpers.kev(json, StringResolver.GetString(-1079641099))?.GetString();
    string quaternaryValue = JsonHelpers.kev(json, StringResolver.GetString(-1079641373))?.GetString();
    string quinaryValue = JsonHelpers.kev(json, StringResolver.GetString(-1079641185))?.GetString();

    DataRecord record = new DataRecord();
    record.SetPrimary(primaryValue);
    record.SetSecondary(secondaryValue);
    record.SetTertiary(tertiaryValue);
    record.SetQuaternary(quaternaryValue);
    record.SetQuinary(quinaryValue);
    return record;
  }
}
