using System;
using System.Threading;
using LibSlammer;

/// <summary>
/// Handles sending firmware update packets to a device.
/// </summary>
internal sealed partial class SlammerDevice : DeviceBase
{
    private EventHandler<bool> _firmwareUpdated;      // True on completion, false on corrupt

    /// <summary>
    /// Initializes a new instance of the <see cref="SlammerDevice"/> class.
    /// </summary>
    /// <param name="args">The device arguments.</param>
    public SlammerDevice(               //—————————————————————————————————————
                DeviceArgs args)
                : base(args, 0)
                                        //—————————————————————————————————————
    {
        // Field 3 must hold at least six characters: the first three pick the type id and
        // characters 4 and 5 the hardware code, while character 3 is skipped. Anything shorter
        // throws ArgumentOutOfRangeException.
        string softwareVersion = args.GetField(3);
        SetProductionDate(args.GetField(4));
        SetProductionTime(args.GetField(5));
        string prefix = softwareVersion.Substring(0, 3);
        int hardwareTypeId;
        if (prefix == StringResolver.GetString(-1079743982))
            hardwareTypeId = 1;
        else if (prefix == StringResolver.GetString(-1079743960))
            hardwareTypeId = 2;
        else
            hardwareTypeId = 0;
        // The production date must be at least ten characters long, or Substring throws before the
        // version text is built.
        SetVersionInfo(GetProductionDate().Substring(0, 10) == StringResolver.GetString(-1079743938)
            ? string.Format(StringResolver.GetString(-1079744037), hardwareTypeId)
            : string.Format(StringResolver.GetString(-1079744051), hardwareTypeId, GetProductionDate().Replace(' ', '-'), GetProductionTime().Replace(':', '-')));
        string hardwareCode = softwareVersion.Substring(4, 2);            // Parse the hardware type
        LSDeviceType hardwareType;
        if (hardwareCode == StringResolver.GetString(-1079744026))
            hardwareType = LSDeviceType.LSS_1;
        else if (hardwareCode == StringResolver.GetString(-1079744126))
            hardwareType = LSDeviceType.LSS_25;
        else if (hardwareCode == StringResolver.GetString(-1079744012))
            hardwareType = LSDeviceType.LSS_5;
        else if (hardwareCode == StringResolver.GetString(-1079744003))
            hardwareType = LSDeviceType.LSP_8;
        else if (hardwareCode == StringResolver.GetString(-1079744117))
            hardwareType = LSDeviceType.LSP_40;
        else if (hardwareCode == StringResolver.GetString(-1079744103))
            hardwareType = LSDeviceType.LSP_200;
        else if (hardwareCode == StringResolver.GetString(-1079744112))
            hardwareType = LSDeviceType.LSP_1000;
        else if (hardwareCode == StringResolver.GetString(-1079744089))
            hardwareType = LSDeviceType.LSP_RS;
        else if (hardwareCode == StringResolver.GetString(-1079744066))
            hardwareType = LSDeviceType.LSP_JR;
        else
            hardwareType = LSDeviceType.Invalid;
        SetHardwareType(hardwareType);
        // If the combined date and time don't parse, _productionDate is left as default(DateTime)
        // and no error is raised.
        DateTime.TryParse(GetProductionDate() + StringResolver.GetString(-1079765232) + GetProductionTime(), out _productionDate);
    }

    /// <summary>
    /// Adds a listener that is notified when the firmware update completes.
    /// </summary>
    /// <param name="value">The listener to add.</param>
    public void AddCompletedListener(   //—————————————————————————————————————
                    EventHandler<bool> value)
    {
        EventHandler<bool> oldValue, newValue;
        // Delegates are immutable, so a new combined delegate is built and only stored if no other
        // thread replaced the field meanwhile. Otherwise the loop retries with the fresh value.
        do                              // Start thread-safe add-handler loop
        {
            oldValue = _firmwareUpdated;        // Grab the current value
                                        // Calculate the new value necessary to add a delegate
            newValue =
                (EventHandler<bool>) System.Delegate.Combine(oldValue, value);
        }                               // Loop until we see the same value that we pulled as the "old value"
        while ((object) Interlocked.CompareExchange(ref _firmwareUpdated, newValue, oldValue) !=
               (object) oldValue);
    }

    /// <summary>
    /// Removes a listener that is notified when the firmware update completes.
    /// </summary>
    /// <param name="value">The listener to remove.</param>
    public void RemoveCompletedListener( //————————————————————————————————————
                    EventHandler<bool> value)
    {
        EventHandler<bool> oldValue, newValue;
        // Uses the same compare-and-swap retry as AddCompletedListener, so a concurrent add or
        // remove is never lost.
        do                              // Start thread-safe remove-handler loop
        {
            oldValue = _firmwareUpdated;        // Grab the current value
                                        // Calculate the new value necessary to remove a delegate
            newValue =
                (EventHandler<bool>) System.Delegate.Remove(oldValue, value);
        }                               // Loop until we see the same value that we pulled as the "old value"
        while ((object) Interlocked.CompareExchange(ref _firmwareUpdated, newValue, oldValue) !=
               (object) oldValue);
    }

    /// <summary>
    /// Starts a new firmware update on the device.
    /// </summary>
    /// <param name="checksum">The checksum sent ahead of the firmware.</param>
    /// <param name="firmware">The firmware to send in blocks.</param>
    internal void UploadFirmware(       //—————————————————————————————————————
                        byte[] checksum,
                        byte[] firmware)
    {
        SetReconnectEventSuppress(true);            // Suppress the connect/disconnect, we don't want these to client
        // Reset before the start packet goes out, so the device's first block request is served
        // from offset 0 of this firmware.
        _fwPacketSent = 0;                          // None sent
        _firmware = firmware;                       // Store the firmware
        using (BinaryPacketWriter p = CreateCommandStream(DeviceCommand.INCOMMING_FIRMWARE))    // Setup type of transfer
        {
            p.WriteBytes(checksum, 0, -1);          // Send the checksum
            // The unpadded length is sent. The device still receives whole 512-byte blocks, with
            // the tail filled with padding.
            p.WriteInt32(firmware.Length);          // And the firmware length
            Send(p);                                // Send it
        }
        return;
    }

    /// <summary>
    /// Sends the run command to the received firmware
    /// </summary>
    public void Run()                   //—————————————————————————————————————
    {
        SendCommand(DeviceCommand.RUN);             // Run the new firmware
        return;
    }

    /// <summary>
    /// Processes responses received from the device.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="message">The received message.</param>
    internal override void HandleResponse(object sender, Message2 message)
    {
        BinaryStreamReader reader = message.GetReader();        // Grab the payload
        // Only messages whose first byte is 1 are handled; everything else is ignored.
        if (reader.ReadByte2() != 1)
            return;
        ResponseStatus status = (ResponseStatus) reader.ReadInt32();    // Fetch the status
        // This value is read only to move past it and is not used.
        reader.ReadInt32();
        // Only a next-block request continues to the send code below. Checksum or verify failures
        // allow connect/disconnect events again, notify listeners and return, leaving _firmware as it is.
        switch (status)
        {
            case ResponseStatus.RequestNextBlock:   // Device requests the next 512 byte block
                break;
            case ResponseStatus.ChecksumFailed:
            case ResponseStatus.VerifyFailed:
                SetReconnectEventSuppress(false);               // Allow normal connect/disconnect events again
                _firmwareUpdated?.Invoke(this, false);          // Notify of corrupt firmware
                return;
            default:
                return;
        }
        using (BinaryPacketWriter p = PayloadGet())             // Get a packet of payload to fill
        {
            // The device asks for one block more than the firmware fills, and that extra request
            // is what signals completion. For example, 1300 bytes are sent as 512, 512, then 276
            // plus 236 bytes of padding, and the fourth request ends the update.
            if (_fwPacketSent >= _firmware.Length)              // Have we sent everything yet?
            {
                SetReconnectEventSuppress(false);               // Allow normal connect/disconnect events again
                _firmware = null;                               // Get rid of this memory reference, done with it
                _firmwareUpdated?.Invoke(this, true);           // Notify of firmware being completed
                // Listeners are dropped after success, so each new upload needs them added again.
                _firmwareUpdated = null;                        // Release the binding on it, since we have completed our assumed task of updating all we were meant to.
                return;                                         // All done
            }
            // _fwPacketSent only grows by size, so it stays at or below _firmware.Length and size
            // is never negative.
            int size = Math.Min(512, _firmware.Length - _fwPacketSent);    // Set this to smaller of 512 bytes or a smaller sized last bit
            p.WriteBytes(_firmware, _fwPacketSent, size);       // Add the firmware to the packet
            if (size != 512)                                    // If the last block is shorter than a full block
                p.WritePadding(512 - size);                     // Pad it up to the block size
            _fwPacketSent += size;                              // Count it in as added to this packet
            Send(p);                                            // Send the new packet
        }
        return;
    }

    internal override void OnClientDisconnect()
    {
    }

    /// <summary>
    /// Creates a packet writer for the given command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>The packet writer.</returns>
    internal BinaryPacketWriter CreateCommandStream(DeviceCommand command)
    {
        return new BinaryPacketWriter(command, true, false, false, false);
    }

    /// <summary>
    /// Sends a command without payload.
    /// </summary>
    /// <param name="command">The command.</param>
    internal void SendCommand(DeviceCommand command)
    {
        using (BinaryPacketWriter p = CreateCommandStream(command))
        {
            Send(p);
        }
    }

    /// <summary>
    /// The avilable HW server commands that can be called when in firmware mode
    /// </summary>
    internal enum DeviceCommand : byte  //—————————————————————————————————————
    {
        /// <summary>
        /// These byte values go on the wire, so the implicit numbering (0, 1, 2, 3) must keep this
        /// order.
        /// </summary>
        NONE = 0,
        INCOMMING_SECURITY_BLOCK,
        INCOMMING_FIRMWARE,
        RUN
    }
}
