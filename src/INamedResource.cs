/// <summary>
/// XML node with a name, a path and a title, where name and title can be set.
/// </summary>
internal interface INamedResource : IXmlNode
{
    string GetName();
    string GetPath();
    void SetName2(string name);
    string GetTitle();
    void SetTitle(string title);
}
