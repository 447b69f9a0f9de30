/// <summary>
/// Holds a value together with its BSON type.
/// </summary>
internal class ReaderBase : ISolver
{
  /// <summary>
  /// The stored value.
  /// </summary>
  private readonly object value;

  /// <summary>
  /// The type of the stored value.
  /// </summary>
  private readonly BsonType bsonType;

  /// <summary>
  /// Creates a new instance of <see cref="ReaderBase"/>.
  /// </summary>
  /// <param name="value">The value.</param>
  /// <param name="bsonType">The type of the value.</param>
  public ReaderBase(object value, BsonType bsonType)
  {
    // The value is not checked against bsonType; both are stored as given, including null.
    this.value = value;
    this.bsonType = bsonType;
  }

  /// <summary>
  /// Returns the stored value.
  /// </summary>
  /// <returns>Returns the stored value.</returns>
  public object GetValue()
  {
    return value;
  }

  /// <summary>
  /// Gets the type of the stored value.
  /// </summary>
  public override BsonType BsonType => bsonType;
}
