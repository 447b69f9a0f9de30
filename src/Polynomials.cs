using System;

internal static class Polynomials
    {
    public static Integrator2 CreateIntegrator(Int32 parDataChunk, Int32 parOverlapChunk) => new Integrator2(parDataChunk, parOverlapChunk);

    public static Integrator2 CreateIntegratorForDegree(Int32 parDegree)
        {
        // The point count is always odd and the second argument is the centre index. Degree 1 or 2
        // gives 3 points with centre 1, and degree 3 gives 5 points with centre 2.
        Int32 aPoints = parDegree + (NumberMath.IsEven(parDegree) ? 1 : 2);
        return new Integrator2(aPoints, aPoints / 2);
        }

    /// <summary>
    /// This returns the value of the order-parOrder derivative at parX, through EvaluateDerivative.
    /// </summary>
    public static Double Integrate(Func<Double, Double> parValue, Double parX, Int32 parOrder) => CreateIntegratorForDegree(parOrder).EvaluateDerivative(parValue, parX, parOrder, null);

    public static Func<Double, Double> Differentiate(Func<Double, Double> parValue, Int32 parOrder) => CreateIntegratorForDegree(parOrder).Derivative(parValue, parOrder);

    public static Double IntegrateOnce(Func<Double, Double> parValue, Double parX) => CreateIntegratorForDegree(1).EvaluateDerivative(parValue, parX, 1, null);

    public static Func<Double, Double> FirstDerivative(Func<Double, Double> parValue) => CreateIntegratorForDegree(1).Derivative(parValue, 1);

    public static Double EvaluateSecondDerivative(Func<Double, Double> parValue, Double parX) => CreateIntegratorForDegree(2).EvaluateDerivative(parValue, parX, 2, null);

    public static Func<Double, Double> SecondDerivative(Func<Double, Double> parValue) => CreateIntegratorForDegree(2).Derivative(parValue, 2);

    /// <summary>
    /// parVariable indexes parPoint and picks which coordinate the derivative is taken along.
    /// </summary>
    public static Double EvaluatePartialDerivative(Func<Double[], Double> parValue, Double[] parPoint, Int32 parVariable, Int32 parOrder) => CreateIntegratorForDegree(parOrder).EvaluatePartialDerivative(parValue, parPoint, parVariable, parOrder, null);

    public static Func<Double[], Double> PartialDerivativeFunction(Func<Double[], Double> parValue, Int32 parVariable, Int32 parOrder) => CreateIntegratorForDegree(parOrder).PartialDerivative(parValue, parVariable, parOrder);

    public static Double EvaluateFirstPartial(Func<Double[], Double> parValue, Double[] parPoint, Int32 parVariable) => EvaluatePartialDerivative(parValue, parPoint, parVariable, 1);

    public static Func<Double[], Double> FirstPartialDerivative(Func<Double[], Double> parValue, Int32 parVariable) => PartialDerivativeFunction(parValue, parVariable, 1);

    public static Double EvaluateSurfaceDerivative(Func<Double, Double, Double> parValue, Double parX, Double parY, Int32 parVariable, Int32 parOrder)
        {
        // The two-argument function is wrapped as an array function, so parVariable 0 means x and
        // 1 means y.
        return CreateIntegratorForDegree(parOrder).EvaluatePartialDerivative(v => parValue(v[0], v[1]), new[] { parX, parY }, parVariable, parOrder, null);
        }

    public static Func<Double, Double, Double> SurfaceDerivative(Func<Double, Double, Double> parValue, Int32 parVariable, Int32 parOrder)
        {
        Func<Double[], Double> aDerivative = CreateIntegratorForDegree(parOrder).PartialDerivative(v => parValue(v[0], v[1]), parVariable, parOrder);
        // Each call allocates a fresh two-element array for the wrapped derivative.
        return (x, y) => aDerivative(new[] { x, y });
        }

    public static Double EvaluateFirstSurfaceDerivative(Func<Double, Double, Double> parValue, Double parX, Double parY, Int32 parVariable) => EvaluateSurfaceDerivative(parValue, parX, parY, parVariable, 1);

    public static Func<Double, Double, Double> FirstSurfaceDerivative(Func<Double, Double, Double> parValue, Int32 parVariable) => SurfaceDerivative(parValue, parVariable, 1);
    }
