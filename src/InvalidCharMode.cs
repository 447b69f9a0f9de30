/*
 * Choices for handling invalid characters: none, escape, strip, or throw an exception.
 */
#pragma warning disable
internal enum InvalidCharMode
{
    None = 0,
    Escape = 1,
    Strip = 2,
    Exception = 3
}
#pragma warning restore
