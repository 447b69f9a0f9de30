/*
 * Computes an MDCT by pre-rotating folded input pairs, running the FFT on the real buffer plus the
 * output buffer, post-rotating, and interleaving the result back into output. The output array
 * doubles as the FFT's imaginary buffer, which is why it is cleared first. ComputeScaled applies a
 * length-dependent gain on top.
 */
using System;

internal sealed class MdctTransform : TransformBase, ITransform
{
	private readonly FftEngine2 fft;

	private readonly float[] real;

	private readonly float[] rotatedReal;

	private readonly float[] rotatedImag;

	public MdctTransform(int size)
	{
		int num = size / 2;
		fft = new FftEngine2(num);
		real = new float[num];
		rotatedReal = new float[num];
		rotatedImag = new float[num];
	}

	public int Length()
	{
		return 2 * fft.Length();
	}

	public void ComputeMdct(float[] input, float[] output)
	{
		Array.Clear(output, 0, output.Length);
		int length = Length();
		for (int i = 0; i < real.Length; i++)
		{
			float first = input[2 * i];
			// Pairs each even-indexed sample from the front with the matching one counted from the
			// back.
			float second = input[length - 1 - 2 * i];
			double cos = Math.Cos(Math.PI * (double)i / (double)length);
			double sin = Math.Sin(-Math.PI * (double)i / (double)length);
			real[i] = 2f * (float)((double)first * cos - (double)second * sin);
			output[i] = 2f * (float)((double)first * sin + (double)second * cos);
		}
		fft.sfk(real, output);
		for (int k = 0; k < real.Length; k++)
		{
			float re = real[k];
			float im = output[k];
			double cos = Math.Cos(Math.PI / 2.0 * ((double)(2 * k) + 0.5) / (double)length);
			double sin = Math.Sin(-Math.PI / 2.0 * ((double)(2 * k) + 0.5) / (double)length);
			rotatedReal[k] = (float)((double)re * cos - (double)im * sin);
			rotatedImag[k] = (float)((double)re * sin + (double)im * cos);
		}
		int target = 0;
		int source = 0;
		while (target < length)
		{
			output[target] = rotatedReal[source];
			target += 2;
			source++;
		}
		// Odd slots take negated imaginary parts in reverse order; for length 8, slots 1, 3, 5 and
		// 7 read entries 3, 2, 1 and 0.
		int odd = 1;
		int back = (length - 2) / 2;
		while (odd < length)
		{
			output[odd] = 0f - rotatedImag[back];
			odd += 2;
			back--;
		}
	}

	public void ComputeScaled(float[] input, float[] output)
	{
		ComputeMdct(input, output);
		// For a length of 8 the factor is 0.5·√(2/8) = 0.25.
		float num = (float)(0.5 * Math.Sqrt(2.0 / (double)Length()));
		int num2 = 0;
		while (num2 < Length())
		{
			output[num2++] *= num;
		}
	}

	public void Forward(float[] input, float[] output)
	{
		ComputeMdct(input, output);
	}

	public void ForwardScaled(float[] input, float[] output)
	{
		ComputeScaled(input, output);
	}
}
