/// <summary>
/// Rectangle given as four int edges: left, top, right, bottom.
/// </summary>
internal struct ViewRect
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;
}
