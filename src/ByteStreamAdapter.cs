/*
 * Presents an IAsyncStream as a readable Stream. Single-byte, span and async memory reads are
 * forwarded to the inner stream, and every block read passes the readFully flag along. Disposal
 * closes the inner stream only when leaveOpen is false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ByteStreamAdapter : StreamAdapterBase<IAsyncStream>
{
    private readonly bool readFully;

    private readonly bool leaveOpen;

    public ByteStreamAdapter(IAsyncStream stream, bool leaveOpen, bool readFully)
        : base(stream, leaveOpen)
    {
        this.readFully = readFully;
        // The flag is stored here as well as given to the base class because Dispose below reads
        // this copy.
        this.leaveOpen = leaveOpen;
    }

    public override bool CanRead => true;

    public override int ReadByte() => GetInnerStream().ReadByte();

    public override int Read(byte[] buffer, int offset, int count) => GetInnerStream().Read(buffer.AsSpan(offset, count), readFully);

    public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        => GetInnerStream().ReadMemoryAsync(cancellationToken, buffer.AsMemory(offset, count), readFully);

    /// <summary>
    /// If the inner stream cannot supply a length, this reports -1 instead of throwing.
    /// </summary>
    public override long Length => GetInnerStream().TryGetLength() ?? -1;

    public override long Position => GetInnerStream().Length();

    /// <summary>
    /// Unless leaveOpen was set, disposes the inner stream before the base class runs its own disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && !leaveOpen)
            GetInnerStream().Dispose();
        base.Dispose(disposing);
    }
}
