/*
 * Component contract with scalar operations on double, float, Complex and Complex32, plus
 * conjugation, normalization and clearing.
 */
using System.Numerics;
using MathNet.Numerics;

internal interface ComponentBase : IScalarOperations<double>, IScalarOperations<float>, IScalarOperations<Complex>, IScalarOperations<Complex32>
{
    bool IsConjugate();
    void Normalize();
    void Clear();
}
