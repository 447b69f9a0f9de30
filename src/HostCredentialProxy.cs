using System;
using System.Net;
using System.Net.Sockets;

internal sealed partial class HostCredentialProxy : ConnectionBase
    {
    private ProxyAuthState m_ProxyAuthentication;
    private String m_ProxyHost;
    private Int32 m_ProxyPort;
    private TimeSpan m_Timeout;
    private TimeSpan m_RetryInterval;
    private String m_Username;
    private String m_Password;

    #region Constructors.

    /// <summary>
    /// Without a port, the client uses 1080, the usual SOCKS port.
    /// </summary>
    public HostCredentialProxy(String parProxyHost)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }

        // Set object properties.
        Address = parProxyHost;
        Port = 1080;
        }

    public HostCredentialProxy(String parProxyHost, Int32 parProxyPort)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }
        // Valid ports are 1 to 65535; 0 and negative values are rejected.
        if (parProxyPort <= 0 || parProxyPort > 65535) { throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079767314), StringResolver.GetString(-1079769749)); }

        // Set object properties.
        Address = parProxyHost;
        Port = parProxyPort;
        }

    /// <summary>
    /// Null credentials are rejected, but an empty or whitespace username is accepted and later
    /// means the connection is made without authentication.
    /// </summary>
    public HostCredentialProxy(String parProxyHost, String parUsername, String parPassword)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }

        // Set object properties.
        Address = parProxyHost;
        Port = 1080;

        // Check userName.
        if (parUsername == null) { throw new ArgumentNullException("Username can not be NULL."); }
        SetUsername(parUsername);

        // Check password.
        if (parPassword == null) { throw new ArgumentNullException("Password can not be NULL."); }
        SetPassword(parPassword);
        }

    public HostCredentialProxy(String parProxyHost, Int32 parProxyPort, String parUsername, String parPassword)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }
        if (parProxyPort <= 0 || parProxyPort > 65535) { throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079767401), StringResolver.GetString(-1079769749)); }

        // Set object properties.
        Address = parProxyHost;
        Port = parProxyPort;

        // Check userName.
        if (parUsername == null) { throw new ArgumentNullException("Username can not be NULL."); }
        SetUsername(parUsername);

        // Check password.
        if (parPassword == null) { throw new ArgumentNullException("Password can not be NULL."); }
        SetPassword(parPassword);
        }

    #endregion

    #region Properties.

    public String Address
        {
        get => m_ProxyHost;
        set => m_ProxyHost = value;
        }

    public Int32 Port
        {
        get => m_ProxyPort;
        set => m_ProxyPort = value;
        }

    public String UserName
        {
        get => StringResolver.GetString(-1079767370);
        }

    public TimeSpan Timeout
        {
        get => m_Timeout;
        set => m_Timeout = value;
        }

    public TimeSpan RetryInterval
        {
        get => m_RetryInterval;
        set => m_RetryInterval = value;
        }

    public String Username()
        {
        return m_Username;
        }

    public void SetUsername(String parUsername)
        {
        m_Username = parUsername;
        }

    public String Password()
        {
        return m_Password;
        }

    public void SetPassword(String parPassword)
        {
        m_Password = parPassword;
        }

    #endregion

    #region Public methods.

    /// <summary>
    /// Connects to the proxy, negotiates authentication and sends a CONNECT request for the
    /// destination. It returns the proxy socket, which by then is tunnelled to
    /// parConnectToHost:parConnectToPort.
    /// </summary>
    public Socket Connect2(String parConnectToHost, Int32 parConnectToPort)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parConnectToHost)) { throw new ArgumentNullException("Connect To Host can not be NULL or empty."); }
        if (parConnectToPort <= 0 || parConnectToPort > 65535) { throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079767458), StringResolver.GetString(-1079769749)); }

        TcpClient aTcpClient = null;
        NetworkStream aNetwordStream = null;
        try
            {
            // Validate current object property values.

            // Validate Proxy Host.
            if (String.IsNullOrEmpty(Address)) { throw new ConnectionException("Proxy Host can not be NULL or empty."); }

            // Validate Proxy Port.
            if (Port <= 0 || Port > 65535) { throw new ConnectionException("Proxy Port value must be greater than 0 and less than 65535."); }


            // Create new TCP CLient and setup connection timeout.
            aTcpClient = new TcpClient();
            // ReceiveTimeout comes from RetryInterval and SendTimeout from Timeout. The cast drops
            // fractional milliseconds, and a zero TimeSpan gives TcpClient's infinite timeout.
            aTcpClient.ReceiveTimeout = (Int32)RetryInterval.TotalMilliseconds;
            aTcpClient.SendTimeout = (Int32)Timeout.TotalMilliseconds;

            // Connect to Proxy Server.
            SocketHelper.ConnectWithTimeout(aTcpClient, Address, Port, TimeSpan.FromSeconds(1));
            aNetwordStream = aTcpClient.GetStream();



            // Check UserName, if present we do Username/Password authentication.
            if (String.IsNullOrWhiteSpace(Username()))
                {
                // Only the username decides the mode. A password without a username still means no
                // authentication.
                m_ProxyAuthentication = ProxyAuthState.None;
                }
            else
                {
                m_ProxyAuthentication = ProxyAuthState.UserNamePassword;
                }

            // Client sends first request, greeting header offering no authentication and username / password authentication.
            Byte[] aRequestBuffer = { 5, 2, 0, 2 };
            // VER 5, two methods offered: 0 (no authentication) and 2 (username/password). Both
            // are always offered, so the server may ask for credentials even when none were
            // configured; that case is handled below.
            aNetwordStream.Write(aRequestBuffer, 0, aRequestBuffer.Length);

            // Server choice authentication method. This is packet 2 (max 2 bytes) of handshake.
            Byte[] aResponseBuffer = new Byte[2];
            aNetwordStream.Read(aResponseBuffer, 0, aResponseBuffer.Length);
            // The reply is VER then METHOD, and only METHOD is inspected. A choice of no
            // authentication matches no case and goes straight to the connect request.
            SocksAuthMethod aAuthenticationMethodChoice = (SocksAuthMethod)aResponseBuffer[1];
            switch (aAuthenticationMethodChoice)
                {
                // Username/password sub-negotiation, laid out as VER=1, ULEN, UNAME, PLEN, PASSWD.
                // Each length is written as a single byte, so a length is meant to fit 0 to 255.
                case SocksAuthMethod.UserNamePassword:
                    {
                    // Server asks for credentials, but none were given.
                    if (m_ProxyAuthentication == ProxyAuthState.None)
                        {
                        aTcpClient.Close();
                        throw new ConnectionException(StringResolver.GetString(-1079767500));
                        }

                    // For sending data we will use this.
                    using (BinaryPacketWriter aDataPacketBuffer = new BinaryPacketWriter(false, false, false))
                        {
                        // Send VER = 0x01.
                        aDataPacketBuffer.WriteByte((Byte)1);

                        // Send ULEN and UNAME, UNAME is username string and ULEN is length of the string.
                        aDataPacketBuffer.WriteLongAsByte(Username().Length);
                        aDataPacketBuffer.WriteBytes(System.Text.Encoding.ASCII.GetBytes(Username()), 0, -1);

                        // Send PLEN and PASSWD, PASSWD is password string and PLEN is length of the string.
                        aDataPacketBuffer.WriteLongAsByte(Password().Length);
                        aDataPacketBuffer.WriteBytes(System.Text.Encoding.ASCII.GetBytes(Password()), 0, -1);

                        // Now send packet to server.
                        ArraySegment<Byte> aByteArraySegment = aDataPacketBuffer.GetSegment();
                        // The segment is written from index 0 up to Count. The array then goes
                        // back to the shared ArrayPool and must not be touched afterwards.
                        aNetwordStream.Write(aByteArraySegment.Array, 0, aByteArraySegment.Count);
                        System.Buffers.ArrayPool<Byte>.Shared.Return(aByteArraySegment.Array);
                        }

                    // Server responses to authentication request.
                    Byte[] aAuthResponseBuffer = new Byte[2];
                    aNetwordStream.Read(aAuthResponseBuffer, 0, aAuthResponseBuffer.Length);
                    // The second reply byte is the status, and only 0 means the credentials were
                    // accepted.
                    if (aAuthResponseBuffer[1] != 0x00)
                        {
                        // Anything other than 0 means that authentication has failed for username/password that were send.
                        aTcpClient.Close();
                        throw new ConnectionException("Username/Password authentication failed.");
                        }
                    break;
                    }
                // The server accepted neither of the two offered methods.
                case SocksAuthMethod.NoAcceptableMethods:
                    {
                    // No acceptable authentication methods were offered.
                    aTcpClient.Close();
                    throw new ConnectionException("No authenication methods were accepted!");
                    }
                }

            // Send TCP packets.
            SendConnectRequest(aNetwordStream, parConnectToHost, parConnectToPort);

            // Should be connected to destination host trough SOCKS5 proxy server at this point.

            return aTcpClient.Client;
            }
        catch (Exception x)
            {
            // Every failure is wrapped again here, including the ConnectionExceptions thrown
            // above, so callers see the proxy host:port in the message and the original exception
            // as InnerException.
            throw new ConnectionException(String.Format("Error occured creating connection trough SOCKS5 proxy server {0}:{1}.", Address, Port), x);
            }
        }

    #endregion

    #region Private methods.

    /// <summary>
    /// Request layout is VER, CMD, RSV, ATYP, DST.ADDR, DST.PORT. The reply is read on the same
    /// stream, and any reply code other than SUCCEEDED throws.
    /// </summary>
    private void SendConnectRequest(NetworkStream parNetworkStream, String parHostOrIP, Int32 parPort)
        {
        using (BinaryPacketWriter aDataPacketBuffer = new BinaryPacketWriter(false, false, false))
            {
            // VER.
            aDataPacketBuffer.WriteByte((Byte)5);

            // CMD.
            aDataPacketBuffer.WriteEnumAsByte(SocksCommand.Connect);

            // RSV. Reserved but needs to be there.
            aDataPacketBuffer.WriteByte((Byte)0);

            // ATYP, DST.ADDR. Address type and Destination Address.
            if (IPAddress.TryParse(parHostOrIP, out IPAddress aIPAddress) == true)
                {
                // Address is IP address.
                AddressFamily aAddressFamily = aIPAddress.AddressFamily;
                // IPv4 writes 4 address bytes and IPv6 writes 16, with no length prefix. Domain
                // names get a one-byte length prefix instead.
                switch (aAddressFamily)
                    {
                    case AddressFamily.InterNetwork:
                        {
                        // IP v4 Address.
                        aDataPacketBuffer.WriteEnumAsByte(SocksAddressType.IPv4);
                        break;
                        }
                    case AddressFamily.InterNetworkV6:
                        {
                        // IP v6 Address.
                        aDataPacketBuffer.WriteEnumAsByte(SocksAddressType.IPv6);
                        break;
                        }
                    default:
                        {
                        throw new ConnectionException("Parameter " + parHostOrIP + " is an IP address, but IP address family " + Enum.GetName(typeof(AddressFamily), aIPAddress.AddressFamily) + " is not supported.");
                        }
                    }

                // Write IP address bytes.
                aDataPacketBuffer.WriteBytes(aIPAddress.GetAddressBytes(), 0, -1);
                }
            else
                {
                // Address is domain name.
                // Send SocksAddressType.DomainName first.
                aDataPacketBuffer.WriteEnumAsByte(SocksAddressType.DomainName);

                // Write domain name length.
                aDataPacketBuffer.WriteLongAsByte(parHostOrIP.Length);

                // Write domain name bytes.
                aDataPacketBuffer.WriteBytes(System.Text.Encoding.ASCII.GetBytes(parHostOrIP), 0, -1);
                }

            // DST.PORT. Desired destination port in network octet order.
            aDataPacketBuffer.WriteInt16(IPAddress.HostToNetworkOrder((Int16)parPort));

            // Write all bytes and release memory.
            ArraySegment<Byte> aByteArraySegment = aDataPacketBuffer.GetSegment();
            parNetworkStream.Write(aByteArraySegment.Array, 0, aByteArraySegment.Count);
            System.Buffers.ArrayPool<Byte>.Shared.Return(aByteArraySegment.Array);
            }

        // Get Response.
        Byte[] aResponseBuffer = new Byte[255];
        // Only byte 1 (REP) of the reply is examined. The bound address and port that follow are
        // not used.
        parNetworkStream.Read(aResponseBuffer, 0, aResponseBuffer.Length);
        SocksReplyCode aReplyStatus = (SocksReplyCode)aResponseBuffer[1];
        if (aReplyStatus == SocksReplyCode.SUCCEEDED)
            {
            return;
            }

        String aMessage;
        switch (aReplyStatus)
            {
            case SocksReplyCode.GENERAL_SOCKS_SERVER_FAILURE:
                {
                aMessage = "General socks server failure.";
                break;
                }
            case SocksReplyCode.CONNECTION_NOT_ALLOWED_BY_RULESET:
                {
                aMessage = "Connection not allowed by ruleset.";
                break;
                }
            case SocksReplyCode.NETWORK_UNREACHABLE:
                {
                aMessage = "Network unreachable.";
                break;
                }
            case SocksReplyCode.HOST_UNREACHABLE:
                {
                aMessage = "Host unreachable.";
                break;
                }
            case SocksReplyCode.CONNECTION_REFUSED:
                {
                aMessage = "Connection refused.";
                break;
                }
            case SocksReplyCode.TTL_EXPIRED:
                {
                aMessage = "TTL Expired.";
                break;
                }
            case SocksReplyCode.COMMAND_NOT_SUPPORTED:
                {
                aMessage = "Command not supported.";
                break;
                }
            case SocksReplyCode.ADDRESS_TYPE_NOT_SUPPORTED:
                {
                aMessage = "Address type not supproted.";
                break;
                }
            default:
                {
                aMessage = String.Format("Unknown reply status code {0}.", aReplyStatus);
                break;
                }
            }

        // The format receives the reason text, the destination host and the destination port, in
        // that order.
        throw new ConnectionException(String.Format(StringResolver.GetString(-1079767292), aMessage, parHostOrIP, parPort));
        }

    #endregion

    #region Nested types.

    /// <summary>
    /// Values are the protocol's one-byte codes, written to the wire by WriteEnumAsByte.
    /// </summary>
    public enum SocksCommand : int
        {
        Connect = 1,
        }

    /// <summary>
    /// IPv4, DomainName and IPv6 are the ATYP wire codes. None is not sent.
    /// </summary>
    public enum SocksAddressType : int
        {
        None = 0,
        IPv4 = 1,
        DomainName = 3,
        IPv6 = 4,
        }

    /// <summary>
    /// Values match the REP byte of the server's connect reply.
    /// </summary>
    public enum SocksReplyCode : int
        {
        SUCCEEDED = 0,
        GENERAL_SOCKS_SERVER_FAILURE = 1,
        CONNECTION_NOT_ALLOWED_BY_RULESET = 2,
        NETWORK_UNREACHABLE = 3,
        HOST_UNREACHABLE = 4,
        CONNECTION_REFUSED = 5,
        TTL_EXPIRED = 6,
        COMMAND_NOT_SUPPORTED = 7,
        ADDRESS_TYPE_NOT_SUPPORTED = 8,
        }

    #endregion
    }
