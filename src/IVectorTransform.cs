/*
 * Statistics-bearing transform applied to a double vector, with an Inverse transform.
 */
using MathNet.Numerics.LinearAlgebra;

internal interface IVectorTransform : IStatistics
{
	void Apply(Vector<double> p0);

	IVectorTransform Inverse();
}
