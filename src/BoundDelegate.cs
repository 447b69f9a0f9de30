/// <summary>
/// Pairs a stored target with an invoker, and each InvokeWith call runs invoker(target, args)
/// against that target.
/// </summary>
internal sealed class BoundDelegate
{
	private readonly object target;

	private readonly InstanceInvoker<object, object> invoker;

	public BoundDelegate(object target, InstanceInvoker<object, object> invoker)
	{
		this.target = target;
		this.invoker = invoker;
	}

	public object InvokeWith(object[] args)
	{
		return invoker(target, args);
	}
}
