using System.Text.Json;

/// <summary>
/// Holds one recorded session and writes it as a single JSON object: the items object first, then
/// the series, timing and record arrays.
/// </summary>
internal sealed class SessionSnapshot : RecordBase {
  [Nullability(new byte[] { (byte)0, (byte)1 })]
  internal GrowableList<SampleRecord> Records;

  [Nullability(new byte[] { (byte)0, (byte)1 })]
  internal GrowableList<ListItem> Timings;

  internal GrowableList<Series2<int>> Series;

  [Nullability((byte)1)]
  internal System.Collections.Generic.List<Item3> Items;

  public SessionSnapshot()
  {
    // Initial capacities are sized for many sample records and fewer timings, series and items.
    Records = new GrowableList<SampleRecord>(10000);
    Timings = new GrowableList<ListItem>(100);
    Series = new GrowableList<Series2<int>>(100);
    Items = new System.Collections.Generic.List<Item3>(10);
  }

  [ByteTag((byte)1)]
  public void WriteJson(
    Utf8JsonWriter asUtf8JsonWriter,
    [Nullability((byte)2)] ILogWriter logWriter)
  {
    asUtf8JsonWriter.WriteStartObject();
    asUtf8JsonWriter.WriteStartObject(StringResolver.GetString(-1079641418));
    // Items are written as properties of a nested object, keyed by their list index as text ("0",
    // "1", ...), so empty Items still yields an empty object.
    for (int index = 0; index < Items.Count; ++index)
      JsonHelpers.kfj(asUtf8JsonWriter, index.ToString(), Items[index], logWriter);
    asUtf8JsonWriter.WriteEndObject();
    // With the feature on, each series is first copied into a plain int array so it is written
    // through the int[] path; otherwise the series objects are passed as they are.
    if (FeatureFlags.roc(Features.amjl))
    {
      // The delegate is created once and cached in a static field, then reused on later calls.
      System.Collections.Generic.IEnumerable<int[]> source = System.Linq.Enumerable.Select<Series2<int>, int[]>((System.Collections.Generic.IEnumerable<Series2<int>>)Series, ArrayConverter.ToArrayDelegate ??= new System.Func<Series2<int>, int[]>(ArrayConverter.Instance.ToIntArray));
      JsonHelpers.kff(asUtf8JsonWriter, StringResolver.GetString(-1079641536), source, logWriter);
    }
    else
      JsonHelpers.kff(asUtf8JsonWriter, StringResolver.GetString(-1079641536), (System.Collections.Generic.IEnumerable<Series2<int>>) Series, logWriter);
    // Timings and records follow the series, so their order in the output follows these calls.
    JsonHelpers.kff(asUtf8JsonWriter, StringResolver.GetString(-1079641517), (System.Collections.Generic.IEnumerable<ListItem>) Timings, logWriter);
    JsonHelpers.kff(asUtf8JsonWriter, StringResolver.GetString(-1079641498), (System.Collections.Generic.IEnumerable<SampleRecord>) Records, logWriter);
    asUtf8JsonWriter.WriteEndObject();
  }

  /// <summary>
  /// One sample record, written as a flat object with three numeric properties.
  /// </summary>
  public sealed class SampleRecord : RecordBase {
    public ulong Id;
    public int FirstValue;
    public int SecondValue;

    [ByteTag((byte)1)]
    public void WriteJson(Utf8JsonWriter asUtf8JsonWriter, [Nullability((byte)2)] ILogWriter logWriter)
    {
      asUtf8JsonWriter.WriteStartObject();
      asUtf8JsonWriter.WriteNumber(StringResolver.GetString(-1079641358), this.Id);
      asUtf8JsonWriter.WriteNumber(StringResolver.GetString(-1079641451), this.FirstValue);
      asUtf8JsonWriter.WriteNumber(StringResolver.GetString(-1079641435), this.SecondValue);
      asUtf8JsonWriter.WriteEndObject();
    }
  }

  [System.Serializable]
  private sealed class ArrayConverter {
    public static System.Func<Series2<int>, int[]> ToArrayDelegate;
    public static readonly SessionSnapshot.ArrayConverter Instance;

    static ArrayConverter()
    {
      Instance = new SessionSnapshot.ArrayConverter();
    }

    /// <summary>
    /// Copies the series into a new array each call.
    /// </summary>
    internal int[] ToIntArray(Series2<int> series) => System.Linq.Enumerable.ToArray<int>((System.Collections.Generic.IEnumerable<int>)series);
  }
}
