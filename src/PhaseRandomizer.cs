using System;

internal sealed class PhaseRandomizer : PhaseVocoder
{
	private readonly Random random = new Random();

	public PhaseRandomizer(double pow, int order, int size = 0)
		: base(pow, order, size)
	{
	}

	protected override void __n09ba9128026df5707276adca()
	{
		// Only the magnitude is kept, and each bin from 1 to N/2 gets a uniform random phase. The
		// DC bin 0 is left unchanged.
		for (int i = 1; i <= WindowSize / 2; i++)
		{
			double num = Math.Sqrt(FrameReal[i] * FrameReal[i] + FrameImag[i] * FrameImag[i]);
			double num2 = Math.PI * 2.0 * random.NextDouble();
			FrameReal[i] = (float)(num * Math.Cos(num2));
			FrameImag[i] = (float)(num * Math.Sin(num2));
		}
	}

	/// <summary>
	/// Empty on purpose: the random generator carries on across resets.
	/// </summary>
	public override void Reset()
	{
	}
}
