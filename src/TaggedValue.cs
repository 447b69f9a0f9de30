/// <summary>
/// A value registered with ValueKind.String whose flag is fixed at construction; its index starts
/// at zero and can be changed through SetIndex.
/// </summary>
sealed class TaggedValue : TypedValueBase
{
    private int _index;
    private readonly bool _flag;

    public TaggedValue(object name, bool flag) : base(name, ValueKind.String)
    {
        _flag = flag;
    }

    public int GetIndex()
    {
        return _index;
    }
    public void SetIndex(int index)
    {
        _index = index;
    }

    public bool GetFlag()
    {
        return _flag;
    }
}
