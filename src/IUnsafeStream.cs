/*
 * Disposable stream over raw byte pointers, usable only from unsafe code, with capacity and
 * position.
 */
using System;

internal interface IUnsafeStream : IDisposable
{
	int GetCapacity();

	int GetPosition();

	unsafe int Read(byte* p0, int p1, int p2);

	unsafe int Write(byte* p0, int p1);

	unsafe void WriteBlock(byte* p0, int p1, int p2);

	unsafe byte* Allocate(int p0);
}
