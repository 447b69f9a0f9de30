using System;
using System.Linq;

/// <summary>
/// Caches the last vector passed to Apply together with the value and Jacobian the delegate
/// returned for it.
/// </summary>
internal sealed class ObjectiveEvaluator : IVectorTransform, IStatistics
{
    private readonly Func<MathNet.Numerics.LinearAlgebra.Vector<double>, (double, MathNet.Numerics.LinearAlgebra.Matrix<double>)> evaluate;
    private MathNet.Numerics.LinearAlgebra.Vector<double> weights;
    private double bias;
    private MathNet.Numerics.LinearAlgebra.Matrix<double> jacobian;

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectiveEvaluator"/> class.
    /// </summary>
    /// <param name="state">
    /// Returns the value and the Jacobian for a given vector.
    /// </param>
    public ObjectiveEvaluator(Func<MathNet.Numerics.LinearAlgebra.Vector<double>, (double, MathNet.Numerics.LinearAlgebra.Matrix<double>)> state)
    {
        evaluate = state;
    }

    public IVectorTransform CreateInstance()
    {
        return new ObjectiveEvaluator(evaluate);
    }

    /// <summary>
    /// Copies the cached vector, value and Jacobian onto a new instance sharing the same delegate;
    /// CreateInstance shares only the delegate.
    /// </summary>
    public IVectorTransform Inverse()
    {
        ObjectiveEvaluator variant = new ObjectiveEvaluator(evaluate);
        variant.Weights = Weights;
        variant.Bias = Bias;
        variant.Jacobian = Jacobian;
        return variant;
    }

    public bool IsStrict => false;

    public bool IsFixedSize => true;

    public void Apply(MathNet.Numerics.LinearAlgebra.Vector<double> u)
    {
        // Weights is set before evaluate runs, so if the delegate throws, Weights holds the new
        // vector while Bias and Jacobian still hold the previous result.
        Weights = u;
        var y = evaluate(u);
        Bias = y.Item1;
        Jacobian = y.Item2;
    }

    /// <summary>
    /// Gets the last evaluated vector.
    /// </summary>
    public MathNet.Numerics.LinearAlgebra.Vector<double> Weights
    {
        get => weights;
        private set => weights = value;
    }

    /// <summary>
    /// Gets the last evaluated value.
    /// </summary>
    public double Bias
    {
        get => bias;
        private set => bias = value;
    }

    /// <summary>
    /// Gets the last evaluated Jacobian.
    /// </summary>
    public MathNet.Numerics.LinearAlgebra.Matrix<double> Jacobian
    {
        get => jacobian;
        private set => jacobian = value;
    }

    /// <summary>
    /// Gets the innovation covariance.
    /// </summary>
    /// <exception cref="T:System.NotSupportedException">
    /// If invoked, as this particular implementation does not support it.
    /// </exception>
    public MathNet.Numerics.LinearAlgebra.Vector<double> InnovationCovariance => throw new NotSupportedException();
}

/// <summary>
/// Runs each step on shared working copies of x and u; each step can undo its change, keep it, or
/// end the run early.
/// </summary>
internal sealed class CompositeSolver : ILinearSystemStep<float>
{
    private readonly System.Collections.Generic.List<Tuple<ILinearSystemStep<float>, ILinearSystemSolver<float>>> steps;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompositeSolver"/> class.
    /// </summary>
    /// <param name="filters">The collection of internal steps to use.</param>
    /// <exception cref="T:System.ArgumentNullException">
    /// If <paramref name="filters"/> is <c>null</c>.
    /// </exception>
    public CompositeSolver(System.Collections.Generic.IEnumerable<IConverterSet<float>> filters)
    {
        // Each step is paired with a solver from its converter set, and a DimensionGuard is used
        // when none is supplied. A null filters argument throws from Select.
        steps = filters.Select(f => new Tuple<ILinearSystemStep<float>, ILinearSystemSolver<float>>(f.__nd09320785e9f35ca77877bf0(), f.__n06da90cd83ec761f696d1622() ?? new DimensionGuard<float>())).ToList();
    }

    /// <inheritdoc />
    public void Solve(
        MathNet.Numerics.LinearAlgebra.Matrix<float> F,
        MathNet.Numerics.LinearAlgebra.Vector<float> x,
        MathNet.Numerics.LinearAlgebra.Vector<float> u,
        IPreconditioner<float> preconditioner,
        ILinearSystemSolver<float> features)
    {
        // F must be square; u and x must have equal length.
        if (F.akcb() != F.akbz()) { throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079732633)); }

        if (u.Count != x.Count) { throw new ArgumentException(StringResolver.GetString(-1079752253)); }

        if (preconditioner == null) { preconditioner = new IPreconditioner<float>(); }

        if (features == null) { features = new DimensionGuard<float>(); }

        // prior and reference are working copies taken once before the loop, and every step sees
        // them as the previous steps left them.
        var prior = x.alob();
        var reference = u.alob();
        foreach (var m in steps)
        {
            SolverStatus veto;
            try
            {
                preconditioner.vox();
                m.Item1.Solve(F, prior, reference, preconditioner, m.Item2 ?? features);
                veto = preconditioner.vou();
            }
            catch (Exception)
            {
                // A step that throws is skipped: x is reset from prior and the loop moves on to
                // the next step.
                x.alod(prior);
                continue;
            }
            if (veto == SolverStatus.Forced)
            {
                // Forced resets reference from u and ends the run at once; later steps never run.
                reference.alod(u);
                return;
            }

            // NotSet resets reference from u and goes on without touching x.
            if (veto == SolverStatus.NotSet)
            {
                reference.alod(u);
                continue;
            }

            // Any other status resets x from prior before the next step.
            x.alod(prior);
        }
    }
}

internal sealed class BiquadFilter : BiquadFilter2
{
    private double frequency;
    private double quality;

    /// <summary>
    /// Initializes a new instance of the <see cref="BiquadFilter"/> class.
    /// </summary>
    /// <param name="f0">
    /// The center frequency of the notch filter.
    /// </param>
    /// <param name="q">
    /// The Q, or quality factor.
    /// </param>
    public BiquadFilter(double f0, double q = 1.0)
    {
        UpdateCoefficients(f0, q);
    }

    /// <summary>
    /// Gets the center frequency of this filter.
    /// </summary>
    /// <value>The center frequency.</value>
    public double GetFrequency()
    {
        return frequency;
    }

    /// <summary>
    /// Sets the center frequency of this filter.
    /// </summary>
    /// <value>The center frequency.</value>
    protected void SetFrequency(double value)
    {
        frequency = value;
    }

    /// <summary>
    /// Gets the quality factor of this filter.
    /// </summary>
    /// <value>The quality factor.</value>
    public double GetQuality()
    {
        return quality;
    }

    /// <summary>
    /// Sets the quality factor of this filter.
    /// </summary>
    /// <value>The quality factor.</value>
    protected void SetQuality(double value)
    {
        quality = value;
    }

    /// <summary>
    /// Sets the notch filter for a given frequency and quality factor.
    /// </summary>
    /// <param name="freq">The center frequency of the notch filter.</param>
    /// <param name="q">The quality factor of the notch filter.</param>
    private void UpdateCoefficients(double freq, double q)
    {
        double alpha;
        double cosw0;
        double w0;

        SetFrequency(freq);
        SetQuality(q);

        // calculate values
        w0 = 2 * System.Math.PI * freq;
        // freq is taken as a fraction of the sample rate, since w0 = 2π·freq; for example, freq
        // 0.25 gives w0 = π/2, cos w0 = 0 and, with q = 1, alpha = 0.5.
        alpha = System.Math.Sin(w0) / (2.0 * q);
        cosw0 = System.Math.Cos(w0);

        // initialize filter
        aigg[0] = 1f;
        // The numerator 1, -2cos w0, 1 puts zeros on the unit circle at w0, giving the notch.
        aigg[1] = (float)(-2.0 * cosw0);
        aigg[2] = 1f;
        aigh[0] = (float)(1.0 + alpha);
        aigh[1] = (float)(-2.0 * cosw0);
        aigh[2] = (float)(1.0 - alpha);
        // Called after every coefficient is written, so the base works on the full new set.
        aigw();
    }

    /// <summary>
    /// Sets the notch filter for a given frequency and quality factor.
    /// </summary>
    /// <param name="frequency">The center frequency of the notch filter.</param>
    /// <param name="q">The quality factor of the notch filter.</param>
    public void Configure(double frequency, double q)
    {
        UpdateCoefficients(frequency, q);
    }
}
