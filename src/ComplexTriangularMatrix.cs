using System;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Complex;
using MathNet.Numerics.LinearAlgebra.Double;

internal abstract class ComplexTriangularMatrix : LinearSolverBase<Complex32>
{
	/// <summary>
	/// Multiplies the diagonal entries and returns zero as soon as one has a magnitude almost equal
	/// to zero.
	/// </summary>
	public override Complex32 ComputeScalar()
	{
		if (output.GetColumnCount() != output.GetRowCount())
		{
			throw new ArgumentException("Must be a squared matrix");
		}
		Complex32 complex = Complex32.One;
		for (int i = 0; i < output.GetRowCount(); i++)
		{
			complex *= output.At(i, i);
			if (Numerics2.AlmostEqual(output.At(i, i).Magnitude, 0f))
			{
				return 0f;
			}
		}
		return complex;
	}

	/// <summary>
	/// Full rank requires every diagonal entry to be clearly nonzero.
	/// </summary>
	public override bool IsFullRank()
	{
		for (int i = 0; i < output.GetRowCount(); i++)
		{
			if (Numerics2.AlmostEqual(output.At(i, i).Magnitude, 0f))
			{
				return false;
			}
		}
		return true;
	}
}
