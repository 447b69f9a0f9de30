/*
 * Tries a list of linear-system steps, each paired with a solver, until one converges. The
 * constructor turns each setup into a step/solver pair, using a DimensionGuard when the setup
 * gives no solver. Solve checks the shapes and runs every pair in order on cloned vectors. It
 * reads each attempt's outcome from the shared preconditioner, which is reset before every
 * attempt.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CompositeSolver2 : ILinearSystemStep<double>
{
    /// <summary>
    /// Pairs are kept in setup order, and Solve tries them in that order.
    /// </summary>
    private readonly List<Tuple<ILinearSystemStep<double>, ILinearSystemSolver<double>>> solvers;

    public CompositeSolver2(IEnumerable<IConverterSet<double>> setups)
    {
        solvers = setups
            .Select(setup => new Tuple<ILinearSystemStep<double>, ILinearSystemSolver<double>>(
                setup.CreateStep(),
                setup.CreateSolver() ?? new DimensionGuard<double>()))
            .ToList();
    }

    public void Solve(Matrix<double> matrix, MathNet.Numerics.LinearAlgebra.Vector<double> input, MathNet.Numerics.LinearAlgebra.Vector<double> result, IPreconditioner<double> preconditioner, ILinearSystemSolver<double> solver)
    {
        if (matrix.RowCount != matrix.ColumnCount)
        {
            throw new ArgumentException(StringResolver.GetString(-1079722496), StringResolver.GetString(-1079726462));
        }
        if (result.Count != input.Count)
        {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }
        if (preconditioner == null)
        {
            preconditioner = new IPreconditioner<double>();
        }
        if (solver == null)
        {
            solver = new DimensionGuard<double>();
        }
        // The working copies keep the caller's vectors unchanged during an attempt; only Converged
        // or StoppedWithoutConvergence results are copied back into result.
        MathNet.Numerics.LinearAlgebra.Vector<double> workingInput = input.Clone();
        MathNet.Numerics.LinearAlgebra.Vector<double> workingResult = result.Clone();
        SolverStatus status;
        foreach (Tuple<ILinearSystemStep<double>, ILinearSystemSolver<double>> entry in solvers)
        {
            try
            {
                preconditioner.Reset();
                entry.Item1.Solve(matrix, workingInput, workingResult, preconditioner, entry.Item2 ?? solver);
                status = preconditioner.GetStatus();
            }
            catch (Exception)
            {
                // When a step throws, the working input is restored and the next pair is tried;
                // result keeps whatever an earlier attempt copied into it.
                input.CopyTo(workingInput);
                continue;
            }
            if (status == SolverStatus.Converged)
            {
                workingResult.CopyTo(result);
                return;
            }
            // A non-converged answer is kept as the best so far, but the loop goes on, so a later
            // pair can replace it. If nothing converges, result holds the last such answer, or
            // stays unchanged.
            if (status == SolverStatus.StoppedWithoutConvergence)
            {
                workingResult.CopyTo(result);
            }
            else
            {
                input.CopyTo(workingInput);
            }
        }
    }
}
