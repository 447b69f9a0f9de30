/*
 * An adaptive filter: Update stores the sample in the buffer pua and computes the output. It then
 * adjusts each weight using the cubed error, normalised by the buffer's energy plus invQSqr.
 */
using System.Linq;

internal sealed class SmoothingFilter4 : AdaptiveFilterBase
{
	private readonly float lambda;

	private readonly float invQSqr;

	private readonly float initialP;

	public SmoothingFilter4(int N, float lambda = 0.75f, float invQSqr = 1f, float initialP = 0f)
		: base(N)
	{
		this.lambda = lambda;
		this.invQSqr = invQSqr;
		this.initialP = initialP;
	}

	public override float Update(float inSample, float expected)
	{
		int offset = pub;
		pua[offset + ptx] = inSample;
		float output = __ne2d1cbf0cbd496dcc0b88fa3(inSample);
		float error = expected - output;
		float norm = invQSqr + pua.Sum((float item) => item * item);
		for (int i = 0; i < ptx; i++)
		{
			// Each weight decays by (1 - initialP*lambda) and steps by
			// 4*lambda*error³*pua[offset]/norm, written to both ptw[i] and ptw[ptx+i]. With lambda
			// 0.75, error 1, sample 2 and norm 5, the step is 4*0.75*1*2/5 = 1.2.
			this.ptw[i] = this.ptw[ptx + i] = (1f - initialP * lambda) * this.ptw[i] + 4f * lambda * error * error * error * this.pua[offset] / norm;
			offset++;
		}
		return output;
	}
}
