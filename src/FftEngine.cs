/*
 * Computes a real-input FFT of `size` samples by packing them into a complex FFT of half that
 * length and then splitting the result into the real spectrum. The constructor builds per-stage
 * twiddle steps and the split coefficients once. Each transform runs in-place on the shared work
 * buffers, as a decimation-in-frequency butterfly pass followed by a bit-reversal reorder. The
 * buffers are overwritten by every call, so one instance serves one transform at a time. Forward
 * output needs halfSize + 1 bins, and inverse input needs the same.
 */
using System;
using NWaves.Utils;

internal sealed class FftEngine
{
	/// <summary>
	/// Length of the inner complex FFT, which is half the real input length.
	/// </summary>
	private readonly int halfSize;

	/// <summary>
	/// Cosine of the twiddle step per butterfly stage; entry s holds the angle 2π·2^s/halfSize.
	/// </summary>
	private readonly double[] cosTable;

	private readonly double[] sinTable;

	/// <summary>
	/// Split coefficients A and B, which turn the packed half-length spectrum into the full real
	/// spectrum and back.
	/// </summary>
	private readonly double[] aReal;

	private readonly double[] bReal;

	private readonly double[] aImag;

	private readonly double[] bImag;

	/// <summary>
	/// Scratch complex buffer shared by all transforms; its contents do not survive between calls.
	/// </summary>
	private readonly double[] workReal;

	private readonly double[] workImag;

	public FftEngine(int size)
	{
		Guard.AgainstNotPowerOfTwo(size, StringResolver.GetString(-1079718225));
		halfSize = size / 2;
		workReal = new double[halfSize];
		workImag = new double[halfSize];
		int i;
		int step;
		int stage;
		double angle;
		// One table entry per butterfly stage, log2(halfSize); for size 8 this gives halfSize 4
		// and 2 stages, with step angles π/2 and π.
		int stages = (int)Math.Log(halfSize, 2.0);
		cosTable = new double[stages];
		sinTable = new double[stages];
		step = 1;
		stage = 0;
		while (step < halfSize)
		{
			cosTable[stage] = Math.Cos(6.283185307179586 * (double)step / (double)halfSize);
			sinTable[stage] = Math.Sin(6.283185307179586 * (double)step / (double)halfSize);
			step *= 2;
			stage++;
		}
		aReal = new double[halfSize];
		bReal = new double[halfSize];
		aImag = new double[halfSize];
		bImag = new double[halfSize];
		// With θ = πk/halfSize, A = 0.5(1 − sin θ) − 0.5i·cos θ and B = 0.5(1 + sin θ) + 0.5i·cos
		// θ, which is the conjugate of A mirrored around 1.
		angle = Math.PI / (double)halfSize;
		for (i = 0; i < halfSize; i++)
		{
			aReal[i] = 0.5 * (1.0 - Math.Sin(angle * (double)i));
			aImag[i] = -0.5 * Math.Cos(angle * (double)i);
			bReal[i] = 0.5 * (1.0 + Math.Sin(angle * (double)i));
			bImag[i] = 0.5 * Math.Cos(angle * (double)i);
		}
	}

	public int GetInputLength()
	{
		int result = 2 * halfSize;
		return result;
	}

	public void Transform(double[] input, double[] real, double[] imag)
	{
		// Even samples become real parts and odd samples become imaginary parts, so input must
		// hold 2·halfSize values.
		int source = 0;
		for (int i = 0; i < halfSize; i++)
		{
			workReal[i] = input[source++];
			workImag[i] = input[source++];
		}
		int span = halfSize;
		int quarter = halfSize >> 1;
		int last = halfSize - 1;
		int stage = 0;
		// The first stage pairs elements halfSize/2 apart, and each later stage halves the span;
		// the stage counter therefore walks the tables from the smallest angle up.
		for (; span >= 2; span >>= 1)
		{
			int half = span >> 1;
			double wReal = 1.0;
			double wImag = 0.0;
			double stepReal = cosTable[stage];
			// The negative sine gives e^{-iθ} rotation for the forward direction; the inverse
			// methods use +sin instead.
			double stepImag = -sinTable[stage];
			stage++;
			for (int offset = 0; offset < half; offset++)
			{
				for (int top = offset; top < halfSize; top += span)
				{
					int bottom = top + half;
					double sumReal = workReal[top] + workReal[bottom];
					double sumImag = workImag[top] + workImag[bottom];
					double diffReal = workReal[top] - workReal[bottom];
					double diffImag = workImag[top] - workImag[bottom];
					workReal[bottom] = diffReal * wReal - diffImag * wImag;
					workImag[bottom] = diffImag * wReal + diffReal * wImag;
					workReal[top] = sumReal;
					workImag[top] = sumImag;
				}
				// Advances the twiddle by complex multiplication rather than by calling cos/sin
				// for each offset.
				double nextReal = wReal * stepReal - wImag * stepImag;
				wImag = wImag * stepReal + wReal * stepImag;
				wReal = nextReal;
			}
		}
		// Undoes the bit-reversed order left by the butterflies; for halfSize 4 the only swap is
		// between indices 1 and 2.
		int reversed = 0;
		for (int index = 0; index < last; index++)
		{
			if (index > reversed)
			{
				double tempReal = workReal[reversed];
				double tempImag = workImag[reversed];
				workReal[reversed] = workReal[index];
				workImag[reversed] = workImag[index];
				workReal[index] = tempReal;
				workImag[index] = tempImag;
			}
			int bit = quarter;
			while (reversed >= bit)
			{
				reversed -= bit;
				bit >>= 1;
			}
			reversed += bit;
		}
		// Bin 0 pairs Z[0] with itself, because the mirror index halfSize − 0 wraps back to 0.
		real[0] = workReal[0] * aReal[0] - workImag[0] * aImag[0] + workReal[0] * bReal[0] + workImag[0] * bImag[0];
		imag[0] = workImag[0] * aReal[0] + workReal[0] * aImag[0] + workReal[0] * bImag[0] - workImag[0] * bReal[0];
		for (int k = 1; k < halfSize; k++)
		{
			// Computes X[k] = Z[k]·A[k] + conj(Z[halfSize − k])·B[k], written out in real and
			// imaginary parts.
			real[k] = workReal[k] * aReal[k] - workImag[k] * aImag[k] + workReal[halfSize - k] * bReal[k] + workImag[halfSize - k] * bImag[k];
			imag[k] = workImag[k] * aReal[k] + workReal[k] * aImag[k] + workReal[halfSize - k] * bImag[k] - workImag[halfSize - k] * bReal[k];
		}
		// The Nyquist bin is the real-part sum minus the imaginary-part sum of Z[0], and it is
		// purely real.
		real[halfSize] = workReal[0] - workImag[0];
		imag[halfSize] = 0.0;
	}

	public void InverseDoubled(double[] real, double[] imag, double[] output)
	{
		for (int k = 0; k < halfSize; k++)
		{
			// Rebuilds the packed spectrum Z[k] = X[k]·conj(A[k]) + conj(X[halfSize −
			// k])·conj(B[k]); this reads bin halfSize when k is 0.
			workReal[k] = real[k] * aReal[k] + imag[k] * aImag[k] + real[halfSize - k] * bReal[k] - imag[halfSize - k] * bImag[k];
			workImag[k] = imag[k] * aReal[k] - real[k] * aImag[k] - real[halfSize - k] * bImag[k] - imag[halfSize - k] * bReal[k];
		}
		int span = halfSize;
		int quarter = halfSize >> 1;
		int last = halfSize - 1;
		int stage = 0;
		for (; span >= 2; span >>= 1)
		{
			int half = span >> 1;
			double wReal = 1.0;
			double wImag = 0.0;
			double stepReal = cosTable[stage];
			double stepImag = sinTable[stage];
			stage++;
			for (int offset = 0; offset < half; offset++)
			{
				for (int top = offset; top < halfSize; top += span)
				{
					int bottom = top + half;
					double sumReal = workReal[top] + workReal[bottom];
					double sumImag = workImag[top] + workImag[bottom];
					double diffReal = workReal[top] - workReal[bottom];
					double diffImag = workImag[top] - workImag[bottom];
					workReal[bottom] = diffReal * wReal - diffImag * wImag;
					workImag[bottom] = diffImag * wReal + diffReal * wImag;
					workReal[top] = sumReal;
					workImag[top] = sumImag;
				}
				double nextReal = wReal * stepReal - wImag * stepImag;
				wImag = wImag * stepReal + wReal * stepImag;
				wReal = nextReal;
			}
		}
		int reversed = 0;
		for (int index = 0; index < last; index++)
		{
			if (index > reversed)
			{
				double tempReal = workReal[reversed];
				double tempImag = workImag[reversed];
				workReal[reversed] = workReal[index];
				workImag[reversed] = workImag[index];
				workReal[index] = tempReal;
				workImag[index] = tempImag;
			}
			int bit = quarter;
			while (reversed >= bit)
			{
				reversed -= bit;
				bit >>= 1;
			}
			reversed += bit;
		}
		int target = 0;
		for (int i = 0; i < halfSize; i++)
		{
			// Multiplies by 2 instead of dividing by halfSize, so the result is 2·halfSize (the
			// transform size) times that of InverseNormalized.
			output[target++] = workReal[i] * 2.0;
			output[target++] = workImag[i] * 2.0;
		}
	}

	public void InverseNormalized(double[] real, double[] imag, double[] output)
	{
		for (int k = 0; k < halfSize; k++)
		{
			workReal[k] = real[k] * aReal[k] + imag[k] * aImag[k] + real[halfSize - k] * bReal[k] - imag[halfSize - k] * bImag[k];
			workImag[k] = imag[k] * aReal[k] - real[k] * aImag[k] - real[halfSize - k] * bImag[k] - imag[halfSize - k] * bReal[k];
		}
		int span = halfSize;
		int quarter = halfSize >> 1;
		int last = halfSize - 1;
		int stage = 0;
		for (; span >= 2; span >>= 1)
		{
			int half = span >> 1;
			double wReal = 1.0;
			double wImag = 0.0;
			double stepReal = cosTable[stage];
			double stepImag = sinTable[stage];
			stage++;
			for (int offset = 0; offset < half; offset++)
			{
				for (int top = offset; top < halfSize; top += span)
				{
					int bottom = top + half;
					double sumReal = workReal[top] + workReal[bottom];
					double sumImag = workImag[top] + workImag[bottom];
					double diffReal = workReal[top] - workReal[bottom];
					double diffImag = workImag[top] - workImag[bottom];
					workReal[bottom] = diffReal * wReal - diffImag * wImag;
					workImag[bottom] = diffImag * wReal + diffReal * wImag;
					workReal[top] = sumReal;
					workImag[top] = sumImag;
				}
				double nextReal = wReal * stepReal - wImag * stepImag;
				wImag = wImag * stepReal + wReal * stepImag;
				wReal = nextReal;
			}
		}
		int reversed = 0;
		for (int index = 0; index < last; index++)
		{
			if (index > reversed)
			{
				double tempReal = workReal[reversed];
				double tempImag = workImag[reversed];
				workReal[reversed] = workReal[index];
				workImag[reversed] = workImag[index];
				workReal[index] = tempReal;
				workImag[index] = tempImag;
			}
			int bit = quarter;
			while (reversed >= bit)
			{
				reversed -= bit;
				bit >>= 1;
			}
			reversed += bit;
		}
		int target = 0;
		for (int i = 0; i < halfSize; i++)
		{
			// Divides by halfSize to undo the gain of the unnormalized complex inverse.
			output[target++] = workReal[i] / (double)halfSize;
			output[target++] = workImag[i] / (double)halfSize;
		}
	}

	public void Transform(double[] input, double[] workspace, double[] real, double[] imag)
	{
		// Forwards to the three-array Transform, so its result is identical.
		Transform(input, real, imag);
	}

	public void TransformAlt(double[] input, double[] workspace, double[] real, double[] imag)
	{
		Transform(input, real, imag);
	}

	public void InverseDoubled(double[] real, double[] imag, double[] output, double[] workspace)
	{
		InverseDoubled(real, imag, output);
	}

	public void InverseNormalized(double[] real, double[] imag, double[] output, double[] workspace)
	{
		InverseNormalized(real, imag, output);
	}
}
