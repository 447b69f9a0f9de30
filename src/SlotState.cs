/*
 * Mutable struct pairing a SlotValue with ready and closed flags and a native handle; it is copied
 * on assignment.
 */
#pragma warning disable
internal struct SlotState
{
    public SlotValue Value;
    public bool IsReady;
    public global::System.IntPtr Handle;
    public bool IsClosed;
}
#pragma warning restore
