/*
 * Parses text as a Uri of the configured UriKind, which is RelativeOrAbsolute when none is set,
 * and defers to the base converter on failure.
 */
#nullable enable
using System;

internal sealed class UriConverter : ConverterBase {
    public override object? ConvertFrom(string? text, IRecordSet record, ConverterOptions options) {
        var kind = options.GetTypeOptions().GetUriKind().GetValueOrDefault();
        if (Uri.TryCreate(text, kind, out var uri)) {
            return uri;
        }

        return base.ConvertFrom(text, record, options);
    }
}
