using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Writes float rows as delimited text, with an optional header line and, when final parameters are
/// given, one parameter value per row.
/// </summary>
internal sealed class CsvWriter2 {
    private readonly IList<float[]> _rows;
    private readonly IList<double> _finalParameters;
    private readonly IList<string> _header;
    private readonly char _delimiter;

    public CsvWriter2(IList<float[]> rows, IList<double> finalParameters = null, IList<string> header = null, char delimiter = ',') {
        _rows = rows;
        _finalParameters = finalParameters;
        _header = header;
        _delimiter = delimiter;
    }

    public async Task WriteAsync(Stream stream, string elementFormat, string rowFormat) {
        var delimiter = _delimiter.ToString();
        // Disposing the writer also closes the caller's stream.
        using (var sw = new StreamWriter(stream)) {
            if (_header != null) {
                var headerText = string.Join(delimiter, _header);
                // A "sep=" prefix goes on the header only when final parameters are present;
                // without a header no such line is written.
                var headerLine = _finalParameters != null ? "sep=" + delimiter + headerText : headerText ?? string.Empty;
                await sw.WriteLineAsync(headerLine).ConfigureAwait(false);
            }
            if (_finalParameters == null) {
                // Each element is formatted with the invariant culture, so decimal points do not
                // depend on the machine locale.
                foreach (var row in _rows)
                    await sw.WriteLineAsync(string.Join(delimiter, row.Select(r => r.ToString(elementFormat, CultureInfo.InvariantCulture)))).ConfigureAwait(false);
            }
            else {
                // Final parameters are indexed by row, so the list needs at least as many entries
                // as there are rows.
                for (int i = 0; i < _rows.Count; ++i) {
                    // The format string uses only placeholders 0 and 1, so the joined row values
                    // passed as argument 2 never appear in the line.
                    var line = string.Format("// {0} {1}", _finalParameters[i].ToString(rowFormat, CultureInfo.InvariantCulture), delimiter, string.Join(delimiter, _rows[i].Select(r => r.ToString(elementFormat, CultureInfo.InvariantCulture))));
                    await sw.WriteLineAsync(line).ConfigureAwait(false);
                }
            }
        }
    }
}
