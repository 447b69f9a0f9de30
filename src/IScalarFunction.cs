/// <summary>
/// Scalar mapping with forward, parameterized forward, inverse and offset operations, plus reversed
/// and terminal flags.
/// </summary>
internal interface IScalarFunction
{
    bool IsReversed();
    bool IsTerminal();
    double Inverse(double value);
    double Offset(double value);
    double Transform(double value);
    double Transform(double value, double parameter);
}
