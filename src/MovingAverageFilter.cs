/// <summary>
/// Smooths a series over a sliding window of interval samples held in a ring buffer. Each Scale
/// call pulls the sample stored by the previous call toward the window mean, by an amount set by
/// comparing the window variance with the threshold. The buffer keeps its state across Execute
/// calls until Reset.
/// </summary>
internal sealed class MovingAverageFilter : IChainTransformer, IScalable {
	public MovingAverageFilter(int interval = 3, double threshold = 0.0) {
		Guard.NotNegative(interval, StringResolver.GetString(-1079720901));
		this.interval = interval;
		this.threshold = threshold;
		this.buffer = new float[this.interval];

		this.position = this.interval / 2;
	}
	private int position;
	private readonly float[] buffer;
	private readonly int interval;
	private readonly double threshold;

	public DataSeries Execute(DataSeries data, ApplyMode mode = default(ApplyMode)) {
		var array = new float[data.GetLength()];
		int i = 0, j = 0;

		// The first interval/2 samples only fill the window and their results are dropped. The
		// trailing zeros keep the output as long as the input: 10 samples with interval 3 give 1
		// dropped, 9 results and 1 flush.
		for (i = 0; i < this.interval / 2; i++) {
			this.Scale(data[i]);
		}
		for (; j < data.GetLength() - this.interval / 2;) {
			array[j] = this.Scale(data[i]);
			j++;
			i++;
		}
		for (i = 0; i < this.interval / 2;) {
			array[j] = this.Scale(0);
			i++;
			j++;
		}
		return new DataSeries(data.GetDimension(), array, false);
	}

	public float Scale(float value) {
		if (this.position == this.buffer.Length) {
			this.position = 0;
		}

		this.buffer[this.position] = value;
		//平均
		float sum = 0;
		for (int i = 0; i < this.interval; i++) {
			sum += this.buffer[i];
		}
		sum /= this.interval;

		//分散
		float a = 0;
		for (int i = 0; i < this.interval; i++) {
			a += (this.buffer[i] * this.buffer[i]);
		}
		a /= this.interval;
		a -= (sum * sum);

		float output = this.position > 0 ? this.buffer[this.position - 1] : this.buffer[this.interval - 1];
		this.position++;

		// Variance below threshold gives the mean, and zero variance with a threshold of 0 or less
		// gives the prior sample. Otherwise the result sits between them: window 2, 4, 6 with
		// prior sample 6 and threshold 1 has mean 4 and variance 2.667, giving 4 + 2 × 0.625 =
		// 5.25.
		return !(a < this.threshold) ? (a == 0 ? output : (float) (sum + (output - sum) * (1.0 - (this.threshold / a)))) : sum;
	}
	public void Reset() {
		this.position = this.interval / 2;

		for (int i = 0; i < this.buffer.Length; i++) {
			this.buffer[i] = 0;
		}
	}
}
