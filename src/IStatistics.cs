/*
 * Model description: weights vector, bias, gradient and Jacobian, strict and fixed-size flags, and
 * a factory for an IVectorTransform.
 */
#pragma warning disable
internal interface IStatistics
{
    IVectorTransform CreateInstance();

    global::MathNet.Numerics.LinearAlgebra.Vector<double> Weights();

    double Bias();

    bool IsStrict();

    global::MathNet.Numerics.LinearAlgebra.Vector<double> Gradient();

    bool IsFixedSize();

    global::MathNet.Numerics.LinearAlgebra.Matrix<double> Jacobian();
}
#pragma warning restore
