/*
 * Exception that carries a source name and a numeric position alongside its message. Every Create
 * overload ends in the cursor-based one. It formats the message with the cursor and source, and
 * takes the position from the cursor only while the cursor reports more input; otherwise both
 * numbers are 0.
 */
using System;

#nullable enable

[Serializable]
internal sealed class LocatedException : FormattedException
{
    private readonly int line;
    private readonly int column;
    private readonly string? source;

    public LocatedException(string message, string source, int line, int column, Exception? exception)
        : base(message, exception)
    {
        this.source = source;
        this.line = line;
        this.column = column;
    }

    public int Line()
    {
        return line;
    }

    public int Column()
    {
        return column;
    }

    /// <summary>
    /// Declared with new, so this hides Exception.Source rather than overriding it. Code holding
    /// the object as a plain Exception sees the base property instead.
    /// </summary>
    public new string? Source => source;

    internal static LocatedException Create(JsonInput input, string message)
    {
        return Create(input, message, null);
    }

    internal static LocatedException Create(JsonInput input, string message, Exception? exception)
    {
        // If the input does not implement ICursorState, the cast yields null and the position
        // falls back to 0 and 0.
        return Create(input as ICursorState, input.SourceName, message, exception);
    }

    internal static LocatedException Create(ICursorState? cursor, string source, string message, Exception? exception)
    {
        message = FormatHelper.FormatMessage(cursor, source, message);
        int line, column;
        // The line value comes from GetOffset and the column value from GetLength.
        if (cursor != null && cursor.HasMore())
        {
            line = cursor.GetOffset();
            column = cursor.GetLength();
        }
        else
        {
            line = 0;
            column = 0;
        }
        return new LocatedException(message, source, line, column, exception);
    }
}
