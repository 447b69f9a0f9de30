/// <summary>
/// Whether a SOCKS5 connection authenticates; a user name decides it.
/// </summary>
internal enum ProxyAuthState
{
	None,
	UserNamePassword
}
