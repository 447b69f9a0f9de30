using System;
using System.IO.Pipelines;
using System.Threading.Tasks;

/// <summary>
/// Wraps a PipeReader in a PipeSequenceReader; the leaveOpen flag decides whether this runner
/// completes the underlying reader.
/// </summary>
sealed class PipeReaderRunner : PipeOperation<PipeSequenceReader, ParseState>
{
    readonly PipeReader source;
    readonly bool checkForCompleteness;

    public PipeReaderRunner(PipeReader source, bool leaveOpen, Func<INullableSource, IUnsafeStream> callback) : base(new PipeSequenceReader(source), default(ParseState), callback)
    {
        this.source = source;
        this.checkForCompleteness = leaveOpen;
    }

    protected override void CompleteReader()
    {
        // When leaveOpen is false the source pipe is completed before the base reader finishes, so
        // the caller does not own it afterwards.
        if (!this.checkForCompleteness)
            source.Complete();
        base.CompleteReader();
    }

    protected override async Task RunAsync()
    {
        if (!checkForCompleteness)
            await source.CompleteAsync();
        await base.RunAsync();
    }
}
