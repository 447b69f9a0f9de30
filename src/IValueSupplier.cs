/// <summary>
/// Covariant value source: an IValueSupplier&lt;string&gt; can be used as
/// IValueSupplier&lt;object&gt;.
/// </summary>
internal interface IValueSupplier<out T0>
{
	T0 Get();
}
