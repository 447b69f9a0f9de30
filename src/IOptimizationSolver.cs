/*
 * View of solver state: mapper, weights, covariance, residuals, solution, gradient and Hessian. It
 * also gives tolerance, rank, and convergence and failure flags, with a settable iteration limit
 * and batch size.
 */
using MathNet.Numerics.LinearAlgebra;

internal interface IOptimizationSolver
{
    IVectorMapper Mapper();
    Vector<double> Weights();
    Matrix<double> Covariance();
    Vector<double> Residuals();
    Vector<double> Solution();
    double Tolerance();
    Vector<double> Gradient();
    Matrix<double> Hessian();
    int GetMaxIterations();
    void SetMaxIterations(int maxIterations);
    int GetBatchSize();
    void SetBatchSize(int batchSize);
    int Rank();
    bool IsConverged();
    bool IsFailed();
}
