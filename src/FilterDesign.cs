using System;
using System.Linq;
using System.Numerics;

/// <summary>
/// Helpers that move between linear-prediction coefficients, cepstral coefficients and
/// line-spectral phases; every method writes into caller-supplied arrays.
/// </summary>
static class FilterDesign
{
	// Source: https://en.wikipedia.org/wiki/Levinson%E2%80%93Durbin_recursion#Algorithm_details
	public static float SolveLinearPredictor(float[] r, float[] plp, int p, int nt)
	{
		plp[0] = 1;
		float a_v = r[nt];

		for (int i = 1; i <= p; i++)
		{
			float k_v = 0.0f;
			for (int j = 0; j < i; j++)
			{
				k_v = k_v - (plp[j] * r[nt + i - j]);
			}

			k_v = k_v / a_v;

			// Updates the pair j and i-j together from the old values, so tm holds one side before
			// the other is overwritten; when j equals i-j both writes land on the same slot.
			for (int j = 0; j <= i / 2; j++)
			{
				float tm = plp[i - j] + (k_v * plp[j]);
				plp[j] = plp[j] + (k_v * plp[i - j]);
				plp[i - j] = tm;
			}

			// Each stage shrinks the error by (1-k^2); |k| near 1 drives it toward zero and the
			// next division blows up.
			a_v = a_v * (1 - (k_v * k_v));
		}
		return a_v;
	}

	/** ExpandLogSeries(): converts LP coefficients to cepstral coefficients
	 */
	public static void ExpandLogSeries(float[] plp, float A, float[] cep)
	{
		int q = cep.Length;
		int p = plp.Length;
		//    initialization
		cep[0] = (float)Math.Log(A);

		// The first loop stops at min(q,p); with q <= p the second loop does not run.
		for (int n = 1; n < Math.Min(q, p); n++)
		{
			// go as far as possible without requiring more LP coeff's
			float sum = 0.0f;
			for (int m = 1; m < n; m++)
				sum = sum + m * cep[m] * plp[n - m];

			cep[n] = -plp[n] - sum / n;
			/* the sum above is assumed to be zero when the upper limit of
			 * the sum is less than the lower limit */
		}

		// Beyond the LP order the recursion uses only earlier cepstra, so any q larger than p is
		// allowed.
		for (int n = p; n < q; n++)
		{
			//  allow q > p
			float sum = 0.0f;
			for (int m = 1; m < p; m++)
				sum = sum + (n - m) * cep[n - m] * plp[m];

			cep[n] = -sum / n;
		}
	}


	/// <summary>
	/// Inverse of ExpandLogSeries: rebuilds plp[1..] from cep and returns the gain as exp(cep[0]).
	/// cep must be at least as long as plp.
	/// </summary>
	public static float ComputeDenominatorGain(float[] cep, float[] plp)
	{
		int p = plp.Length;
		// initialization
		plp[0] = 1;

		for (int n = 1; n < p; n++)
		{
			//   go as far as possible without requiring more cep coeff's
			float sum = 0.0f;
			for (int m = 1; m < n; m++)
				sum = sum + (m * cep[m] * plp[n - m]);

			plp[n] = -cep[n] - sum/n; //  a sum from 1 to 0 is zero
		}

		return (float)Math.Exp(cep[0]);
	}

	/// <summary>
	/// Worked example: r = 2500 gives 2 + 2500/1000 = 4, using integer division.
	/// </summary>
	public static int EstimateBlockSize(int r)
	{
		int i = 2;
		int pl = r;
		int p = i + pl / 1000;
		return p;
	}

	/// <summary>
	/// Normalizes x in place so x[0] is 1, which changes the caller's array. Builds difference and
	/// sum polynomials of length x.Length+1, finds their roots and keeps only positive phases,
	/// sorted. y must have room for every positive phase of both sets.
	/// </summary>
	public static void FindPolynomialRoots(float[] x, float[] y)
	{
		float gain = x[0];
		if (Math.Abs(gain - 1f) > 1e-10)
		{
			for (var j = 0; j < x.Length; j++)
				x[j] /= gain;
		}

		var diff = new float[x.Length + 1];
		var sum = new float[x.Length + 1];
		sum[0] = 1f;
		diff[0] = 1f;
		for (var n = 1; n < diff.Length - 1; n++)
		{
			diff[n] = x[n] - x[diff.Length - n - 1];
			sum[n] = x[n] + x[diff.Length - n - 1];
		}
		diff[diff.Length - 1] = -1f;
		sum[sum.Length - 1] = 1f;

		var polesPhases = MathUtil.FindRoots(ArrayCopier.ToDouble(diff), 25000).Select(c => c.Phase).ToArray();
		var zeroesPhases = MathUtil.FindRoots(ArrayCopier.ToDouble(sum), 25000).Select(c => c.Phase).ToArray();

		Array.Sort(polesPhases);
		Array.Sort(zeroesPhases);

		var i = 0;
		for (var j = 0; j < zeroesPhases.Length; j++)
			if (zeroesPhases[j] > 0) y[i++] = (float)zeroesPhases[j];

		for (var j = 0; j < polesPhases.Length; j++)
			if (polesPhases[j] > 0) y[i++] = (float)polesPhases[j];

		Array.Sort(y);
	}

	/// <summary>
	/// Rebuilds a polynomial from sorted phases: each phase contributes a conjugate root pair to
	/// one of two products, and y receives half the sum of their real parts.
	/// </summary>
	public static void ComputeFrequencyResponse(float[] x, float[] y)
	{
        var N = x.Length - 1;
        var half = N / 2;

		var Nout = N;
		var Npo = Nout + 2 * (Nout % 2);

		var oddsP = new Complex[Nout];
		var evensP = new Complex[Npo];
		var indPi = 0;
		var i = 0;
		for (; i < half; ++i)
		{
			evensP[i] = new Complex(Math.Cos(x[indPi]), Math.Sin(x[indPi]));
			oddsP[i] = new Complex(Math.Cos(x[indPi + 1]), Math.Sin(x[indPi + 1]));
			indPi += 2;
		}

		var indN = 0;
		for (; i < 2 * half; ++i)
		{
			evensP[i] = new Complex(Math.Cos(x[indN]), Math.Sin(-x[indN]));
			oddsP[i] = new Complex(Math.Cos(x[indN + 1]), Math.Sin(-x[indN + 1]));
			indN += 2;
		}
		// For odd N the last phase supplies the extra conjugate pair, so evensP needs length N+2.
		if (N % 2 == 1)
		{
			evensP[N] = new Complex(Math.Cos(x[N - 1]), Math.Sin(x[N - 1]));
			evensP[N + 1] = new Complex(Math.Cos(x[N - 1]), Math.Sin(-x[N - 1]));
		}

		var Osignal = new ComplexVector(1, TransferFunction.ExpandRoots(oddsP), null, false);
		var Esignal = new ComplexVector(1, TransferFunction.ExpandRoots(evensP), null, false);

		// Odd order multiplies by (1 - z^-2); even order multiplies the two products by (1 - z^-1)
		// and (1 + z^-1).
		if (N % 2 == 1)
		{
			Osignal = SignalOperations.CombineVectors(Osignal, new ComplexVector(1, new double[] { 1, 0, -1 }, null, false));
		}
		else
		{
			Osignal = SignalOperations.CombineVectors(Osignal, new ComplexVector(1, new double[] { 1, -1 }, null, false));
			Esignal = SignalOperations.CombineVectors(Esignal, new ComplexVector(1, new double[] { 1, 1 }, null, false));
		}

		for (i = 0; i < y.Length; i++)
			y[i] = (float)(0.5 * (Osignal.GetReal()[i] + Esignal.GetReal()[i]));
	}
}
