/*
 * Policy contract: allow or deny names, check flags, describe itself.
 */
#pragma warning disable
internal interface IAccessPolicy
{
    void Allow(string name);

    void Deny(string name);

    bool Permits(AccessFlags flags);

    string Describe();
}
#pragma warning restore
