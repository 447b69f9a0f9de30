/// <summary>
/// Binds a TreeKey to a Label2 and gets or sets an optional Envelope scope.
/// </summary>
internal interface IBindingScope
{
	void Bind(TreeKey p0, Label2 p1);

	Envelope? GetScope();

	void SetScope(Envelope p0);
}
