using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

internal sealed class RunningMedian : IChainTransformer, IScalable
{
	private readonly int windowSize;

	private int position;

	private readonly float[] window;

	private readonly float[] sorted;

	public RunningMedian(int order = 9)
	{
		Guard.nmg(order, StringResolver.GetString(-1079720901));
		windowSize = order;
		window = new float[GetWindowSize()];
		sorted = new float[GetWindowSize()];
		position = GetWindowSize() / 2;
	}

	public int GetWindowSize()
	{
		return this.windowSize;
	}

	/// <summary>
	/// Output is aligned with the input: the first half window is only fed in, so result[k] is the
	/// median centred on sample k. With order 9 that is 4 samples primed, and 4 zero samples flush
	/// the tail. Input must hold at least half a window.
	/// </summary>
	public DataSeries Execute(DataSeries Input, ApplyMode mode = default)
	{
		float[] audioData = Input.GetValues();
		float[] result = new float[audioData.Length];
		int i = 0;
		int k = 0;
		for (i = 0; i < GetWindowSize() / 2; i++)
		{
			Scale(audioData[i]);
		}
		while (k < audioData.Length - GetWindowSize() / 2)
		{
			result[k] = Scale(audioData[i]);
			k++;
			i++;
		}
		i = 0;
		while (i < GetWindowSize() / 2)
		{
			result[k] = Scale(0f);
			i++;
			k++;
		}
		return new DataSeries(Input.GetDimension(), result, isEndOfFrame: false);
	}

	/// <summary>
	/// The window is circular. QuickSelect reorders only the sorted copy, so the window keeps its
	/// arrival order.
	/// </summary>
	public float Scale(float Input)
	{
		if (position == window.Length)
		{
			position = 0;
		}
		window[position] = Input;
		ArrayCopier.sox(window, sorted, window.Length);
		float result = MathUtil.QuickSelect(sorted, GetWindowSize() / 2, 0, GetWindowSize() - 1);
		position++;
		return result;
	}

	public void Reset()
	{
		position = GetWindowSize() / 2;
		for (int i = 0; i < window.Length; i++)
		{
			window[i] = 0f;
		}
	}
}
