/*
 * Evaluates a binary comparison condition against sequences of elements that ely resolves from the
 * left and right operands, which are stored in elw and elx. MatchesSequence looks for any
 * left/right pair that satisfies the operator. MatchesPair sends each pair to regex matching,
 * loose or strict equality, or ordering. IsEqualValue also lets integers match floats and lets
 * several non-string kinds match a string through their text form. IsNumericEqual allows no text
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

internal sealed class ConditionEvaluator : ConditionBase {

	public ConditionEvaluator(ConditionOperator op, object left, object right) : base(op) {
		elw = left;
		elx = right;
	}

	/// <summary>
	/// The result is true as soon as any left item paired with any right item matches. An empty
	/// left sequence gives false for every operator, including Exists.
	/// </summary>
	public override bool MatchesSequence(Element root, Element current, EvaluationContext context) {
		if (lqc == ConditionOperator.Exists) {
			return ely(root, current, elw).Any();
		}
		// The right operand is resolved only after the left side yields an item, so an empty left
		// side never evaluates it.
		using (IEnumerator<Element> leftItems = ely(root, current, elw).GetEnumerator()) {
			if (leftItems.MoveNext()) {
				IEnumerable<Element> rightSource = ely(root, current, elx);
				// The right items are walked once per left item, so a lazy sequence is buffered
				// into a list. A source that is already an ICollection is used as it is.
				ICollection<Element> rightItems = rightSource as ICollection<Element> ?? rightSource.ToList();
				do {
					Element leftItem = leftItems.Current;
					foreach (Element rightItem in rightItems) {
						if (MatchesPair(leftItem, rightItem, context)) {
							return true;
						}
					}
				} while (leftItems.MoveNext());
			}
		}
		return false;
	}

	private bool MatchesPair(Element leftElement, Element rightElement, EvaluationContext context) {
		TypedValue left = leftElement as TypedValue;
		TypedValue right = rightElement as TypedValue;
		if (left == null || right == null) {
			// a missing value is never equal, and merely has to exist
			return lqc == ConditionOperator.NotEqual || lqc == ConditionOperator.Exists;
		}
		// NotEqual and StrictNotEqual are exact negations of Equal and StrictEqual. The four
		// ordering operators rely solely on TypedValue.CompareTo.
		switch (lqc) {
		case ConditionOperator.RegexMatch:
			return MatchesRegex(left, right, context);
		case ConditionOperator.Equal:
			return IsEqualValue(left, right);
		case ConditionOperator.StrictEqual:
			return IsNumericEqual(left, right);
		case ConditionOperator.NotEqual:
			return !IsEqualValue(left, right);
		case ConditionOperator.StrictNotEqual:
			return !IsNumericEqual(left, right);
		case ConditionOperator.GreaterThan:
			return left.CompareTo(right) > 0;
		case ConditionOperator.GreaterThanOrEqual:
			return left.CompareTo(right) >= 0;
		case ConditionOperator.LessThan:
			return left.CompareTo(right) < 0;
		case ConditionOperator.LessThanOrEqual:
			return left.CompareTo(right) <= 0;
		case ConditionOperator.Exists:
			return true;
		default:
			return false;
		}
	}

	private static bool MatchesRegex(TypedValue input, TypedValue pattern, EvaluationContext context) {
		if (input.Type != ValueKind.String || pattern.Type != ValueKind.String) {
			return false;
		}
		// The pattern string is read as a delimited literal: the regex is the text between the
		// first character and the last '/', and the rest is options text for
		// RegexOptionsMapper.aeuh. For example, "/ab+/i" gives the pattern "ab+" and the options
		// "i".
		string regexText = (string)pattern.akdk;
		int optionsStart = regexText.LastIndexOf('/');
		string patternText = regexText.Substring(1, optionsStart - 1);
		string optionsText = regexText.Substring(optionsStart + 1);
		// With no context the match runs with no timeout.
		TimeSpan timeout = context?.abwx() ?? Regex.InfiniteMatchTimeout;
		return Regex.IsMatch((string)input.akdk, patternText, RegexOptionsMapper.aeuh(optionsText), timeout);
	}

	/// <summary>
	/// Tries TypedValue.Equals first, then compares integer/float pairs through weo. Only after
	/// that, and only when the right value is a string, it renders the left value as text and
	/// compares ordinally, so case matters. A string on the left never reaches this text path.
	/// </summary>
	internal static bool IsEqualValue(TypedValue left, TypedValue right) {
		if (left.Equals(right)) {
			return true;
		}

		// integers and floats are compared by value
		if (left.Type == ValueKind.Integer && right.Type == ValueKind.Float || left.Type == ValueKind.Float && right.Type == ValueKind.Integer) {
			return TypedValue.weo(left.Type, left.akdk, right.akdk) == 0;
		}
		if (right.Type != ValueKind.String) {
			return false;
		}

		string rightText = (string)right.akdk;
		string leftText;
		switch (left.Type) {
		case ValueKind.Date:
			// Dates are written in ISO form with the invariant culture, so the text does not
			// depend on the current culture.
			using (StringWriter writer = StringWriterPool.mli(64)) {
				if (left.akdk is DateTimeOffset dateTimeOffset) {
					DateWriter.ziq(writer, dateTimeOffset, DateFormatOptions.Iso, null, CultureInfo.InvariantCulture);
				} else {
					DateWriter.zim(writer, (DateTime)left.akdk, DateFormatOptions.Iso, null, CultureInfo.InvariantCulture);
				}
				leftText = writer.ToString();
			}
			break;
		case ValueKind.Bytes:
			// A byte array matches its Base64 text.
			leftText = Convert.ToBase64String((byte[])left.akdk);
			break;
		case ValueKind.Guid:
		case ValueKind.TimeSpan:
			leftText = left.akdk.ToString();
			break;
		case ValueKind.Uri:
			// OriginalString keeps the URI text exactly as it was given, not a normalized form.
			leftText = ((Uri)left.akdk).OriginalString;
			break;
		default:
			return false;
		}
		return string.Equals(leftText, rightText, StringComparison.Ordinal);
	}

	internal static bool IsNumericEqual(TypedValue left, TypedValue right) {
		if (left.Type == ValueKind.Integer && right.Type == ValueKind.Float || left.Type == ValueKind.Float && right.Type == ValueKind.Integer) {
			return TypedValue.weo(left.Type, left.akdk, right.akdk) == 0;
		}
		// Apart from the integer/float pairing, values of different kinds are never strictly
		// equal, even when their text would match.
		if (left.Type != right.Type) {
			return false;
		}
		return left.Equals(right);
	}
}
