using System;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;

internal sealed partial class LuDecomposition : ComplexLuDecompositionBase
{
	public static LuDecomposition Factorize(Matrix<Complex32> matrix)
	{
		if (matrix == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079727183));
		}
		if (matrix.GetRowCount() != matrix.GetColumnCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722496));
		}
		int column;
		Matrix<Complex32> factors;
		int order = matrix.GetRowCount();
		factors = matrix.Clone();
		int row;
		int swapColumn;
		Complex32[] columnValues;
		int pivotRow;
		int index;
		int copyRow;
		int k;
		int candidate;
		int belowRow;
		int[] pivotIndices = new int[order];
		for (index = 0; index < order; index++)
		{
			pivotIndices[index] = index;
		}
		columnValues = new Complex32[order];
		for (column = 0; column < order; column++)
		{
			for (copyRow = 0; copyRow < order; copyRow++)
			{
				columnValues[copyRow] = factors.At(copyRow, column);
			}
			for (row = 0; row < order; row++)
			{
				int limit = Math.Min(row, column);
				Complex32 sum = Complex32.Zero;
				for (k = 0; k < limit; k++)
				{
					sum += factors.At(row, k) * columnValues[k];
				}
				columnValues[row] -= sum;
				factors.At(row, column, columnValues[row]);
			}
			pivotRow = column;
			for (candidate = column + 1; candidate < order; candidate++)
			{
				if (columnValues[candidate].GetMagnitude() > columnValues[pivotRow].GetMagnitude())
				{
					pivotRow = candidate;
				}
			}
			if (pivotRow != column)
			{
				for (swapColumn = 0; swapColumn < order; swapColumn++)
				{
					Complex32 temp = factors.At(pivotRow, swapColumn);
					factors.At(pivotRow, swapColumn, factors.At(column, swapColumn));
					factors.At(column, swapColumn, temp);
				}
				pivotIndices[column] = pivotRow;
			}
			if (column >= order || factors.At(column, column) == 0f)
			{
				continue;
			}
			for (belowRow = column + 1; belowRow < order; belowRow++)
			{
				factors.At(belowRow, column, factors.At(belowRow, column) / factors.At(column, column));
			}
		}
		return new LuDecomposition(factors, pivotIndices);
	}

	public override void Solve(Matrix<Complex32> input, Matrix<Complex32> result)
	{
		if (input == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079727290));
		}
		if (result == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079727269));
		}
		if (result.GetRowCount() != input.GetRowCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722929));
		}
		if (result.GetColumnCount() != input.GetColumnCount())
		{
			throw new ArgumentException(StringResolver.GetString(-1079722905));
		}
		if (input.GetRowCount() != luFactors.GetRowCount())
		{
			throw Matrix<Complex32>.CreateDimensionMismatch<ArgumentException>(input, luFactors, null);
		}
		input.CopyTo(result);
		for (int i = 0; i < pivots.Length; i++)
		{
			if (pivots[i] != i)
			{
				int target = pivots[i];
				for (int col = 0; col < result.GetColumnCount(); col++)
				{
					Complex32 temp = result.At(target, col);
					result.At(target, col, result.At(i, col));
					result.At(i, col, temp);
				}
			}
		}
		int order = luFactors.GetRowCount();
		for (int pivot = 0; pivot < order; pivot++)
		{
			for (int below = pivot + 1; below < order; below++)
			{
				for (int col = 0; col < result.GetColumnCount(); col++)
				{
					Complex32 product = result.At(pivot, col) * luFactors.At(below, pivot);
					result.At(below, col, result.At(below, col) - product);
				}
			}
		}
		for (int pivot = order - 1; pivot >= 0; pivot--)
		{
			for (int col = 0; col < result.GetColumnCount(); col++)
			{
				result.At(pivot, col, result.At(pivot, col) / luFactors.At(pivot, pivot));
			}
			for (int above = 0; above < pivot; above++)
			{
				for (int col = 0; col < result.GetColumnCount(); col++)
				{
					Complex32 product = result.At(pivot, col) * luFactors.At(above, pivot);
					result.At(above, col, result.At(above, col) - product);
				}
			}
		}
	}

	public override void Solve(Vector<Complex32> input, Vector<Complex32> result)
	{
		if (input == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079727280));
		}
		if (result == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079727259));
		}
		if (input.Count != result.Count)
		{
			throw new ArgumentException(StringResolver.GetString(-1079752253));
		}
		if (input.Count != luFactors.GetRowCount())
		{
			throw Matrix<Complex32>.CreateDimensionMismatch<ArgumentException>(input, luFactors, null);
		}
		input.CopyTo(result);
		for (int i = 0; i < pivots.Length; i++)
		{
			if (pivots[i] != i)
			{
				int target = pivots[i];
				Complex32 current = result[i];
				Complex32 swapped = result[target];
				result[target] = current;
				result[i] = swapped;
			}
		}
		int order = luFactors.GetRowCount();
		for (int pivot = 0; pivot < order; pivot++)
		{
			for (int below = pivot + 1; below < order; below++)
			{
				result[below] -= result[pivot] * luFactors.At(below, pivot);
			}
		}
		for (int pivot = order - 1; pivot >= 0; pivot--)
		{
			result[pivot] /= luFactors.At(pivot, pivot);
			for (int above = 0; above < pivot; above++)
			{
				result[above] -= result[pivot] * luFactors.At(above, pivot);
			}
		}
	}

	public override Matrix<Complex32> Invert()
	{
		int order = luFactors.GetRowCount();
		Matrix<Complex32> identity = Matrix<Complex32>.Builder.CreateLike(luFactors, order, order, false);
		for (int i = 0; i < order; i++)
		{
			identity.At(i, i, 1f);
		}
		return Solve(identity);
	}
}
