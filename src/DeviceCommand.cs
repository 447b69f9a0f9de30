/*
 * Device command codes, numbered from one and stored as 16-bit short values.
 */
#pragma warning disable
internal enum DeviceCommand : short
{
    CheckPassword = 1,
    DeviceConnected = 2,
    FlashFirmware = 3,
    CheckUpdate = 4,
    Activate = 5,
    RequestFirmware = 6,
    RefreshChannels = 7,
    SyncToken = 8
}
#pragma warning restore
