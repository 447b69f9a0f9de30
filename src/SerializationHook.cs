/*
 * Serialization callback receiving the object and its StreamingContext.
 */
using System.Runtime.Serialization;

internal delegate void SerializationHook(object p0, StreamingContext p1);
