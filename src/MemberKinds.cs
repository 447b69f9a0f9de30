/*
 * Flags selecting properties, fields, or both through bitwise OR.
 */
#pragma warning disable
[global::System.Flags]
internal enum MemberKinds
{
    None = 0,
    Properties = 1,
    Fields = 2
}
#pragma warning restore
