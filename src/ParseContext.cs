/*
 * Immutable carrier pairing an element Type with a text label.
 */
using System;

internal readonly struct ParseContext
{
    public readonly Type ElementType;
    public readonly string Label;

    public ParseContext(Type elementType, string label)
    {
        ElementType = elementType;
        Label = label;
    }
}
