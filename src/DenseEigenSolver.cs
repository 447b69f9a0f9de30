/*
 * Eigen-decomposes a square dense matrix and uses the result to solve linear systems. Create picks
 * the symmetry mode and passes the matrix, together with empty eigenvector, eigenvalue and
 * block-diagonal buffers, to the provider call. It then wraps the filled buffers in a new solver.
 * Both Solve overloads work only when the solver is symmetric, and they throw otherwise. For a
 * symmetric matrix A = V Λ Vᵀ they compute x = V Λ⁻¹ Vᵀ b, which solves A x = b, as two passes
 * through a temporary array.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;

internal sealed partial class DenseEigenSolver : MatrixSolverBase {
    public static DenseEigenSolver Create(DenseMatrix matrix, FactorizationMode mode) {
        if (matrix.GetRowCount() != matrix.GetColumnCount()) {
            throw new ArgumentException(StringResolver.GetString(-1079722496));
        }

        int order = matrix.GetRowCount();
        bool isSymmetric;
        DenseMatrix eigenVectors = new(order);
        DenseMatrix blockDiagonal = new(order);
        MathNet.Numerics.LinearAlgebra.Complex.DenseVector eigenValues = new(order);
        // The Symmetric and Hermitian modes force the symmetric path and Asymmetric forces the
        // general one. Any other mode tests the matrix itself.
        if (mode != FactorizationMode.Symmetric && mode != FactorizationMode.Hermitian) {
            if (mode == FactorizationMode.Asymmetric) {
                isSymmetric = false;
            } else {
                isSymmetric = matrix.IsSymmetricMatrix();
            }
        } else {
            isSymmetric = true;
        }
        // The eigenvectors, eigenvalues and block-diagonal buffers are all sized to order and are
        // filled in place by this call.
        BlasProvider.GetProvider().FourierTransform(isSymmetric, order, matrix.GetData(), eigenVectors.GetData(), eigenValues.GetData(), blockDiagonal.GetData());
        return new(eigenVectors, eigenValues, blockDiagonal, isSymmetric);
    }
    public override void Solve(Matrix<double> input, Matrix<double> result) {
        // The input and result must have the same number of columns, and both must have one row
        // per eigenvalue.
        if (input.GetColumnCount() != result.GetColumnCount()) {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (EigenValues().Count != input.GetRowCount()) {
            throw new ArgumentException(StringResolver.GetString(-1079722929));
        }

        if (EigenValues().Count != result.GetRowCount()) {
            throw new ArgumentException(StringResolver.GetString(-1079722905));
        }

        if (IsSymmetric()) {
            int order = EigenValues().Count;
            double[] temp = new double[order];
            // Each column is an independent right-hand side. The temp array is fully overwritten
            // for every column, so it can be shared between them.
            for (int column = 0; column < input.GetColumnCount(); column++) {
                for (int row = 0; row < order; row++) {
                    double sum = 0.0;
                    if (row < order) {
                        for (int k = 0; k < order; k++) {
                            // Index row*order+k, read as column-major as in Math.NET dense
                            // storage, is entry (k,row). The sum is therefore column row of V
                            // dotted with b, which is (Vᵀb)[row].
                            sum += ((DenseMatrix)EigenVectors()).GetData()[row * order + k] * input.At(k, column);
                        }

                        // Dividing by each real eigenvalue applies Λ⁻¹. A zero eigenvalue produces
                        // infinity or NaN rather than an exception.
                        sum /= EigenValues()[row].Real;
                    }
                    temp[row] = sum;
                }
                for (int row = 0; row < order; row++) {
                    double value = 0.0;
                    for (int k = 0; k < order; k++) {
                        // Index k*order+row is entry (row,k), so this pass multiplies temp by V
                        // and completes V Λ⁻¹ Vᵀ b.
                        value += ((DenseMatrix)EigenVectors()).GetData()[k * order + row] * temp[k];
                    }

                    result.At(row, column, value);
                }
            }
        } else {
            throw new ArgumentException(StringResolver.GetString(-1079729241));
        }
    }
    public override void Solve(Vector<double> input, Vector<double> result) {
        // The vector version does the same two passes as the matrix version for a single
        // right-hand side, after checking both lengths against the eigenvalue count.
        if (EigenValues().Count != input.Count) {
            throw new ArgumentException(StringResolver.GetString(-1079752253));
        }

        if (EigenValues().Count != result.Count) {
            throw new ArgumentException(StringResolver.GetString(-1079725069));
        }

        if (IsSymmetric()) {
            int order = EigenValues().Count;
            double[] temp = new double[order];
            for (int row = 0; row < order; row++) {
                double sum = 0.0;
                if (row < order) {
                    for (int k = 0; k < order; k++) {
                        sum += ((DenseMatrix)EigenVectors()).GetData()[row * order + k] * input[k];
                    }

                    sum /= EigenValues()[row].Real;
                }
                temp[row] = sum;
            }
            for (int row = 0; row < order; row++) {
                double value = 0.0;
                for (int k = 0; k < order; k++) {
                    value += ((DenseMatrix)EigenVectors()).GetData()[k * order + row] * temp[k];
                }

                result[row] = value;
            }
        } else {
            throw new ArgumentException(StringResolver.GetString(-1079729241));
        }
    }
}
