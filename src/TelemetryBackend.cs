/*
 * Chooses one of two telemetry backends, numbered from zero.
 */
#pragma warning disable
internal enum TelemetryBackend
{
    Sentry = 0,
    OpenTelemetry = 1
}
#pragma warning restore
