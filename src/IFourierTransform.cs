/*
 * FFT provider with IsSupported, Setup and Teardown, plus forward and inverse transforms for
 * single- and double-precision data; every transform returns void and takes its data array and
 * FftOptions.
 */
using System.Numerics;
using MathNet.Numerics;

internal interface IFourierTransform
{
	bool IsSupported();

	void Setup();

	void Teardown();

	void Forward(Complex32[] p0, FftOptions p1);

	void Forward(Complex[] p0, FftOptions p1);

	void Inverse(Complex32[] p0, FftOptions p1);

	void Inverse(Complex[] p0, FftOptions p1);

	/// <summary>
	/// Real-valued forms take an extra int beside the array; permuted forms take an int array.
	/// </summary>
	void ForwardReal(float[] p0, int p1, FftOptions p2);

	void ForwardReal(double[] p0, int p1, FftOptions p2);

	void InverseReal(float[] p0, int p1, FftOptions p2);

	void InverseReal(double[] p0, int p1, FftOptions p2);

	void ForwardPermuted(Complex32[] p0, int[] p1, FftOptions p2);

	void ForwardPermuted(Complex[] p0, int[] p1, FftOptions p2);

	void InversePermuted(Complex32[] p0, int[] p1, FftOptions p2);

	void InversePermuted(Complex[] p0, int[] p1, FftOptions p2);
}
