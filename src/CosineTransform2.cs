using System;

internal sealed class CosineTransform2 : TransformBase, ITransform
{
	private readonly float[][] cosineTable;

	private readonly int size;

	public CosineTransform2(int numBasisFunctions)
	{
		size = numBasisFunctions;
		cosineTable = new float[numBasisFunctions][];
		double num = Math.PI / (double)(numBasisFunctions - 1);
		for (int i = 0; i < numBasisFunctions; i++)
		{
			cosineTable[i] = new float[numBasisFunctions];
			for (int j = 1; j < numBasisFunctions - 1; j++)
			{
				cosineTable[i][j] = 2f * (float)Math.Cos(num * (double)j * (double)i);
			}
		}
	}

	public int Length()
	{
		return size;
	}

	public void Forward(float[] values, float[] weights)
	{
		for (int i = 0; i < weights.Length; i++)
		{
			if (i % 2 == 0)
			{
				weights[i] = values[0] + values[values.Length - 1];
			}
			else
			{
				weights[i] = values[0] - values[values.Length - 1];
			}
			for (int j = 1; j < values.Length - 1; j++)
			{
				weights[i] += values[j] * cosineTable[i][j];
			}
		}
	}

	public void Inverse(float[] values, float[] weights)
	{
		float num = (float)Math.Sqrt(2.0);
		float num2 = 0.5f * (float)Math.Sqrt(1.0 / (double)(size - 1));
		float num3 = num2 * num;
		for (int i = 0; i < weights.Length; i++)
		{
			if (i % 2 == 0)
			{
				weights[i] = (values[0] + values[values.Length - 1]) * num;
			}
			else
			{
				weights[i] = (values[0] - values[values.Length - 1]) * num;
			}
			for (int j = 1; j < values.Length - 1; j++)
			{
				weights[i] += values[j] * cosineTable[i][j];
			}
			if (i > 0 && i < size - 1)
			{
				weights[i] *= num3;
			}
		}
		weights[0] *= num2;
		if (weights.Length >= size)
		{
			weights[size - 1] *= num2;
		}
	}

	public void ForwardAlt(float[] values, float[] weights)
	{
		for (int i = 0; i < weights.Length; i++)
		{
			if (i % 2 == 0)
			{
				weights[i] = values[0] + values[values.Length - 1];
			}
			else
			{
				weights[i] = values[0] - values[values.Length - 1];
			}
			for (int j = 1; j < values.Length - 1; j++)
			{
				weights[i] += values[j] * cosineTable[i][j];
			}
		}
	}

	public void InverseAlt(float[] values, float[] weights)
	{
		float num = (float)Math.Sqrt(2.0);
		float num2 = 0.5f * (float)Math.Sqrt(1.0 / (double)(size - 1));
		float num3 = num2 * num;
		for (int i = 0; i < weights.Length; i++)
		{
			if (i % 2 == 0)
			{
				weights[i] = (values[0] + values[values.Length - 1]) * num;
			}
			else
			{
				weights[i] = (values[0] - values[values.Length - 1]) * num;
			}
			for (int j = 1; j < values.Length - 1; j++)
			{
				weights[i] += values[j] * cosineTable[i][j];
			}
			if (i > 0 && i < size - 1)
			{
				weights[i] *= num3;
			}
		}
		weights[0] *= num2;
		if (weights.Length >= size)
		{
			weights[size - 1] *= num2;
		}
	}
}
