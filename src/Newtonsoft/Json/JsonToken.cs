/*
 * Kinds of token a JSON reader reports: structure markers, property names, scalar values,
 * comments, raw text and undefined.
 */
namespace Newtonsoft.Json
{
    internal enum JsonToken
    {
        None,
        StartObject,
        StartArray,
        StartConstructor,
        PropertyName,
        Comment,
        Raw,
        Integer,
        Float,
        String,
        Boolean,
        Null,
        Undefined,
        EndObject,
        EndArray,
        EndConstructor,
        Date,
        Bytes
    }
}
