/*
 * Evaluates one comparison in a query filter. Both operands are resolved by GetResults into item
 * sequences, and the filter passes if any left item and any right item satisfy the comparison
 * selected by Context. Only value nodes are compared. The helpers decide equality by mixed integer
 * and float comparison, by exact kind and value, or by the text form of dates, bytes, GUIDs, time
 * spans and URIs. Regex matching reads /pattern/flags strings.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class ComparisonFilter : ItemMatcher
{
    private readonly object left;
    private readonly object? right;

    public ComparisonFilter(MatchContext context, object left, object? right) : base(context)
    {
        this.left = left;
        this.right = right;
    }

    public override bool Evaluate(Item2 root, Item2 current, ErrorPolicy? settings)
    {
        // Exists only asks whether the left operand resolves to anything, and the right operand is
        // never evaluated.
        if (Context == MatchContext.Exists)
        {
            return GetResults(root, current, left).Any();
        }

        using (IEnumerator<Item2> leftResults = GetResults(root, current, left).GetEnumerator())
        {
            // The right side is resolved only once the left side has a result. It is buffered into
            // a collection so it can be walked again for each left item. With no left results the
            // filter fails, even for NotEqual.
            if (leftResults.MoveNext())
            {
                IEnumerable<Item2> rightResults = GetResults(root, current, right);
                ICollection<Item2> rightItems = rightResults as ICollection<Item2> ?? rightResults.ToList();

                do
                {
                    Item2 leftResult = leftResults.Current;
                    foreach (Item2 rightResult in rightItems)
                    {
                        if (MatchValues(leftResult, rightResult, settings))
                        {
                            return true;
                        }
                    }
                } while (leftResults.MoveNext());
            }
        }
        return false;
    }

    private bool MatchValues(Item2 leftItem, Item2 rightItem, ErrorPolicy? settings)
    {
        if (leftItem is ValueNode leftValue && rightItem is ValueNode rightValue)
        {
            switch (Context)
            {
                case MatchContext.RegexMatch:
                    return MatchRegex(leftValue, rightValue, settings);
                case MatchContext.Equal:
                    return MatchLiteral(leftValue, rightValue);
                case MatchContext.StrictEqual:
                    return MatchNumeric(leftValue, rightValue);
                case MatchContext.NotEqual:
                    return !MatchLiteral(leftValue, rightValue);
                case MatchContext.StrictNotEqual:
                    return !MatchNumeric(leftValue, rightValue);
                case MatchContext.GreaterThan:
                    return leftValue.CompareTo(rightValue) > 0;
                case MatchContext.GreaterThanOrEqual:
                    return leftValue.CompareTo(rightValue) >= 0;
                case MatchContext.LessThan:
                    return leftValue.CompareTo(rightValue) < 0;
                case MatchContext.LessThanOrEqual:
                    return leftValue.CompareTo(rightValue) <= 0;
                case MatchContext.Exists:
                    return true;
                default:
                    return false;
            }
        }

        // When either item is not a ValueNode, only NotEqual and Exists count as a match;
        // StrictNotEqual does not.
        return Context == MatchContext.NotEqual || Context == MatchContext.Exists;
    }

    private static bool MatchRegex(ValueNode input, ValueNode pattern, ErrorPolicy? settings)
    {
        if (input.Type != JTokenKind.String || pattern.Type != JTokenKind.String)
        {
            return false;
        }

        string regexText = (string)pattern.GetValue();
        // The pattern comes as /body/flags. For "/ab+c/i" the last slash is at index 5, so the
        // body is "ab+c" and the flags are "i".
        int patternEnd = regexText.LastIndexOf('/');
        string patternText = regexText.Substring(1, patternEnd - 1);
        string optionsText = regexText.Substring(patternEnd + 1);

        // Without settings, or without a configured timeout, the match has no time limit.
        TimeSpan timeout = settings?.RegexTimeout() ?? Regex.InfiniteMatchTimeout;
        return Regex.IsMatch((string)input.GetValue(), patternText, ErrorFactory.ParseRegexOptions(optionsText), timeout);
    }

    internal static bool MatchLiteral(ValueNode value, ValueNode queryValue)
    {
        if (value.Equals(queryValue))
        {
            return true;
        }

        // An integer and a float compare by numeric value, so 1 equals 1.0.
        if ((value.Type == JTokenKind.Integer && queryValue.Type == JTokenKind.Float)
            || (value.Type == JTokenKind.Float && queryValue.Type == JTokenKind.Integer))
        {
            return ValueNode.Compare(value.Type, value.GetValue(), queryValue.GetValue()) == 0;
        }

        // Past this point a non-string query never matches. A string query is compared ordinally
        // with the value's text form, and value kinds with no such form fail.
        if (queryValue.Type != JTokenKind.String)
        {
            return false;
        }

        string queryText = (string)queryValue.GetValue();
        string text;

        switch (value.Type)
        {
            case JTokenKind.Date:
                using (StringWriter writer = MessageBuilder.CreateStringWriter(64))
                {
                    if (value.GetValue() is DateTimeOffset offset)
                    {
                        // Dates are written with the invariant culture, so the text does not
                        // depend on the current culture.
                        DateFormatter.WriteDateTimeOffset(writer, offset, default, null, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        DateFormatter.WriteDateTime(writer, (DateTime)value.GetValue(), default, null, CultureInfo.InvariantCulture);
                    }
                    text = writer.ToString();
                }
                break;
            case JTokenKind.Bytes:
                text = Convert.ToBase64String((byte[])value.GetValue());
                break;
            case JTokenKind.Guid:
            case JTokenKind.TimeSpan:
                text = value.GetValue().ToString();
                break;
            case JTokenKind.Uri:
                text = ((Uri)value.GetValue()).OriginalString;
                break;
            default:
                return false;
        }

        return string.Equals(text, queryText, StringComparison.Ordinal);
    }

    internal static bool MatchNumeric(ValueNode value, ValueNode queryValue)
    {
        if ((value.Type == JTokenKind.Integer && queryValue.Type == JTokenKind.Float)
            || (value.Type == JTokenKind.Float && queryValue.Type == JTokenKind.Integer))
        {
            return ValueNode.Compare(value.Type, value.GetValue(), queryValue.GetValue()) == 0;
        }

        // Without the integer and float mix, both kind and value must agree, so no text conversion
        // applies here and a date never equals a string.
        return value.Type == queryValue.Type && value.Equals(queryValue);
    }
}
