/// <summary>
/// Hands the byte data to the base reader tagged Binary, and keeps one root container that callers
/// can read and replace.
/// </summary>
internal sealed class BinaryDocumentReader : ReaderBase
{
    private RootContainer _root;

    public BinaryDocumentReader(byte[] data, RootContainer root)
        : base(data, BsonType.Binary)
    {
        SetRootToken(root);
    }

    public RootContainer GetRootToken()
    {
        return _root;
    }

    public void SetRootToken(RootContainer root)
    {
        _root = root;
    }
}
