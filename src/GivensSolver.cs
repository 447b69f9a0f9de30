/*
 * Solves a square system A·x = b with a transpose-free quasi-minimal-residual iteration. The
 * caller's `iterator` judges convergence and can cancel. The `preconditioner` must be initialized
 * with the matrix before it approximates. Each loop pass alternates even and odd half-steps that
 * share one alpha. The pass updates a pseudo-residual and an internal iterate x. `result` receives
 * the approximation of x after every pass, so any exit leaves the latest estimate.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Single;
using MathNet.Numerics.LinearAlgebra.Solvers;

internal sealed class GivensSolver : ILinearSystemStep<float>
{
    private static void CalculateTrueResidual(Matrix<float> matrix, Vector<float> residual, Vector<float> x, Vector<float> b)
    {
        // residual = b - A * x
        matrix.Multiply(x, residual);
        residual.Multiply(-1f, residual);
        residual.Add(b, residual);
    }

    private static bool IsEven(int number)
    {
        return (number & 1) == 0;
    }

    public void Solve(Matrix<float> matrix, Vector<float> input, Vector<float> result, IPreconditioner<float> iterator, ILinearSystemSolver<float> preconditioner)
    {
        // The matrix must be square, and input, result and row count must all have the same
        // length.
        if (matrix.RowCount != matrix.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079732928));
        }
        if (result.Count != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        if (input.Count != matrix.RowCount)
        {
            throw Matrix<float>.DimensionsDontMatch<ArgumentException>(input, matrix);
        }
        if (iterator == null)
        {
            iterator = new IPreconditioner<float>();
        }
        if (preconditioner == null)
        {
            preconditioner = new DimensionGuard<float>();
        }
        // Must run before any Approximate call below.
        preconditioner.Initialize(matrix);

        int size = input.Count;
        DenseVector direction = new DenseVector(size);
        // The iterate starts at zero, ignoring result's contents, so the initial residual is b
        // itself; this copy stays fixed as the shadow vector for the rho and sigma dot products.
        DenseVector shadowResidual = DenseVector.OfVector(input);
        DenseVector uOdd = new DenseVector(size);
        DenseVector uEven = new DenseVector(size);
        DenseVector v = new DenseVector(size);
        DenseVector pseudoResiduals = DenseVector.OfVector(input);
        DenseVector x = new DenseVector(size);
        DenseVector yOdd = new DenseVector(size);
        DenseVector yEven = DenseVector.OfVector(input);
        DenseVector temp = new DenseVector(size);
        DenseVector temp1 = new DenseVector(size);
        DenseVector temp2 = new DenseVector(size);

        float alpha = 0f;
        float eta = 0f;
        float theta = 0f;
        // tau starts at ‖b‖, and rho = b·b, which equals the shadow vector dotted with the initial
        // residual.
        float tau = (float)input.L2Norm();
        float rho = tau * tau;

        // v and uEven both start as A applied to the approximated yEven.
        preconditioner.Approximate(yEven, temp);
        matrix.Multiply(temp, v);
        v.CopyTo(uEven);

        for (int iteration = 0; iterator.DetermineStatus(iteration, result, input, pseudoResiduals) == IterationStatus.Continue; iteration++)
        {
            if (IsEven(iteration))
            {
                // alpha is computed only on even passes and reused by the following odd pass; a
                // near-zero sigma is a breakdown, so the run is cancelled with result unchanged
                // from the previous pass.
                float sigma = v.DotProduct(shadowResidual);
                if (Numerics2.AlmostEqualNumbersBetween(sigma, 0f, 1))
                {
                    iterator.Cancel();
                    return;
                }
                alpha = rho / sigma;
                v.Multiply(-alpha, temp1);
                yEven.Add(temp1, yOdd);
                preconditioner.Approximate(yOdd, temp);
                matrix.Multiply(temp, uOdd);
            }

            DenseVector u = IsEven(iteration) ? uEven : uOdd;
            DenseVector y = IsEven(iteration) ? yEven : yOdd;

            // Pseudo-residual update w ← w − alpha·u, written through temp2 because the sum goes
            // to a separate vector.
            u.Multiply(-alpha, temp1);
            pseudoResiduals.Add(temp1, temp2);
            temp2.CopyTo(pseudoResiduals);

            // Uses theta and eta from the previous pass; on iteration 0 both are 0, so direction
            // becomes y.
            direction.Multiply(theta * theta * eta / alpha, temp);
            y.Add(temp, direction);

            // Example: theta = 1 gives c ≈ 0.707, so tau shrinks to about 0.707·tau and eta
            // becomes alpha / 2.
            theta = (float)pseudoResiduals.L2Norm() / tau;
            float c = 1f / (float)Math.Sqrt(1f + theta * theta);
            tau *= theta * c;
            eta = c * c * alpha;

            direction.Multiply(eta, temp1);
            x.Add(temp1, temp2);
            temp2.CopyTo(x);

            // The pseudo-residual only estimates convergence, so a stop is confirmed against the
            // true residual b − A·result; if that check says continue, the loop carries on.
            if (iterator.DetermineStatus(iteration, result, input, pseudoResiduals) != IterationStatus.Continue)
            {
                preconditioner.Approximate(x, result);
                CalculateTrueResidual(matrix, temp, result, input);
                if (iterator.DetermineStatus(iteration, result, input, temp) != IterationStatus.Continue)
                {
                    return;
                }
            }

            if (!IsEven(iteration))
            {
                // A near-zero rho would make beta meaningless, so the run is cancelled.
                if (Numerics2.AlmostEqualNumbersBetween(rho, 0f, 1))
                {
                    iterator.Cancel();
                    return;
                }
                float rhoNew = pseudoResiduals.DotProduct(shadowResidual);
                float beta = rhoNew / rho;
                rho = rhoNew;

                yOdd.Multiply(beta, temp1);
                pseudoResiduals.Add(temp1, yEven);
                preconditioner.Approximate(yEven, temp);
                matrix.Multiply(temp, uEven);

                // Order matters: temp takes uOdd + beta·(old v) before v is overwritten with uEven
                // + beta·temp.
                v.Multiply(beta, temp1);
                uOdd.Add(temp1, temp);
                temp.Multiply(beta, temp1);
                uEven.Add(temp1, v);
            }

            // Refreshing result each pass means a cancel or an exit through the loop condition
            // returns the newest estimate.
            preconditioner.Approximate(x, result);
        }
    }
}
