/*
 * Exposes options as a read-only dictionary from name to JsonValue.
 */
#pragma warning disable
internal interface IOptionsStore
{
    global::System.Collections.Generic.IReadOnlyDictionary<string, JsonValue> Options();

    /// <summary>
    /// EditorBrowsable Never hides SetOption from code completion, but it can still be called.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    void SetOption(string name, JsonValue value);
}
#pragma warning restore
