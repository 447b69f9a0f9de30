/*
 * Maps a value to a double; contravariant in T.
 */
#pragma warning disable
internal delegate double ScaleFunc<in T>(T value);
#pragma warning restore
