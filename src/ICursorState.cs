/// <summary>
/// Cursor state: whether more remains, plus current offset and length.
/// </summary>
internal interface ICursorState
{
	bool HasMore();

	int GetOffset();

	int GetLength();
}
