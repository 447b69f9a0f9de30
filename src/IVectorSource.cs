/*
 * Source of a MathNet double vector, with a validity check and mapping by IVectorMapper.
 */
using MathNet.Numerics.LinearAlgebra;

internal interface IVectorSource
{
	Vector<double> GetValues();

	bool IsValid();

	void Apply(IVectorMapper p0, double p1);
}
