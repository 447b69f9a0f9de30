/// <summary>
/// How DeviceSession reaches the backend: directly, through a SOCKS4 host (HostProxy), a SOCKS5
/// host with credentials (HostCredentialProxy) or an HTTP proxy (RawHttpClient).
/// </summary>
internal enum ProxyConfig
{
	None,
	Host,
	HostWithCredentials,
	Raw
}
