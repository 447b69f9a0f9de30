/// <summary>
/// Resolves a reference-type instance; T0 is constrained to classes.
/// </summary>
internal interface IReferenceProvider<T0> where T0 : class
{
	T0 Resolve();
}
