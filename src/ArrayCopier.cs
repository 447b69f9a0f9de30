using System;

internal static class ArrayCopier
{
	/// <summary>
	/// A new array of offset + length values: length values of source from start, after offset
	/// zeros.
	/// </summary>
	public static float[] CopyRange(float[] source, int start, int length, int offset)
	{
		float[] result = new float[offset + length];
		Array.Copy(source, start, result, offset, length);
		return result;
	}
}
