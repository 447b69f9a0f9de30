/// <summary>
/// XML node that attaches to another node and transforms strings, possibly to null.
/// </summary>
internal interface IStringTransformer : IXmlNode
{
	void Attach(IXmlNode p0);

	string? Transform(string p0);

	bool CanTransform();
}
