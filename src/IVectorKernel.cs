/*
 * Array-level numeric kernels for one value-type element T0, which IBlasKernelSet implements for
 * four types. Members cover element-wise arithmetic, dot products and norms, permutation, gather
 * and scatter, rotations, Householder updates, factorisation, solving and a Fourier transform.
 * Most take flat arrays with separate int sizes or offsets, so callers pass dimensions apart from
 * the buffers.
 */
using System.Numerics;

internal interface IVectorKernel<T0> where T0 : struct
{
	void MultiplyAdd(T0[] p0, T0 p1, T0[] p2, T0[] p3);

	void Scale(T0 p0, T0[] p1, T0[] p2);

	void Copy(T0[] p0, T0[] p1);

	T0 DotProduct(T0[] p0, T0[] p1);

	void Add(T0[] p0, T0[] p1, T0[] p2);

	void Subtract(T0[] p0, T0[] p1, T0[] p2);

	void Multiply(T0[] p0, T0[] p1, T0[] p2);

	void Divide(T0[] p0, T0[] p1, T0[] p2);

	void Power(T0[] p0, T0[] p1, T0[] p2);

	/// <summary>
	/// Norm returns double for every T0, complex types included.
	/// </summary>
	double Norm(VectorSlice p0, int p1, int p2, T0[] p3);

	void MultiplyBlocks(T0[] p0, int p1, int p2, T0[] p3, int p4, int p5, T0[] p6);

	void MultiplyGeneral(MatrixSlice p0, MatrixSlice p1, T0 p2, T0[] p3, int p4, int p5, T0[] p6, int p7, int p8, T0 p9, T0[] p10);

	/// <summary>
	/// Permute and PermuteInverse take the same int array form.
	/// </summary>
	void Permute(T0[] p0, int p1, int[] p2);

	void Negate(T0[] p0, int p1);

	void PermuteInverse(T0[] p0, int p1, int[] p2);

	void Gather(int p0, T0[] p1, int p2, T0[] p3);

	void Scatter(int p0, T0[] p1, int p2, int[] p3, T0[] p4);

	void Reverse(T0[] p0, int p1);

	void Swap(T0[] p0, int p1, T0[] p2, int p3);

	void Rotate(T0[] p0, int p1, T0[] p2, int p3);

	void ApplyRotation(T0[] p0, int p1, int p2, T0[] p3, T0[] p4);

	void ApplyInverseRotation(T0[] p0, int p1, int p2, T0[] p3, T0[] p4);

	void ApplyHouseholder(T0[] p0, int p1, int p2, T0[] p3, int p4, T0[] p5, DecompositionMode p6);

	void ApplyHouseholderBlock(T0[] p0, T0[] p1, int p2, int p3, T0[] p4, T0[] p5, int p6, T0[] p7, DecompositionMode p8);

	void Decompose(bool p0, T0[] p1, int p2, int p3, T0[] p4, T0[] p5, T0[] p6);

	void LuFactor(T0[] p0, int p1, int p2, T0[] p3, int p4, T0[] p5);

	void Solve(int p0, int p1, T0[] p2, T0[] p3, T0[] p4, T0[] p5, int p6, T0[] p7);

	/// <summary>
	/// Takes a double-precision Complex array whatever T0 is.
	/// </summary>
	void FourierTransform(bool p0, int p1, T0[] p2, T0[] p3, Complex[] p4, T0[] p5);
}
