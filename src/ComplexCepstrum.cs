using System;

internal sealed class ComplexCepstrum : ITransform
{
	private readonly int length;

	private readonly FftEngine2 fft;

	private readonly double logBase;

	private readonly float[] real;

	private readonly float[] imag;

	private readonly double[] phase;

	public int Length()
	{
		return length;
	}

	public ComplexCepstrum(int M, int nFFT = 0, double PSF_Power_Value = Math.E)
	{
		length = M;
		// An FFT size below M is raised to the next power of two. For example, M = 1000 with nFFT
		// = 0 gives 1024. A larger nFFT is used as given.
		if (M > nFFT)
		{
			nFFT = MathUtil.NextPowerOfTwo(M);
		}
		fft = new FftEngine2(nFFT);
		logBase = PSF_Power_Value;
		real = new float[nFFT];
		imag = new float[nFFT];
		phase = new double[nFFT];
	}

	public double ComputeComplexCepstrum(float[] Audio_in, float[] Audio_out, bool normalize)
	{
		Array.Clear(real, 0, real.Length);
		Array.Clear(imag, 0, imag.Length);
		// Input longer than the FFT size overruns the buffers. Shorter input is zero-padded by the
		// clears above.
		ArrayCopier.sox(Audio_in, real, Audio_in.Length);
		fft.sfk(real, imag);
		double num = 0.0;
		phase[0] = 0.0;
		double b = Math.Atan2(imag[0], real[0]);
		// Phase unwrapping: each jump beyond ±π between neighbouring bins shifts all later bins by
		// 2π, so the phase becomes continuous.
		for (int i = 1; i < phase.Length; i++)
		{
			double num2 = Math.Atan2(imag[i], real[i]);
			double num3 = num2 - b;
			if (num3 > Math.PI)
			{
				num -= Math.PI * 2.0;
			}
			else if (num3 < -Math.PI)
			{
				num += Math.PI * 2.0;
			}
			phase[i] = num2 + num;
			b = num2;
		}
		int num4 = real.Length / 2;
		// The linear phase is removed so the unwrapped phase at bin N/2 lands near zero. For
		// example, phase[N/2] = 6.1 gives round(1.94) = 2, and 2π·j/(N/2) is subtracted. The count
		// is returned so the inverse can restore it.
		double num5 = Math.Round(phase[num4] / Math.PI);
		for (int j = 0; j < real.Length; j++)
		{
			phase[j] -= Math.PI * num5 * (double)j / (double)num4;
			double num6 = Math.Sqrt(real[j] * real[j] + imag[j] * imag[j]);
			// The tiny offset keeps the log finite for empty bins.
			real[j] = (float)Math.Log(num6 + 1.401298464324817E-45, logBase);
			imag[j] = (float)phase[j];
		}
		fft.sfl(real, imag);
		ArrayCopier.sox(real, Audio_out, Length());
		if (normalize)
		{
			for (int k = 0; k < Audio_out.Length; k++)
			{
				Audio_out[k] /= fft.Length();
			}
		}
		return num5;
	}

	public void InverseComplexCepstrum(float[] Audio_in, float[] Audio_out, bool normalize, double pitch_shift)
	{
		Array.Clear(real, 0, real.Length);
		Array.Clear(imag, 0, imag.Length);
		ArrayCopier.sox(Audio_in, real, Audio_in.Length);
		fft.sfk(real, imag);
		int num = real.Length / 2;
		for (int i = 0; i < real.Length; i++)
		{
			float num2 = real[i];
			// Passing the value returned by ComputeComplexCepstrum as pitch_shift puts back the
			// linear phase removed there.
			double num3 = imag[i] + Math.PI * pitch_shift * (double)i / (double)num;
			real[i] = (float)(Math.Pow(logBase, num2) * Math.Cos(num3));
			imag[i] = (float)(Math.Pow(logBase, num2) * Math.Sin(num3));
		}
		fft.sfl(real, imag);
		ArrayCopier.sox(real, Audio_out, Audio_out.Length);
		if (normalize)
		{
			for (int j = 0; j < Audio_out.Length; j++)
			{
				Audio_out[j] /= fft.Length();
			}
		}
	}

	public void ComputeRealCepstrum(float[] Audio_in, float[] Audio_out, bool normalize)
	{
		Array.Clear(real, 0, real.Length);
		Array.Clear(imag, 0, imag.Length);
		ArrayCopier.sox(Audio_in, real, Audio_in.Length);
		fft.sfk(real, imag);
		for (int i = 0; i < real.Length; i++)
		{
			double num = Math.Sqrt(real[i] * real[i] + imag[i] * imag[i]);
			real[i] = (float)Math.Log(num + 1.401298464324817E-45, logBase);
			imag[i] = 0f;
		}
		fft.sfl(real, imag);
		ArrayCopier.sox(real, Audio_out, Length());
		if (normalize)
		{
			for (int j = 0; j < Audio_out.Length; j++)
			{
				Audio_out[j] /= fft.Length();
			}
		}
	}

	public void ComputePowerCepstrum(float[] Audio_in, float[] Audio_out, bool normalize)
	{
		ComputeRealCepstrum(Audio_in, Audio_out, normalize);
		for (int i = 0; i < Audio_out.Length; i++)
		{
			float num = 4f * Audio_out[i] * Audio_out[i];
			Audio_out[i] = num;
		}
	}

	public void ComputeReflectionError(float[] Audio_in, float[] Audio_out, bool normalize)
	{
		ComputeComplexCepstrum(Audio_in, Audio_out, normalize);
		// The internal real buffer is reused as a copy of the output, so the comparison is against
		// the time-reversed cepstrum.
		ArrayCopier.sox(Audio_out, real, Audio_out.Length);
		for (int i = 0; i < Audio_out.Length; i++)
		{
			float num = Audio_out[i] - real[Audio_out.Length - 1 - i];
			Audio_out[i] = num * num;
		}
	}

	public void Forward(float[] Audio_in, float[] Audio_out)
	{
		ComputeComplexCepstrum(Audio_in, Audio_out, normalize: false);
	}

	public void __nccf637e53001a3136aada483(float[] Audio_in, float[] Audio_out)
	{
		ComputeComplexCepstrum(Audio_in, Audio_out, normalize: true);
	}

	public void Inverse(float[] Audio_in, float[] Audio_out)
	{
		InverseComplexCepstrum(Audio_in, Audio_out, normalize: false, 0.0);
	}

	public void InverseNormalized(float[] Audio_in, float[] Audio_out)
	{
		InverseComplexCepstrum(Audio_in, Audio_out, normalize: true, 0.0);
	}
}
