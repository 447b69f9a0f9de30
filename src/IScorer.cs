/// <summary>
/// Scores items of T against a baseline value; contravariant in T.
/// </summary>
internal interface IScorer<in T>
{
    double Baseline();
    double Evaluate(T item);
}
