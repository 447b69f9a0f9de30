/*
 * Aggregates the diagonal entries kit().akcf(i, i) for i below kit().akcb(): one method gives the
 * product of their squares, the other twice the sum of ComplexMath.ify of each.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal abstract class DiagonalMatrixStatistics : MatrixStatisticsBase<Complex>
{
	[SpecialName]
	public override Complex DiagonalSquaredProduct()
	{
		// Starting at one means an empty diagonal gives one; diagonals 2 and 3 give 4 * 9 = 36.
		Complex product = Complex.One;
		for (int i = 0; i < kit().akcb(); i++)
		{
			Complex diagonal = kit().akcf(i, i);
			product *= diagonal * diagonal;
		}
		return product;
	}

	[SpecialName]
	public override Complex DiagonalDoubleSum()
	{
		Complex sum = Complex.Zero;
		for (int i = 0; i < kit().akcb(); i++)
		{
			sum += (Complex)2.0 * ComplexMath.ify(kit().akcf(i, i));
		}
		return sum;
	}
}
