/*
 * Delegate for a sender and FailureEventArgs, marked with ObsoleteAttribute.
 */
using System;

[Obsolete("JSON Schema validation has been moved to its own package. See https://www.newtonsoft.com/jsonschema for more details.")]
internal delegate void SchemaValidationHandler(object p0, FailureEventArgs p1);
