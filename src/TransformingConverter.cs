/// <summary>
/// Overwrites each value of the first series in place with the output of a ReciprocalSequence built
/// with 9; other series in syms are untouched.
/// </summary>
internal sealed class TransformingConverter : IBulkProcessor
{
	private readonly ReciprocalSequence sequence;

	public TransformingConverter()
	{
		sequence = new ReciprocalSequence(9);
	}

	public void Process(ActionRequest owner, DataSeries2[] syms)
	{
		DataSeries2 sym = syms[0];
		for (int i = 0; i < sym.GetLength(); i++)
		{
			((DataSeries)sym)[i] = sequence.__ne2d1cbf0cbd496dcc0b88fa3(sym[i]);
		}
	}
}
