/*
 * Pairs each member name of an enum type with its value cast to int.
 */
using System;
using System.Collections.Generic;
using System.Linq;

static class EnumLookup
{
    public static IEnumerable<(string, int)> EnumNamesWithValues(Type type)
    {
        return Enum.GetNames(type).Select(name => (name, (int)Enum.Parse(type, name)));
    }
}
