/*
 * Holds one record's fields and turns them into a binary packet or back. FromSource reads the
 * fields in exactly the order ApplyTo writes them, so the two must be kept in step.
 */
using System;

internal sealed class RecordState
{
    private Guid _recordId;
    private bool _isActive;
    private string _title;
    private string _subtitle;
    private string _label;
    /// <summary>
    /// The kind is stored as a LoginResult enum and travels as a 32-bit integer.
    /// </summary>
    private LoginResult _kind;

    public Guid GetRecordId()
    {
        return _recordId;
    }

    public void SetRecordId(Guid recordId)
    {
        _recordId = recordId;
    }

    public bool GetIsActive()
    {
        return _isActive;
    }

    public void SetIsActive(bool isActive)
    {
        _isActive = isActive;
    }

    public string GetTitle()
    {
        return _title;
    }

    public void SetTitle(string title)
    {
        _title = title;
    }

    public string GetSubtitle()
    {
        return _subtitle;
    }

    public void SetSubtitle(string subtitle)
    {
        _subtitle = subtitle;
    }

    public string GetLabel()
    {
        return _label;
    }

    public void SetLabel(string label)
    {
        _label = label;
    }

    public LoginResult GetKind()
    {
        return _kind;
    }

    public void SetKind(LoginResult kind)
    {
        _kind = kind;
    }

    public void ApplyTo(BinaryPacketWriter writer)
    {
        writer.WriteGuid(GetRecordId());
        writer.WriteBool(GetIsActive());
        // Null and empty strings are both written as empty, so a null field comes back as an empty
        // string after a round trip.
        writer.WriteString(string.IsNullOrEmpty(GetTitle()) ? string.Empty : GetTitle());
        writer.WriteString(string.IsNullOrEmpty(GetSubtitle()) ? string.Empty : GetSubtitle());
        writer.WriteString(string.IsNullOrEmpty(GetLabel()) ? string.Empty : GetLabel());
        writer.WriteEnumAsInt32(GetKind());
    }

    /// <summary>
    /// Only the kind is set. The id stays Guid.Empty, the flag stays false and the strings stay
    /// null.
    /// </summary>
    public static RecordState FromKind(LoginResult kind)
    {
        var state = new RecordState();
        state.SetKind(kind);
        return state;
    }

    public static RecordState FromSource(BinaryStreamReader reader)
    {
        var state = new RecordState();
        state.SetRecordId(reader.ReadGuid());
        state.SetIsActive(reader.ReadBool());
        state.SetTitle(reader.ReadPrefixedString());
        state.SetSubtitle(reader.ReadPrefixedString());
        state.SetLabel(reader.ReadPrefixedString());
        // The integer is cast without checking, so a value outside the defined LoginResult members
        // is kept as it is.
        state.SetKind((LoginResult)reader.ReadInt32());
        return state;
    }
}
