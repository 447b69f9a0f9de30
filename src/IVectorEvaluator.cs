/*
 * Computes a VectorHolder from a transform and an input vector.
 */
#pragma warning disable
internal interface IVectorEvaluator
{
    VectorHolder Solve(IVectorTransform transform, global::MathNet.Numerics.LinearAlgebra.Vector<double> input);
}
#pragma warning restore
