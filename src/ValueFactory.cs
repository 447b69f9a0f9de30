/*
 * Produces a T without taking any arguments.
 */
#pragma warning disable
internal delegate T ValueFactory<T>();
#pragma warning restore
