using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Stores key-value pairs ordered by insertion order.
/// </summary>
internal sealed class Request
{
  /// <summary>
  /// Stores key-value pairs.
  /// </summary>
  private readonly IReadOnlyList<KeyValuePair<string, string>> pairs;

  /// <summary>
  /// Creates a new instance of the <see cref="Request"/>.
  /// </summary>
  /// <param name="pairs">Object that stores pairs.</param>
  private Request(IEnumerable<KeyValuePair<string, string>> pairs)
  {
    // Materializes the source once, so a lazy query from FromPairs or Merge runs only here and
    // later changes to the source do not reach this instance.
    this.pairs = pairs.ToList();
  }

  /// <summary>
  /// Logger.
  /// </summary>
  internal static ILogWriter Logger { get; set; } = ConsoleHost.Current?.CreateLogger();

  /// <summary>
  /// Gets the list of stored pairs.
  /// </summary>
  public IReadOnlyList<KeyValuePair<string, string>> Items => pairs;

  /// <summary>
  /// Returns a read-only dictionary that contains the header fields as keys.
  /// </summary>
  /// <returns>Returns a read-only dictionary of header fields.</returns>
  public IReadOnlyDictionary<string, string> ToGroupedDictionary()
  {
    // When a key occurs more than once, only its first value is kept.
    return Items
      .Where(pair => pair.Key.StartsWith("x-header-"))
      .GroupBy(pair => pair.Key, pair => pair.Value)
      .ToDictionary(group => group.Key.Substring("x-header-".Length), group => group.First());
  }

  /// <inheritdoc />
  public override string ToString()
  {
    // Values are escaped so commas inside them cannot split a pair on Parse; keys are written raw
    // and rely on IsValidKey.
    return string.Join(",", from pair in Items select pair.Key + "=" + Uri.EscapeDataString(pair.Value));
  }

  /// <summary>
  /// Parses string into a key-value pairs.
  /// </summary>
  /// <param name="str">String that stores key-value pairs, where values are
  /// encoded with <see cref="Uri.EscapeDataString(string)"/>.</param>
  /// <param name="xHeaderOnly">True, parse only key-value pairs where key starts with "x-header-".</param>
  /// <returns>Returns key-value pairs, or null if none were parsed.</returns>
  public static Request Parse(string str, bool xHeaderOnly)
  {
    // Consecutive or trailing commas produce no tokens, so they are not logged as malformed.
    var tokens = KeyValueHelper.Split(str, ',', StringSplitOptions.RemoveEmptyEntries);
    var result = new List<KeyValuePair<string, string>>(tokens.Length);

    foreach (var token in tokens)
    {
      // Splitting at the first '=' only keeps any further '=' inside the value.
      var parts = KeyValueHelper.Split(token, '=', 2, StringSplitOptions.None);

      if (parts.Length != 2)
      {
        var log = Logger;

        if (log != null)
          LoggerExtensions.WriteWarning(log, "Key-value pair '{pair}' is malformed, skipping it",
            token);

        continue;
      }

      var key = parts[0].Trim();

      if (key.Length == 0)
      {
        var log = Logger;

        if (log != null)
          LoggerExtensions.WriteWarning(log, "Key-value pair '{pair}' has empty key, skipping it",
            token);

        continue;
      }

      var value = parts[1].Trim();

      // A pair written with an empty value is dropped here, so it does not survive a ToString and
      // Parse round trip.
      if (value.Length == 0)
      {
        var log = Logger;

        if (log != null)
          LoggerExtensions.WriteWarning(log, "Key-value pair '{pair}' has empty value, skipping it",
            token);

        continue;
      }

      // The prefix filter runs after validation, so malformed tokens are logged even when they
      // would be filtered out.
      if (xHeaderOnly && !key.StartsWith("x-header-"))
        continue;

      // Trimming happens before unescaping, so an escaped space such as "%20" at either end is
      // kept.
      CoreExtensions.AddPair(result, key, Uri.UnescapeDataString(value));
    }

    // Callers get null rather than an empty instance and must check for it.
    if (result.Count == 0)
      return null;

    return new Request(result);
  }

  /// <summary>
  /// Creates a new instance of <see cref="Request"/>.
  /// </summary>
  /// <param name="pairs">List of pairs used as a source. Pairs with invalid keys are skipped.</param>
  /// <param name="xHeaderOnly">Add "x-header-" to the keys.</param>
  /// <returns>Returns key-value pairs.</returns>
  public static Request FromPairs(IEnumerable<KeyValuePair<string, string>> pairs, bool xHeaderOnly)
  {
    var resultPairs = pairs.Where(pair => IsValidKey(pair.Key));

    if (xHeaderOnly)
    {
      // Keys are validated without the prefix, and the prefix is added afterwards.
      resultPairs = resultPairs.Select(
        pair => new KeyValuePair<string, string>("x-header-" + pair.Key, pair.Value));
    }

    return new Request(resultPairs);
  }

  /// <summary>
  /// Verifies that the specified string is valid key string, in scenarios when key-values pairs serialized as
  /// key=value without escaping/unescaping.
  /// </summary>
  /// <param name="str">String to verify.</param>
  /// <returns>Returns true if specified string is a valid key, otherwise - false.</returns>
  private static bool IsValidKey(string str)
  {
    if (string.IsNullOrEmpty(str))
      return false;

    // Accepts characters from '!' upward except DEL and the listed separators, so characters above
    // 127 pass.
    return str.All(c => c >= 33 && c != 127 && !KeyValueHelper.Contains("()<>@,;:\\\"/[]?={} ", c));
  }

  /// <summary>
  /// Combines multiple instances of <see cref="Request"/> together.
  /// </summary>
  /// <param name="pairs">List of <see cref="Request"/> to combine.</param>
  /// <returns>Returns combined <see cref="Request"/>.</returns>
  public static Request Merge(IEnumerable<Request> pairs)
  {
    // Pairs are concatenated in order without removing duplicates.
    return new Request(pairs.SelectMany(pair => pair.Items));
  }
}
