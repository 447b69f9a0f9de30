using MathNet.Numerics.LinearAlgebra;

/// <summary>
/// Model with weight, bias, scale and Jacobian state; subclasses recompute derived values after the
/// weights change.
/// </summary>
internal abstract class ParameterizedModel : IVectorTransform, IStatistics {
    private readonly bool _isStrict;
    private readonly bool _isFixedSize;
    private Vector<double> _weights;
    private double _bias;
    private Vector<double> _scale;
    private Matrix<double> _jacobian;

    public abstract IVectorTransform CreateInstance();

    protected abstract void Recompute();

    protected ParameterizedModel(bool isStrict, bool isFixedSize) {
        _isStrict = isStrict;
        _isFixedSize = isFixedSize;
    }

    /// <summary>
    /// Builds a new instance through CreateInstance and copies the state into it; vectors and
    /// matrix are cloned so the copy does not share storage.
    /// </summary>
    public virtual IVectorTransform Inverse() {
        var clone = (ParameterizedModel)CreateInstance();
        clone.SetWeights(Weights == null ? null : Weights.Clone());
        clone.SetBias(Bias);
        clone.SetScale(Scale == null ? null : Scale.Clone());
        clone.SetJacobian(Jacobian == null ? null : Jacobian.Clone());
        return clone;
    }

    public bool IsStrict => _isStrict;

    public bool IsFixedSize => _isFixedSize;

    public void Apply(Vector<double> vector) {
        // The vector is stored by reference, not copied, so later changes by the caller affect
        // this model.
        SetWeights(vector);
        // Derived values must be rebuilt after every weight change, so Recompute runs last.
        Recompute();
    }

    public Vector<double> Weights => _weights;
    private void SetWeights(Vector<double> value) => _weights = value;

    public double Bias => _bias;
    protected void SetBias(double value) => _bias = value;

    public Vector<double> Scale => _scale;
    protected void SetScale(Vector<double> value) => _scale = value;

    public Matrix<double> Jacobian => _jacobian;
    protected void SetJacobian(Matrix<double> value) => _jacobian = value;
}
