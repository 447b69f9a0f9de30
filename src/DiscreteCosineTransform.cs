/*
 * Computes a fixed-length cosine transform as a dense matrix product: the constructor builds the
 * full length-by-length table once, and every Forward variant multiplies input by it. The table
 * entry at row k, column n is 2·cos((2k+1)(2n+1)·π/(4·length)), the DCT-IV kernel. Orthonormal
 * variants multiply by 0.5·sqrt(2/length), which turns each entry into sqrt(2/length)·cos(...).
 * For length 2, step is π/8, so entry [0][0] is 2·cos(π/8).
 */
using System;

/// <summary>
/// Cosine transform of fixed length using a precomputed coefficient table.
/// </summary>
internal sealed class DiscreteCosineTransform : TransformBase, ITransform
{
    private readonly float[][] _coefficients;
    private readonly int _length;

    public DiscreteCosineTransform(int length)
    {
        _length = length;
        _coefficients = new float[length][];
        double step = Math.PI / (length * 4);
        for (int k = 0; k < length; k++)
        {
            _coefficients[k] = new float[length];
            for (int n = 0; n < length; n++)
            {
                _coefficients[k][n] = 2f * (float)Math.Cos((2 * k + 1) * (2 * n + 1) * step);
            }
        }
    }

    /// <summary>
    /// Gets the transform length.
    /// </summary>
    public int Length()
    {
        return _length;
    }

    public void Forward(float[] input, float[] output)
    {
        Apply(input, output, false);
    }

    public void ForwardOrthonormal(float[] input, float[] output)
    {
        Apply(input, output, true);
    }

    public void ForwardDirect(float[] input, float[] output)
    {
        Apply(input, output, false);
    }

    public void ForwardDirectOrthonormal(float[] input, float[] output)
    {
        Apply(input, output, true);
    }

    /// <summary>
    /// Loops over the actual array lengths, so input or output longer than the transform length
    /// overruns the table rows or columns.
    /// </summary>
    private void Apply(float[] input, float[] output, bool orthonormal)
    {
        float scale = (float)(0.5 * Math.Sqrt(2.0 / _length));
        for (int k = 0; k < output.Length; k++)
        {
            output[k] = 0f;
            for (int n = 0; n < input.Length; n++)
            {
                output[k] += input[n] * _coefficients[k][n];
            }

            if (orthonormal)
            {
                output[k] *= scale;
            }
        }
    }
}
