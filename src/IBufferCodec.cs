/*
 * Encoder state T0 fed from byte buffers with an int pair; sync calls update it by ref, async
 * calls return it.
 */
using System.Threading;
using System.Threading.Tasks;

internal interface IBufferCodec<T0>
{
	bool HasData();

	void Encode(ref T0 p0, byte[] p1, int p2, int p3);

	Task<T0> EncodeAsync(T0 p0, byte[] p1, int p2, int p3, CancellationToken p4);

	void Finish(ref T0 p0);

	Task<T0> FlushAsync(T0 p0, CancellationToken p1);
}
