/*
 * Solves a square complex linear system iteratively with a transpose-free quasi-minimal-residual
 * scheme under right preconditioning. The method updates the vector solution and maps it into
 * result through the preconditioner's Approximate. Each loop index does half of a full step: even
 * indices compute alpha and the odd-side vectors, and odd indices refresh rho, beta and the
 * even-side vectors. On every pass the iterator object decides whether to continue from the
 * running residual. A recheck against the true residual stops the loop from ending on a residual
 * estimate that has drifted.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using MathNet.Numerics.LinearAlgebra.Solvers;
using Complex = System.Numerics.Complex;

internal sealed class ComplexSolver : ILinearSystemStep<Complex>
{
    /// <summary>
    /// Overwrites residual with input minus matrix times solution in three in-place steps, ignoring
    /// whatever residual held before.
    /// </summary>
    private static void CalculateTrueResidual(Matrix<Complex> matrix, Vector<Complex> residual, Vector<Complex> solution, Vector<Complex> input)
    {
        matrix.Multiply(solution, residual);
        residual.Multiply(-Complex.One, residual);
        residual.Add(input, residual);
    }

    /// <summary>
    /// Checks the low bit, which lets the loop alternate between the two half-steps of each full
    /// iteration.
    /// </summary>
    private static bool IsEven(int iteration)
    {
        return (iteration & 1) == 0;
    }

    public void Solve(Matrix<Complex> matrix, Vector<Complex> input, Vector<Complex> result, IPreconditioner<Complex> iterator, ILinearSystemSolver<Complex> preconditioner)
    {
        if (matrix.RowCount != matrix.ColumnCount) {
            throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079728476));
        }
        // input, result and the row count must all agree because every work vector below is sized
        // from input.Count.
        if (input.Count != matrix.RowCount || result.Count != input.Count) {
            throw Matrix<Complex>.DimensionsDontMatch<ArgumentException>(matrix, input, result, null);
        }

        // Missing stop criteria or preconditioner are replaced here, so the loop can call both
        // without null checks.
        if (iterator == null) {
            iterator = new IPreconditioner<Complex>();
        }
        if (preconditioner == null) {
            preconditioner = new DimensionGuard<Complex>();
        }
        // Initialize must run before the first Approximate call below.
        preconditioner.Initialize(matrix);

        // shadowResidual stays fixed at input for the whole solve and is the reference for every
        // sigma and rho dot product; residual and stepEven also start as input, matching a
        // starting solution of zero.
        var direction = new DenseVector(input.Count);
        var shadowResidual = DenseVector.OfVector(input);
        var productOdd = new DenseVector(input.Count);
        var productEven = new DenseVector(input.Count);
        var searchVector = new DenseVector(input.Count);
        var residual = DenseVector.OfVector(input);
        var solution = new DenseVector(input.Count);
        var stepOdd = new DenseVector(input.Count);
        var stepEven = DenseVector.OfVector(input);
        var preconditioned = new DenseVector(input.Count);
        var scaled = new DenseVector(input.Count);
        var sum = new DenseVector(input.Count);

        Complex alpha = 0;
        Complex eta = 0;
        double theta = 0.0;
        // tau starts as the norm of input and rho as its square, e.g. norm 2 gives tau 2 and rho
        // 4.
        double tau = input.L2Norm();
        Complex rho = tau * tau;

        // Builds the first even-side product, the matrix times the preconditioned stepEven; later
        // ones come from the odd branch at the end of each full step.
        preconditioner.Approximate(stepEven, preconditioned);
        matrix.Multiply(preconditioned, searchVector);
        searchVector.CopyTo(productEven);

        for (int iteration = 0; iterator.DetermineStatus(iteration, result, input, residual) == IterationStatus.Continue; iteration++) {
            if (IsEven(iteration)) {
                // If sigma is within one representable step of zero in both parts, alpha = rho /
                // sigma would blow up, so the solve is cancelled.
                Complex sigma = shadowResidual.ConjugateDotProduct(searchVector);
                if (Numerics2.AlmostEqualNumbersBetween(sigma.Real, 0.0, 1L) && Numerics2.AlmostEqualNumbersBetween(sigma.Imaginary, 0.0, 1L)) {
                    iterator.Cancel();
                    return;
                }
                alpha = rho / sigma;
                searchVector.Multiply(-alpha, scaled);
                stepEven.Add(scaled, stepOdd);
                preconditioner.Approximate(stepOdd, preconditioned);
                matrix.Multiply(preconditioned, productOdd);
            }

            // Both halves share the update code below; only the product and step vectors switch
            // between their even and odd copies.
            DenseVector product = IsEven(iteration) ? productEven : productOdd;
            DenseVector step = IsEven(iteration) ? stepEven : stepOdd;

            // Moves the running residual by -alpha times the current product, going through sum
            // and copying back.
            product.Multiply(-alpha, scaled);
            residual.Add(scaled, sum);
            sum.CopyTo(residual);

            // direction becomes step + (theta² · eta / alpha) · direction using the previous
            // half-step's theta and eta; on the first pass both are 0, so direction is just step.
            direction.Multiply(theta * theta * eta / alpha, preconditioned);
            step.Add(preconditioned, direction);

            // c = 1 / sqrt(1 + theta²), so theta 1 gives c ≈ 0.707 and tau shrinks by that factor;
            // eta then sets how far solution moves along direction.
            theta = residual.L2Norm() / tau;
            double c = 1.0 / Math.Sqrt(1.0 + theta * theta);
            tau *= theta * c;
            eta = c * c * alpha;

            direction.Multiply(eta, scaled);
            solution.Add(scaled, sum);
            sum.CopyTo(solution);

            // When the running residual says stop, the true residual of result is computed into
            // preconditioned and checked too; only if that also stops does the method return,
            // otherwise the loop goes on.
            if (iterator.DetermineStatus(iteration, result, input, residual) != IterationStatus.Continue) {
                preconditioner.Approximate(solution, result);
                CalculateTrueResidual(matrix, preconditioned, result, input);
                if (iterator.DetermineStatus(iteration, result, input, preconditioned) != IterationStatus.Continue) {
                    return;
                }
            }

            // Odd indices close a full step; rho near zero cancels because beta = rhoNew / rho
            // would divide by it.
            if (!IsEven(iteration)) {
                if (Numerics2.AlmostEqualNumbersBetween(rho.Real, 0.0, 1L) && Numerics2.AlmostEqualNumbersBetween(rho.Imaginary, 0.0, 1L)) {
                    iterator.Cancel();
                    return;
                }

                // beta gives the next stepEven = residual + beta·stepOdd and searchVector =
                // productEven + beta·(productOdd + beta·searchVector), ready for the next even
                // index.
                Complex rhoNew = shadowResidual.ConjugateDotProduct(residual);
                Complex beta = rhoNew / rho;
                rho = rhoNew;
                stepOdd.Multiply(beta, scaled);
                residual.Add(scaled, stepEven);
                preconditioner.Approximate(stepEven, preconditioned);
                matrix.Multiply(preconditioned, productEven);
                searchVector.Multiply(beta, scaled);
                productOdd.Add(scaled, preconditioned);
                preconditioned.Multiply(beta, scaled);
                productEven.Add(scaled, searchVector);
            }

            // result is refreshed every pass so the next DetermineStatus sees the current
            // preconditioned solution.
            preconditioner.Approximate(solution, result);
        }
    }
}
