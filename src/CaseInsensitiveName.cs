using System;

/// <summary>
/// A name compared without regard to letter case. An empty name matches every item.
/// </summary>
internal sealed class CaseInsensitiveName : IEquatable<CaseInsensitiveName>
{
    private readonly string _value;

    public CaseInsensitiveName(string value)
    {
        _value = value;
    }

    public string GetValue()
    {
        return _value;
    }

    /// <summary>
    /// A null or whitespace-only value counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        return string.IsNullOrWhiteSpace(GetValue());
    }

    public bool Matches(EnvelopeItem item)
    {
        if (IsEmpty())
        {
            // An empty name matches every item, even one with no name.
            return true;
        }

        string name = item.GetName();
        if (string.IsNullOrWhiteSpace(name))
        {
            // A name that is not empty never matches an item whose name is blank.
            return false;
        }

        return string.Equals(GetValue(), name, StringComparison.OrdinalIgnoreCase);
    }

    public bool Equals(CaseInsensitiveName other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The raw strings are compared, so "" and "  " are unequal even though both are empty.
        return string.Equals(GetValue(), other.GetValue(), StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((CaseInsensitiveName)obj);
    }

    public override int GetHashCode()
    {
        // This uses the same comparer as Equals, so names that differ only in case hash alike.
        return GetValue() == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(GetValue());
    }
}
