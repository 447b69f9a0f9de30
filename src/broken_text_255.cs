/*
 * Exposes per-pipe policy settings and tags classes with one character. CharTagAttribute stores a
 * char and passes it to an AttributeTarget when Accept is called. FlagSlot pairs a DeviceArgs with
 * an index and a mask byte. Each of its getters and setters forwards to the object returned by
 * sej(), naming one PipePolicyKind. Bit 7 (value 128) of the mask decides which accessors may run:
 * some require it set, one pair requires it clear, and the rest ignore it.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
internal sealed class CharTagAttribute : Attribute, IApplicable
{
    private char _subPageType;
    public CharTagAttribute(char SubPageType)
    {
        SetSubPageType(SubPageType);
    }

    public char GetValue()
    {
        return _subPageType;
    }

    private void SetSubPageType(char SubPageType)
    {
        _subPageType = SubPageType;
    }

    /// <summary>
    /// Hands the stored char to the target's method, so the target receives the value given to the
    /// constructor.
    /// </summary>
    public void Accept(AttributeTarget PageDefinition)
    {
        PageDefinition.__n026bd78e56924a84787993da(GetValue());
    }
}

public sealed class FlagSlot
{
    /// <summary>
    /// Bit 7 of this byte gates the guarded accessors; the whole byte is also passed on with every
    /// policy call.
    /// </summary>
    private readonly byte _Mask;
    private readonly int _DwordIndex;
    private readonly DeviceArgs fheap;

    internal FlagSlot(DeviceArgs k, int dwData, byte bData)
    {
        _Mask = bData;
        _DwordIndex = dwData;
        fheap = k;
    }

    private void EnsureWrite()
    {
        // Rejects masks with bit 7 set: for example, 129 throws and 1 passes.
        if ((_Mask & 128) != 0)
            throw new NotSupportedException(StringResolver.GetString(-1079754452));
    }

    private void EnsureRead()
    {
        // The opposite test: 129 passes and 1 throws.
        if ((_Mask & 128) == 0)
            throw new NotSupportedException(StringResolver.GetString(-1079754515));
    }

    public bool IsEnabled()
    {
        EnsureRead();
        // Nothing is cached here, so every call goes through sej() again.
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.AllowPartialReads);
    }

    public void SetEnabled(bool value)
    {
        EnsureRead();
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.AllowPartialReads, value);
    }

    /// <summary>
    /// This pair has no mask check, and neither do Level, Pinned or Order.
    /// </summary>
    public bool IsVisible()
    {
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.AutoClearStall);
    }

    public void SetVisible(bool value)
    {
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.AutoClearStall, value);
    }

    public bool IsReadOnly()
    {
        EnsureRead();
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.AutoFlush);
    }

    public void SetReadOnly(bool value)
    {
        EnsureRead();
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.AutoFlush, value);
    }

    public bool IsHidden()
    {
        EnsureRead();
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.IgnoreShortPackets);
    }

    public void SetHidden(bool value)
    {
        EnsureRead();
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.IgnoreShortPackets, value);
    }

    public int GetLevel()
    {
        return (int)fheap.sej().GetPipePolicyValue(_DwordIndex, _Mask, PipePolicyKind.PipeTransferTimeout);
    }

    public void SetLevel(int value)
    {
        // Checking before the uint cast keeps -1 from becoming 4294967295.
        if (value < 0)
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079754577), StringResolver.GetString(-1079754588));

        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.PipeTransferTimeout, (uint)value);
    }

    public bool IsPinned()
    {
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.RawIo);
    }

    public void SetPinned(bool value)
    {
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.RawIo, value);
    }

    /// <summary>
    /// Only this pair is guarded by EnsureWrite.
    /// </summary>
    public bool IsActive()
    {
        EnsureWrite();
        return fheap.sej().GetPipePolicyFlag(_DwordIndex, _Mask, PipePolicyKind.ShortPacketTerminate);
    }

    public void SetActive(bool value)
    {
        EnsureWrite();
        fheap.sej().SetPipePolicy(_DwordIndex, _Mask, PipePolicyKind.ShortPacketTerminate, value);
    }

    public int GetOrder()
    {
        // No matching setter exists, so this value can only be read through FlagSlot.
        return (int)fheap.sej().GetPipePolicyValue(_DwordIndex, _Mask, PipePolicyKind.MaximumTransferSize);
    }
}
