/*
 * Outcome codes for a login attempt: Success is zero, and each other value names a distinct
 * failure or blocking reason.
 */
#pragma warning disable
internal enum LoginResult
{
    Success = 0,
    TempBlocked = 1,
    Blocked = 2,
    NotRegistered = 3,
    DBFail = 4,
    AlreadyConnected = 5,
    Unknown = 6,
    Timeout = 7,
    AuthFail = 8,
    ImpossibleIP = 9,
    NotAuthorized = 10,
    WebAuthNeeded = 11,
    RegisterLimitedIP = 12,
    SystemErr = 13,
    SubscriptionExpired = 14
}
#pragma warning restore
