/// <summary>
/// Abstract decoder turning a char array slice into a nullable string.
/// </summary>
internal abstract class TextDecoder
{
	public abstract string? Decode(char[] p0, int p1, int p2);
}
