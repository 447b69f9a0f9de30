/*
 * Builds a TransferFunction from order + 1 coefficients made by ComputeCoefficient, passing them
 * reversed as the first array and in order as the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CoefficientFactory : DigitalFilter
{
    private static TransferFunction CreateTransferFunction(int order, double parameter)
    {
        // Select is lazy, so each ToArray below runs ComputeCoefficient again for every k.
        IEnumerable<double> coefficients = Enumerable.Range(0, order + 1).Select(k => ComputeCoefficient(k, order, parameter));
        return new TransferFunction(coefficients.Reverse().ToArray(), coefficients.ToArray());
    }

    private static double ComputeCoefficient(int k, int order, double parameter)
    {
        // For k = 0 every factor in the loop has equal numerator and denominator, so the product
        // stays 1 before the sign and binomial terms.
        double result = 1d;
        int i = 0;
        while (i <= order)
        {
            result *= (parameter - order + i) / (parameter - order + k + i);
            i++;
        }
        result *= Math.Pow(-1d, (double)k) * MathUtil.BinomialCoefficient(k, order);
        return result;
    }
}
