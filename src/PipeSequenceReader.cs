using System;
using System.Buffers;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;

[Marker]
internal partial struct PipeSequenceReader : IBufferReader<ParseState>
{
    readonly PipeReader Item1;

    public PipeSequenceReader(PipeReader Item1)
    {
        this.Item1 = Item1;
    }

    static void EnsureNoSynchronizationContext()
    {
        if (SynchronizationContext.Current != null)
        {
            throw new InvalidOperationException("FullRead();");
        }
    }

    public int Read(ref ParseState self, byte[] @byte, int offset, int count)
    {
        EnsureNoSynchronizationContext();

        var reslut = ReadAsync(self, @byte, offset, count, CancellationToken.None).GetAwaiter().GetResult();
        reslut.Deconstruct(out ParseState local, out int amount);
        self = local;
        return amount;
    }

    static async Task<ReadOnlySequence<byte>> ReadSequenceAsync(PipeReader reader, int count, CancellationToken cancellationToken)
    {
        ReadResult result = await reader.ReadAsync(cancellationToken);
        if (result.IsCanceled)
        {
            ThrowCanceled();
        }
        return result.Buffer;
    }

    static void ThrowCanceled()
    {
        throw new OperationCanceledException("PacketReaderSmtp();");
    }
}
