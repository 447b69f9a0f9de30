using System;

// Parts of StringResolver's table reader. The encrypted string table is not in this build, and
// StringResolver gives string.Empty without it, so these are written only as far as the build
// needs them and are never reached.

[Flags]
internal enum ResolverFlags
{
	RuntimeMethodHandle = 1,
	Cecil = 2,
	External = 4
}

internal static class TickSource
{
	internal static long GetTicks() => throw new NotSupportedException();
}

internal sealed class SeedRange : SequenceSource2<int>
{
	public int Seed;

	public SeedRange(int count) => throw new NotSupportedException();

	public SequenceCursor<int> GetEnumerator() => throw new NotSupportedException();

	public IResettable2 Root() => throw new NotSupportedException();
}

internal abstract class SequenceCursor<T> : IDisposable
{
	public abstract bool MoveNext();

	public abstract T GetCurrent();

	public abstract void Dispose();
}
