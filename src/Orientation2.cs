/*
 * Page orientation; the EnumMember values give the lowercase names used when serializing.
 */
#pragma warning disable
internal enum Orientation2
{
    [global::System.Runtime.Serialization.EnumMember(Value = "portrait")]
    Portrait = 0,
    [global::System.Runtime.Serialization.EnumMember(Value = "landscape")]
    Landscape = 1
}
#pragma warning restore
