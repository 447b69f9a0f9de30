internal static class NativeBridge
{
	public sealed class NativeBuffer : DisposableBase
	{
		private readonly unsafe NativeZlib.ZStream* stream;

		public unsafe NativeBuffer()
		{
			stream = (NativeZlib.ZStream*)NativeMemory.Allocate(sizeof(NativeZlib.ZStream));
		}

		internal unsafe NativeZlib.ZStream* GetBuffer()
		{
			return stream;
		}

		protected override unsafe void OnDisposing()
		{
			NativeMemory.Free(GetBuffer());
		}
	}

	public unsafe static int ProcessBlock(NativeBuffer buffer, byte* source, byte* destination, int sourceLength, int destinationLength, int mode)
	{
		return NativeCompressor.Process(buffer.GetBuffer(), source, destination, sourceLength, destinationLength, mode);
	}
}
