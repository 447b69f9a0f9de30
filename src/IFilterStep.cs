/// <summary>
/// Filter step that maps an EventPayload to another payload, or to null.
/// </summary>
internal interface IFilterStep : IFilterBase
{
	EventPayload? Filter(EventPayload p0, RequestOptions p1);
}
