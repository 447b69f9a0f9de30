/*
 * Overlays a 12-byte buffer with three 32-bit words at offsets 0, 4 and 8, so writing Word2
 * changes Bytes 4 to 7 in machine byte order.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
internal struct ValueBlock
{
	[FieldOffset(0)]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
	public ValueBlock.ByteBuffer Bytes;

	[FieldOffset(0)]
	public uint Word1;

	[FieldOffset(4)]
	public uint Word2;

	[FieldOffset(8)]
	public uint Word3;

	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[UnsafeValueType]
	public struct ByteBuffer
	{
		public byte Value;
	}
}
