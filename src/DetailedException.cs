using System;

/// <summary>
/// A fault exception that carries an additional detail.
/// </summary>
internal sealed class DetailedException : MibezoFaultException
{
  /// <summary>
  /// The detail of the fault.
  /// </summary>
  private string detail;

  /// <summary>
  /// Initializes a new instance of the class with a specified reason and detail.
  /// </summary>
  /// <param name="reason">The reason of the fault.</param>
  /// <param name="detail">Detail of the fault.</param>
  public DetailedException(ErrorKind reason, string detail)
    : base(reason)
  {
    // Every constructor sets the detail after the base constructor has run, and null is stored as
    // is.
    SetDetail(detail);
  }

  /// <summary>
  /// Initializes a new instance of the class with a specified reason, detail and description.
  /// </summary>
  /// <param name="reason">The reason of the fault.</param>
  /// <param name="detail">Detail of the fault.</param>
  /// <param name="description">Optional details.</param>
  public DetailedException(ErrorKind reason, string detail, string description)
    : base(reason, description)
  {
    SetDetail(detail);
  }

  /// <summary>
  /// Initializes a new instance of the class with a specified error message and inner exception.
  /// </summary>
  /// <param name="reason">The reason of the fault.</param>
  /// <param name="detail">Detail of the fault.</param>
  /// <param name="description">Optional details.</param>
  /// <param name="innerException">Optional inner exception.</param>
  public DetailedException(ErrorKind reason, string detail, string description, Exception innerException)
    : base(reason, description, innerException)
  {
    SetDetail(detail);
  }

  /// <summary>
  /// Sets the detail of the fault.
  /// </summary>
  /// <param name="detail">Detail of the fault.</param>
  private void SetDetail(string detail)
  {
    this.detail = detail;
  }

  /// <summary>
  /// Returns the detail of the fault.
  /// </summary>
  /// <returns>Returns the detail of the fault.</returns>
  public string GetDetail()
  {
    var @this = this;

    // The field is written only from constructors, so this value never changes after construction.
    return @this.detail;
  }
}
