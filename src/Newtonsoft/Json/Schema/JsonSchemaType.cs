/*
 * Flag set of JSON schema value types. Any combines all seven bits, so values are tested and
 * combined bitwise. The enum is marked obsolete.
 */
using System;

namespace Newtonsoft.Json.Schema
{
    [Obsolete("JSON Schema validation has been moved to its own package. See https://www.newtonsoft.com/jsonschema for more details.")]
    [Flags]
    internal enum JsonSchemaType
    {
        None = 0,
        String = 1,
        Float = 2,
        Integer = 4,
        Boolean = 8,
        Object = 16,
        Array = 32,
        Null = 64,
        Any = String | Float | Integer | Boolean | Object | Array | Null
    }
}
