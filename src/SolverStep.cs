/*
 * Computes one trust-region step by truncated conjugate gradient on the quadratic model built from
 * a mapper's gradient and Hessian. It stops at the boundary on negative curvature or when a step
 * crosses the radius, or stops inside once the residual is small enough.
 */
using System;
using MathNet.Numerics.LinearAlgebra;

internal sealed class SolverStep : IVectorSource {

    private Vector<double> values;
    private bool isValid;

    public Vector<double> GetValues() {
        return values;
    }

    private void SetValues(Vector<double> y) {
        values = y;
    }

    public bool IsValid() {
        return isValid;
    }

    private void SetValid(bool value) {
        isValid = value;
    }

    public void Apply(IVectorMapper mapper, double radius)
    {
        Vector<double> gradient = mapper.GetGradient();
        Matrix<double> hessian = mapper.GetHessian();
        double gradientNorm = gradient.L2Norm();
        // The forcing tolerance is min(0.5, sqrt(|g|))·|g|, so |g| = 4 gives 2 and |g| = 0.01
        // gives 0.001.
        double lambda = Math.Min(0.5, Math.Sqrt(gradientNorm)) * gradientNorm;
        Vector<double> step = Vector<double>.Build.Dense(hessian.RowCount);
        Vector<double> r = gradient;
        Vector<double> d = -r;
        while (true) {
            Vector<double> hd = hessian * d;
            double delta0 = d.DotProduct(hd);
            // On non-positive curvature along d, the step is extended along d to the radius using
            // the first value from SolveQuadratic.
            if (delta0 <= 0.0) {
                var tuple = IntersectionMath.SolveQuadratic(1.0, step, d, radius);
                SetValues(step + tuple.Item1 * d);
                SetValid(true);
                return;
            }
            double r2_old = r.DotProduct(r);
            double alpha  = r2_old / delta0;
            Vector<double> d_model = step + alpha * d;
            if (d_model.L2Norm() >= radius) {
                var tuple = IntersectionMath.SolveQuadratic(1.0, step, d, radius);
                SetValues(step + tuple.Item2 * d);
                SetValid(true);
                return;
            }
            Vector<double> r_new = r + alpha * hd;
            double r2_new = r_new.DotProduct(r_new);
            // This is the interior exit, the only place where Apply sets the flag to false.
            if (Math.Sqrt(r2_new) < lambda) {
                SetValues(d_model);
                SetValid(false);
                return;
            }

            step = d_model;
            r = r_new;
            // The next direction combines the new residual with the old direction, weighted by the
            // ratio of the squared residual norms.
            d = -r_new + (r2_new / r2_old) * d;
        }
    }
}
