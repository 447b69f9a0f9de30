/*
 * Serialization callback receiving the object, StreamingContext and an IDataSource.
 */
using System.Runtime.Serialization;

internal delegate void SerializationCallbackWithItem(object p0, StreamingContext p1, IDataSource p2);
