/*
 * Computes a double distance between two values of one type; contravariant in T.
 */
#pragma warning disable
internal delegate double DistanceFunc<in T>(T first, T second);
#pragma warning restore
