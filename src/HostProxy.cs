using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// A SOCKS4 client: the proxy is sent the destination's IPv4 address and a user id, and takes no
/// password.
/// </summary>
internal sealed class HostProxy : ConnectionBase
    {
    private String m_ProxyHost;
    private Int32 m_ProxyPort;
    private String m_UserId;

    public HostProxy(String parProxyHost, Int32 parProxyPort, String parUserId)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }
        if (parProxyPort <= 0 || parProxyPort > 65535) { throw new ArgumentOutOfRangeException("Proxy Port value must be greater than 0 and less than 65535."); }

        // Set object properties.
        m_ProxyHost = parProxyHost;
        m_ProxyPort = parProxyPort;
        m_UserId = parUserId ?? String.Empty;
        }

    /// <summary>
    /// Connects to the proxy and sends a CONNECT request for the destination. It returns the proxy
    /// socket, which by then is tunnelled to parConnectToHost:parConnectToPort.
    /// </summary>
    public Socket Connect2(String parConnectToHost, Int32 parConnectToPort)
        {
        TcpClient aTcpClient = new TcpClient();
        try
            {
            SocketHelper.ConnectWithTimeout(aTcpClient, m_ProxyHost, m_ProxyPort, TimeSpan.FromSeconds(1));
            NetworkStream aNetworkStream = aTcpClient.GetStream();

            // SOCKS4 carries only IPv4 addresses, so a host name is resolved here.
            IPAddress aIPAddress = Dns.GetHostAddresses(parConnectToHost).First(a => a.AddressFamily == AddressFamily.InterNetwork);

            // VN 4, CD 1 (connect), DSTPORT in network order, DSTIP, then USERID ended by a zero byte.
            using (BinaryPacketWriter aDataPacketBuffer = new BinaryPacketWriter(false, false, false))
                {
                aDataPacketBuffer.WriteByte((Byte)4);
                aDataPacketBuffer.WriteByte((Byte)1);
                aDataPacketBuffer.WriteInt16(IPAddress.HostToNetworkOrder((Int16)parConnectToPort));
                aDataPacketBuffer.WriteBytes(aIPAddress.GetAddressBytes(), 0, -1);
                aDataPacketBuffer.WriteFixedString(m_UserId, m_UserId.Length + 1);
                SocketHelper.Send(aNetworkStream, aDataPacketBuffer);
                }

            // The reply is VN, CD, DSTPORT, DSTIP; only CD 90 means the request was granted.
            Byte[] aResponseBuffer = new Byte[8];
            aNetworkStream.Read(aResponseBuffer, 0, aResponseBuffer.Length);
            if (aResponseBuffer[1] != 90) { throw new ConnectionException(String.Format("Request rejected, reply code {0}.", aResponseBuffer[1])); }

            return aTcpClient.Client;
            }
        catch (Exception x)
            {
            aTcpClient.Close();
            throw new ConnectionException(String.Format("Error occured creating connection trough SOCKS4 proxy server {0}:{1}.", m_ProxyHost, m_ProxyPort), x);
            }
        }
    }
