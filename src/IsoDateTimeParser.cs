/*
 * Parses an ISO 8601 style date-time from a slice of a char array into the public fields. It
 * expects a four-digit year, month and day, a 'T', hours, minutes and seconds, an optional
 * fraction of up to seven digits, and an optional zone of 'Z' or a signed hour with optional
 * minutes. Positions inside each part are fixed offsets held in the static fields, and end bounds
 * every read. ParseDate, ParseTime and ParseOffset run in that order, each writing its fields as
 * it goes, and success requires the whole slice to be consumed.
 */
using System;

internal partial struct IsoDateTimeParser
{
    public int year;
    public int month;
    public int day;
    public int hour;
    public int minute;
    public int second;
    public int fraction;
    public int offsetHours;
    public int offsetMinutes;
    public OffsetKind offsetKind;

    private char[] text;
    private int end;

    private static readonly int[] FractionScales;
    private static readonly int MonthDashOffset;
    private static readonly int MonthOffset;
    private static readonly int DayDashOffset;
    private static readonly int DayOffset;
    private static readonly int TimeSeparatorOffset;
    private static readonly int TimeOffset;
    private static readonly int MinuteColonOffset;
    private static readonly int MinuteOffset;
    private static readonly int SecondColonOffset;
    private static readonly int SecondOffset;
    private static readonly int TimeLength;
    private static readonly int OffsetHoursOffset;
    private static readonly int OffsetLength;

    /// <summary>
    /// Returns true only when the length characters starting at indexOnSource form a complete
    /// value. On false, the fields may hold values from the parts parsed before the failure.
    /// </summary>
    public bool TryParse(char[] source, int indexOnSource, int length)
    {
        text = source;
        end = indexOnSource + length;

        if (ParseDate(indexOnSource))
        {
            if (ParseChar(TimeSeparatorOffset + indexOnSource, 'T') &&
                ParseTimeAndOffset(TimeOffset + indexOnSource))
            {
                return true;
            }
        }

        return false;
    }

    private bool ParseDate(int index)
    {
        if (!ParseFourDigits(index, out year))
        {
            return false;
        }

        // Year 0 is rejected and month must be 1 to 12. The day is checked against the real month
        // length, so 2024-02-29 passes but 2023-02-29 fails.
        if (1 <= year && ParseChar(index + MonthDashOffset, '-') &&
            ParseTwoDigits(index + MonthOffset, out month) && 1 <= month && month <= 12 &&
            ParseChar(index + DayDashOffset, '-') && ParseTwoDigits(index + DayOffset, out day) && 1 <= day)
        {
            return day <= DateTime.DaysInMonth(year, month);
        }

        return false;
    }

    private bool ParseTimeAndOffset(int index)
    {
        if (!ParseTime(ref index))
        {
            return false;
        }

        return ParseOffset(index);
    }

    private bool ParseTime(ref int index)
    {
        // Hour 24 is accepted only as 24:00:00. Minutes and seconds must stay below 60, so a
        // seconds value of 60 fails.
        if (!ParseTwoDigits(index, out hour) || hour > 24 ||
            !ParseChar(index + MinuteColonOffset, ':') ||
            !ParseTwoDigits(index + MinuteOffset, out minute) || minute >= 60 ||
            !ParseChar(index + SecondColonOffset, ':') ||
            !ParseTwoDigits(index + SecondOffset, out second) || second >= 60 ||
            hour == 24 && (minute != 0 || second != 0))
        {
            return false;
        }

        index += TimeLength;
        if (ParseChar(index, '.'))
        {
            fraction = 0;
            int digits = 0;
            // The pre-increment moves index forward before each test. When the loop stops, index
            // sits on the first character not consumed: a non-digit, end, or the character after
            // the seventh digit.
            while (++index < end && digits < 7)
            {
                int digit = text[index] - '0';
                if (digit < 0 || digit > 9)
                {
                    break;
                }

                fraction = fraction * 10 + digit;
                digits++;
            }

            if (digits < 7)
            {
                if (digits == 0)
                {
                    // A dot with no digit after it makes the whole time invalid.
                    return false;
                }

                // Shorter fractions are multiplied by the FractionScales entry picked by the count
                // of missing digits; three digits use index 4.
                fraction *= FractionScales[7 - digits];
            }

            // The 24:00:00 case must also carry a zero fraction, so 24:00:00.0 passes but
            // 24:00:00.5 fails.
            if (hour == 24 && fraction != 0)
            {
                return false;
            }
        }

        return true;
    }

    private bool ParseOffset(int index)
    {
        // With nothing left the zone is optional, the parse succeeds, and offsetKind keeps the
        // value it already had.
        if (index < end)
        {
            char c = text[index];
            if (c == 'Z' || c == 'z')
            {
                offsetKind = OffsetKind.Utc;
                index++;
            }
            else
            {
                // A sign is recorded only when two hour digits follow it. Minutes may come with or
                // without a colon, so +05:30 and +0530 both parse.
                if (index + 2 < end && ParseTwoDigits(index + OffsetHoursOffset, out offsetHours) && offsetHours <= 99)
                {
                    if (c == '+')
                    {
                        offsetKind = OffsetKind.EastOfUtc;
                        index += OffsetLength;
                    }
                    else if (c == '-')
                    {
                        offsetKind = OffsetKind.WestOfUtc;
                        index += OffsetLength;
                    }
                }

                if (index < end)
                {
                    if (ParseChar(index, ':'))
                    {
                        index++;
                        if (index + 1 < end && ParseTwoDigits(index, out offsetMinutes) && offsetMinutes <= 99)
                        {
                            index += 2;
                        }
                    }
                    else if (index + 1 < end && ParseTwoDigits(index, out offsetMinutes) && offsetMinutes <= 99)
                    {
                        index += 2;
                    }
                }
            }
        }

        // Any character left over, such as a trailing space, makes the parse fail.
        return index == end;
    }

    private bool ParseFourDigits(int index, out int result)
    {
        if (index + 3 < end)
        {
            int digit1 = text[index] - '0';
            int digit2 = text[index + 1] - '0';
            int digit3 = text[index + 2] - '0';
            int digit4 = text[index + 3] - '0';
            if (0 <= digit1 && digit1 < 10 && 0 <= digit2 && digit2 < 10 && 0 <= digit3 && digit3 < 10 && 0 <= digit4 && digit4 < 10)
            {
                // Any non-digit minus '0' falls outside 0 to 9 and is rejected above; "2024"
                // builds as ((2*10+0)*10+2)*10+4.
                result = ((digit1 * 10 + digit2) * 10 + digit3) * 10 + digit4;
                return true;
            }
        }

        result = 0;
        return false;
    }

    private bool ParseTwoDigits(int index, out int result)
    {
        if (index + 1 < end)
        {
            int digit1 = text[index] - '0';
            int digit2 = text[index + 1] - '0';
            if (0 <= digit1 && digit1 < 10 && 0 <= digit2 && digit2 < 10)
            {
                result = digit1 * 10 + digit2;
                return true;
            }
        }

        result = 0;
        return false;
    }

    private bool ParseChar(int index, char expected)
    {
        if (index < end)
        {
            return text[index] == expected;
        }
        return false;
    }
}
