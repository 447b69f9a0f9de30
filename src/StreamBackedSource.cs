/// <summary>
/// Wraps a Stream as a StreamAdapter-based source; disposal first calls
/// __n7645c11f6b37581c73f02a53, disposes the stream only when disposing and leaveOpen is false,
/// then lets the base dispose.
/// </summary>
sealed class StreamBackedSource : cpl<StreamAdapter, ParseState>
{
    readonly System.IO.Stream stream;
    readonly bool leaveOpen;

    public StreamBackedSource(System.IO.Stream stream, bool leaveOpen, System.Func<INullableSource, IUnsafeStream> ins) : base(new StreamAdapter(stream), default(ParseState), ins)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }

    protected override void Dispose(bool disposing)
    {
        this.__n7645c11f6b37581c73f02a53();

        if (disposing)
        {
            if (!leaveOpen)
            {
                this.stream.Dispose();
            }
        }

        base.Dispose(disposing);
    }
}
