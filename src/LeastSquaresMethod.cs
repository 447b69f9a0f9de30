/// <summary>
/// Least-squares strategies; NormalEquations is value zero and so the default.
/// </summary>
internal enum LeastSquaresMethod
{
	NormalEquations,
	QR,
	Svd
}
