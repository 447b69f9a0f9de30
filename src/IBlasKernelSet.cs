/*
 * Vector kernel set for double, float, Complex and Complex32, with support check, Initialize and
 * Shutdown.
 */
using System.Numerics;
using MathNet.Numerics;

internal interface IBlasKernelSet : IVectorKernel<double>, IVectorKernel<float>, IVectorKernel<Complex>, IVectorKernel<Complex32>
{
	bool IsSupported();

	void Initialize();

	void Shutdown();
}
