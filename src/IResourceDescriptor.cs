/// <summary>
/// XML node exposing a label, title, hash function name and signature.
/// </summary>
internal interface IResourceDescriptor : IXmlNode
{
	string Label { get; }

	string GetTitle();

	string GetHashFunction();

	string GetSignature();
}
