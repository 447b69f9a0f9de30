/*
 * Builds an assembly's display string from its simple name and module version id, returning null
 * if either is blank and the id alone when it starts with '@'.
 */
using System.Reflection;

internal static class AssemblyHelper
{
    internal static string AssemblyDisplayName(Assembly assembly)
    {
        if (assembly is null)
        {
            return null;
        }

        var assemblyName = assembly.GetName().Name;
        var mvid = AssemblyVersions.GetModuleVersionId(assembly);
        if (string.IsNullOrWhiteSpace(assemblyName) || string.IsNullOrWhiteSpace(mvid))
        {
            return null;
        }

        if (KeyValueHelper.StartsWith(mvid, '@'))
        {
            return mvid;
        }

        return assemblyName + StringResolver.GetString(-1079696480) + mvid;
    }
}
