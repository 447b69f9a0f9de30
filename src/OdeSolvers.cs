using MathNet.Numerics.LinearAlgebra;
using System;

internal static class OdeSolvers
{
    public static double IntegrateScalar(Func<double, double> f, double a, double b, double eps, int iterLimit)
    {
        IMeasurementSource fClosed = FunctionAdapter.FromScalar(f);
        return ScalarSolver.Solve(fClosed, a, b, eps, iterLimit, 10, 2.0, 2.0).ToDouble();
    }

    public static Vector<double> SolveVectorStep(Func<Vector<double>, double> f, Vector<double> xt, double h, int iterLimit)
    {
        IVectorTransform fClosed = FunctionAdapter.FromFunction(f);
        return StepSolver.Solve(fClosed, xt, h, iterLimit).ToVector();
    }

    public static Vector<double> SolveAdaptive(Func<Vector<double>, double> f, Vector<double> x, Vector<double> xt, Vector<double> a, double tolFunEval, double tolVarEval, double tolGradEval, int iterLimit)
    {
        BoundedFunction bounded = new BoundedFunction(FunctionAdapter.FromFunction(f), x, xt, 1e-5, 1e-8);
        IterativeSolver solver = new IterativeSolver(tolFunEval, tolVarEval, tolGradEval, iterLimit);
        return solver.Minimize(bounded, x, xt, a).ToVector();
    }

    public static Vector<double> SolveSystem(Func<Vector<double>, double> f, Func<Vector<double>, Vector<double>> fPrime, Vector<double> x, double tolFunEval, double tolVarEval, double tolGradEval, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromGradient(f, fPrime);
        GradientSolver solver = new GradientSolver(tolFunEval, tolVarEval, tolGradEval, iterLimit);
        return solver.Solve(fClosed, x).ToVector();
    }

    public static Vector<double> SolveSystem(Func<Vector<double>, (double, Vector<double>)> f, Vector<double> x, double tolFunEval, double tolVarEval, double tolGradEval, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromGradient(f);
        GradientSolver solver = new GradientSolver(tolFunEval, tolVarEval, tolGradEval, iterLimit);
        return solver.Solve(fClosed, x).ToVector();
    }

    public static Vector<double> SolveIterative(Func<Vector<double>, double> f, Func<Vector<double>, Vector<double>> fPrime, Vector<double> x, Vector<double> xt, Vector<double> a, double tolFunEval, double tolVarEval, double tolGradEval, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromGradient(f, fPrime);
        IterativeSolver solver = new IterativeSolver(tolFunEval, tolVarEval, tolGradEval, iterLimit);
        return solver.Minimize(fClosed, x, xt, a).ToVector();
    }

    public static Vector<double> SolveIterative(Func<Vector<double>, (double, Vector<double>)> f, Vector<double> x, Vector<double> xt, Vector<double> a, double tolFunEval, double tolVarEval, double tolGradEval, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromGradient(f);
        IterativeSolver solver = new IterativeSolver(tolFunEval, tolVarEval, tolGradEval, iterLimit);
        return solver.Minimize(fClosed, x, xt, a).ToVector();
    }

    public static Vector<double> SolveWithJacobian(Func<Vector<double>, double> f, Func<Vector<double>, Vector<double>> fPrime, Func<Vector<double>, Matrix<double>> hess, Vector<double> x, double h, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromHessian(f, fPrime, hess);
        return NewtonSolver.Solve(fClosed, x, h, iterLimit, false).ToVector();
    }

    public static Vector<double> SolveWithJacobian(Func<Vector<double>, (double, Vector<double>, Matrix<double>)> f, Vector<double> x, double h, int iterLimit)
    {
        var fClosed = FunctionAdapter.FromHessian(f);
        return NewtonSolver.Solve(fClosed, x, h, iterLimit, false).ToVector();
    }

    sealed class VectorFunc5Adapter
    {
        public Func<double, double, double, double, double, double> evaluator;
        internal double Evaluate(Vector<double> x) => evaluator(x[0], x[1], x[2], x[3], x[4]);
    }
    sealed class VectorFunc3Adapter
    {
        public Func<double, double, double, double> evaluator;
        internal double Evaluate(Vector<double> x) => evaluator(x[0], x[1], x[2]);
    }
    sealed class VectorFunc1Adapter
    {
        public Func<double, double> evaluator;
        internal double Evaluate(Vector<double> x) => evaluator(x[0]);
    }
    sealed class VectorFunc4Adapter
    {
        public Func<double, double, double, double, double> evaluator;
        internal double Evaluate(Vector<double> x) => evaluator(x[0], x[1], x[2], x[3]);
    }
    sealed class VectorFunc2Adapter
    {
        public Func<double, double, double> evaluator;
        internal double Evaluate(Vector<double> x) => evaluator(x[0], x[1]);
    }
}
