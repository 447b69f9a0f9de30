/// <summary>
/// Pipeline handler mapping an ErrorTarget to another target, or to null.
/// </summary>
internal interface IFilterTransform : IPipelineHandler
{
	ErrorTarget? Process(ErrorTarget p0, RequestOptions p1);
}
