/// <summary>
/// Delegate that produces a T0 from a BuildContext.
/// </summary>
internal delegate T0 ValueProducer<T0>(BuildContext p0);
