/*
 * Serializer-context settings: an enabled switch, read-only and ordered flags, the member kinds
 * that apply, and getters for the callbacks that handle changes, actions, item predicates and
 * filters, naming, values, name resolution and member matching.
 */
#pragma warning disable
internal interface IPolicyHost : ISerializerContext
{
    bool IsEnabled();

    ChangeHandler GetChangeHandler();

    ActionHandler2 GetActionHandler();

    ItemPredicate GetItemPredicate();

    MemberNamingPolicy GetNamingPolicy();

    ItemFilter GetItemFilter();

    ValueHandler GetValueHandler();

    NameResolver GetNameResolver();

    bool UsesDefaults();

    Matcher MemberMatcher
    {
        get;
    }

    bool IsReadOnly();

    bool IsOrdered();

    /// <summary>
    /// MemberKinds is a flag set, so Properties | Fields (3) covers both.
    /// </summary>
    MemberKinds GetMemberKinds();
}
#pragma warning restore
