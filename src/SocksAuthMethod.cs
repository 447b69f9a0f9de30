/// <summary>
/// The METHOD byte a SOCKS5 server chooses in its reply to the greeting.
/// </summary>
internal enum SocksAuthMethod
{
	UserNamePassword = 2,
	NoAcceptableMethods = 255
}
