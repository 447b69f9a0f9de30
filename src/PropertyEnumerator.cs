/*
 * Yields a target object's properties as object key/value pairs.
 */
#pragma warning disable
internal delegate global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<object, object>> PropertyEnumerator(object target);
#pragma warning restore
