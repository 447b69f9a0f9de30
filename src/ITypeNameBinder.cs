/*
 * Maps a Type to its assembly and type names, and back again.
 */
#pragma warning disable
internal interface ITypeNameBinder
{
    global::System.Type BindToType(string assemblyName, string typeName);

    void BindToName(global::System.Type serializedType, out string assemblyName, out string typeName);
}
#pragma warning restore
