/// <summary>
/// Selects no version, the version, or the informational version.
/// </summary>
internal enum VersionComponent
{
    None = 0,
    Version = 1,
    InformationalVersion = 2,
}
