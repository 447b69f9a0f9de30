/*
 * Read-only view of a token reader's state: position, length, current and previous characters,
 * quoting, encoding, culture, strictness, buffering, keywords, token formatter and handler, plus
 * Reset.
 */
using System.Globalization;
using System.Text;

internal interface ITokenReader
{
    CultureInfo Culture();
    bool IsStrict();
    string Source();
    bool IsQuoted();
    Destination Options();
    int Position();
    int Length();
    bool IsBuffered();
    Encoding TextEncoding();
    ActionHandler Handler();
    double Ratio();
    bool IsCanonical();
    char QuoteChar();
    bool IsWhitespace();
    bool IsSymbol();
    char Current();
    string Text();
    bool IsNumber();
    ContextFormatter Token();
    string[] Keywords();
    char Previous();
    StringOptions Buffer();
    char[] Chars();
    bool IsClosed();
    void Reset();
}
