/*
 * TRACE must be defined here for the conditional Trace.WriteLine call to be compiled in.
 */
#define TRACE

internal sealed class TraceWriter : TraceBase {
    protected override void WriteTrace(string message) {
        System.Diagnostics.Trace.WriteLine(message);
    }
}
