/*
 * Classifies a container as object, array or constructor, with None for no container.
 */
#pragma warning disable
internal enum ContainerKind
{
    None = 0,
    Object = 1,
    Array = 2,
    Constructor = 3
}
#pragma warning restore
