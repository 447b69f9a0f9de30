/*
 * Combinable bit-flag set of access levels; All sets all sixteen low bits.
 */
#pragma warning disable
[global::System.Flags]
internal enum AccessFlags
{
    None = 1,
    Admin = 2,
    BypassValadation = 4,
    All = 65535
}
#pragma warning restore
