/// <summary>
/// Base for comparing two Item2 values under a shared MatchContext; the two-argument overload
/// passes a null ErrorPolicy.
/// </summary>
internal abstract class ItemMatcher
{
    internal MatchContext Context;

    public ItemMatcher(MatchContext context)
    {
        Context = context;
    }

    public abstract bool Matches(Item2 left, Item2 right, ErrorPolicy policy);

    public bool Matches(Item2 left, Item2 right)
    {
        return Matches(left, right, null);
    }
}
