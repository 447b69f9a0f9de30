/*
 * Maps one value to a double; contravariance lets a base-type handler fit.
 */
#pragma warning disable
internal delegate double DoubleFunc<in T>(T value);
#pragma warning restore
