/// <summary>
/// Value record of row and column start, count and stride for a grid.
/// </summary>
internal struct GridLayout
{
    public short RowStart;
    public short ColumnStart;
    public int RowCount;
    public int ColumnCount;
    public short RowStride;
    public short ColumnStride;
}
