/*
 * Extension checks that classify a Features value by whether its namespace or alias starts with
 * one of several resolved prefix strings, or whether its tag equals a resolved name. Prefix
 * matching is ordinal and ignores case.
 */
#nullable enable
using System;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
internal static class FeatureFlags
{
    public static bool HasIdPrefix(this Features feature)
    {
        return StartsWithPrefix(feature, StringResolver.GetString(-1079669479));
    }

    public static bool HasSpecialPrefix(this Features feature)
    {
        if (StartsWithPrefix(feature, StringResolver.GetString(-1079669607)))
        {
            return true;
        }

        if (!StartsWithPrefix(feature, StringResolver.GetString(-1079669591)))
        {
            return false;
        }

        // Reached only when the second prefix matches; a value that also carries the prefix tested
        // by HasIdPrefix is excluded.
        return !StartsWithPrefix(feature, StringResolver.GetString(-1079669479));
    }

    public static bool HasValuePrefix(this Features feature)
    {
        return StartsWithPrefix(feature, StringResolver.GetString(-1079669570));
    }

    internal static bool HasExactName(this Features feature)
    {
        return feature.GetTag() == StringResolver.GetString(-1079669581);
    }

    private static bool StartsWithPrefix(this Features? feature, string prefix)
    {
        // The namespace is tested before the alias; a null namespace or null alias counts as no
        // match, and a null feature returns false.
        if (feature != null && feature.GetNamespace()?.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true)
        {
            return true;
        }

        if (feature == null)
        {
            return false;
        }

        return feature.GetAlias()?.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) == true;
    }
}
