/*
 * Read-only view of a text scanner's state: position, current and previous characters, quoting,
 * delimiter, buffers, culture, options and validity flags, plus Reset.
 */
using System.Globalization;

internal interface ITextScanner
{
    int Position();
    Destination Options();
    string Text();
    char Current();
    char Previous();
    StringOptions Buffer();
    InvalidCharMode CharMode();
    char[] Chars();
    char Delimiter();
    string Source();
    bool IsQuoted();
    MatchPredicate Info();
    CultureInfo Culture();
    bool IsWhitespace();
    char QuoteChar();
    bool IsEmpty();
    bool HasMore();
    bool IsValid();
    MemberKinds Number();
    bool IsOpen();
    bool IsClosed();
    void Reset();
}
