/*
 * Vector source that takes pushed vectors, with or without a boolean mask list, can copy itself,
 * and exposes its layout as an IVectorTransform.
 */
#pragma warning disable
internal interface IVectorMapper : IVectorSource
{
    void PushMasked(global::MathNet.Numerics.LinearAlgebra.Vector<double> values, global::System.Collections.Generic.List<bool> mask);

    void Push(global::MathNet.Numerics.LinearAlgebra.Vector<double> values);

    IVectorMapper Copy();

    IVectorTransform Layout();
}
#pragma warning restore
