using System;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;

internal sealed partial class GramSchmidtDecomposition : ComplexMatrixBase
{
	public static GramSchmidtDecomposition Create(Matrix<Complex> A)
	{
		int rowCount = A.RowCount();
		int columnCount = A.ColumnCount();
		if (rowCount < columnCount)
		{
			throw Matrix<Complex>.DimensionsDontMatch<ArgumentException>(A);
		}
		Matrix<Complex> lumatrix = A.Clone();
		Matrix<Complex> upmatrix = Matrix<Complex>.Build.SameAs(A, columnCount, columnCount, true);
		for (int k = 0; k < lumatrix.ColumnCount(); k++)
		{
			double num = lumatrix.Column(k).L2Norm();
			if (num == 0.0)
			{
				throw new ArgumentException(StringResolver.GetString(-1079729337));
			}
			upmatrix.At(k, k, num);
			for (int m = 0; m < lumatrix.RowCount(); m++)
			{
				lumatrix.At(m, k, lumatrix.At(m, k) / num);
			}
			for (int j = k + 1; j < lumatrix.ColumnCount(); j++)
			{
				Complex dot = Complex.Zero;
				for (int num2 = 0; num2 < lumatrix.RowCount(); num2++)
				{
					dot += ComplexMath.Conjugate(lumatrix.Column(k)[num2]) * lumatrix.Column(j)[num2];
				}
				upmatrix.At(k, j, dot);
				for (int i = 0; i < lumatrix.RowCount(); i++)
				{
					Complex ts = lumatrix.At(i, j) - lumatrix.At(i, k) * dot;
					lumatrix.At(i, j, ts);
				}
			}
		}
		return new GramSchmidtDecomposition(lumatrix, upmatrix);
	}

	public override void Solve(Matrix<Complex> left, Matrix<Complex> right)
	{
		if (left.ColumnCount() != right.ColumnCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722905));
		}
		if (GetQ().RowCount() != left.RowCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722929));
		}
		if (GetQ().ColumnCount() != right.RowCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722905));
		}
		Matrix<Complex> R = left.Clone();
		Complex[] array = new Complex[GetQ().RowCount()];
		for (int k = 0; k < left.ColumnCount(); k++)
		{
			for (int l = 0; l < GetQ().RowCount(); l++)
			{
				array[l] = R.At(l, k);
			}
			for (int m = 0; m < GetQ().ColumnCount(); m++)
			{
				Complex sum = Complex.Zero;
				for (int n = 0; n < GetQ().RowCount(); n++)
				{
					sum += ComplexMath.Conjugate(GetQ().At(n, m)) * array[n];
				}
				R.At(m, k, sum);
			}
		}
		for (int num = GetQ().ColumnCount() - 1; num >= 0; num--)
		{
			for (int i = 0; i < left.ColumnCount(); i++)
			{
				R.At(num, i, R.At(num, i) / MatrixAccess.At(num, num));
			}
			for (int j = 0; j < num; j++)
			{
				for (int num2 = 0; num2 < left.ColumnCount(); num2++)
				{
					R.At(j, num2, R.At(j, num2) - R.At(num, num2) * MatrixAccess.At(j, num));
				}
			}
		}
		for (int num3 = 0; num3 < MatrixAccess.ColumnCount(); num3++)
		{
			for (int num4 = 0; num4 < left.ColumnCount(); num4++)
			{
				right.At(num3, num4, R.At(num3, num4));
			}
		}
	}

	public override void Solve(Vector<Complex> input, Vector<Complex> result)
	{
		if (GetQ().RowCount() != input.Count)
		{
			throw new ArgumentException(StringResolver.GetString(-1079752253));
		}
		if (GetQ().ColumnCount() != result.Count)
		{
			throw Matrix<Complex>.DimensionsDontMatch<ArgumentException>(GetQ(), result, null);
		}
		Vector<Complex> vector = input.Clone();
		Complex[] array = new Complex[GetQ().RowCount()];
		for (int i = 0; i < GetQ().RowCount(); i++)
		{
			array[i] = vector[i];
		}
		for (int j = 0; j < GetQ().ColumnCount(); j++)
		{
			Complex sum = Complex.Zero;
			for (int k = 0; k < GetQ().RowCount(); k++)
			{
				sum += ComplexMath.Conjugate(GetQ().At(k, j)) * array[k];
			}
			vector[j] = sum;
		}
		for (int num = GetQ().ColumnCount() - 1; num >= 0; num--)
		{
			vector[num] /= MatrixAccess.At(num, num);
			for (int l = 0; l < num; l++)
			{
				vector[l] -= vector[num] * MatrixAccess.At(l, num);
			}
		}
		for (int m = 0; m < MatrixAccess.ColumnCount(); m++)
		{
			result[m] = vector[m];
		}
	}
}
