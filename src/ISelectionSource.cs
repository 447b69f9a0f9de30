/*
 * Manages CacheLease selections: Begin starts one and Finish ends it, with accessors for the
 * current, last and all leases.
 */
#pragma warning disable
internal interface ISelectionSource
{
    bool HasSelection();

    CacheLease GetCurrent();

    CacheLease Begin();

    void Finish();

    global::System.Collections.Generic.IReadOnlyList<CacheLease> GetAll();

    CacheLease GetLast();
}
#pragma warning restore
