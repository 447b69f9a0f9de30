/*
 * Resolves a Type to its PropertyMapping.
 */
#pragma warning disable
internal interface ITypeResolver
{
    PropertyMapping ResolveType(global::System.Type type);
}
#pragma warning restore
