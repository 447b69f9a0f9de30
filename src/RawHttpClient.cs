using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// An HTTP proxy client: the tunnel is opened with a CONNECT request, with Basic credentials when a
/// user name is given.
/// </summary>
internal sealed class RawHttpClient : ConnectionBase
    {
    private String m_ProxyHost;
    private Int32 m_ProxyPort;
    private String m_Username;
    private String m_Password;

    public RawHttpClient(String parProxyHost, Int32 parProxyPort, String parUsername, String parPassword)
        {
        // Validate parameters.
        if (String.IsNullOrEmpty(parProxyHost)) { throw new ArgumentNullException("Proxy Host can not be NULL or empty."); }
        if (parProxyPort <= 0 || parProxyPort > 65535) { throw new ArgumentOutOfRangeException("Proxy Port value must be greater than 0 and less than 65535."); }

        // Set object properties.
        m_ProxyHost = parProxyHost;
        m_ProxyPort = parProxyPort;
        m_Username = parUsername;
        m_Password = parPassword;
        }

    /// <summary>
    /// Connects to the proxy and asks it to CONNECT to the destination. It returns the proxy socket,
    /// which by then is tunnelled to parConnectToHost:parConnectToPort.
    /// </summary>
    public Socket Connect2(String parConnectToHost, Int32 parConnectToPort)
        {
        TcpClient aTcpClient = new TcpClient();
        try
            {
            SocketHelper.ConnectWithTimeout(aTcpClient, m_ProxyHost, m_ProxyPort, TimeSpan.FromSeconds(1));
            NetworkStream aNetworkStream = aTcpClient.GetStream();

            String aRequest = String.Format("CONNECT {0}:{1} HTTP/1.1\r\nHost: {0}:{1}\r\n", parConnectToHost, parConnectToPort);
            if (!String.IsNullOrWhiteSpace(m_Username))
                {
                aRequest += "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(m_Username + ":" + m_Password)) + "\r\n";
                }
            Byte[] aRequestBuffer = Encoding.ASCII.GetBytes(aRequest + "\r\n");
            aNetworkStream.Write(aRequestBuffer, 0, aRequestBuffer.Length);

            // The reply head is read one byte at a time up to its blank line, so that no byte of
            // the tunnel behind it is taken.
            StringBuilder aResponse = new StringBuilder();
            while (!aResponse.ToString().EndsWith("\r\n\r\n"))
                {
                Int32 aByte = aNetworkStream.ReadByte();
                if (aByte < 0) { throw new ConnectionException("The proxy closed the connection."); }
                aResponse.Append((Char)aByte);
                }

            // Status line "HTTP/1.x 200 ...": any other status refuses the tunnel.
            String aStatusLine = aResponse.ToString().Split('\r')[0];
            if (aStatusLine.Split(' ').ElementAtOrDefault(1) != "200") { throw new ConnectionException(aStatusLine); }

            return aTcpClient.Client;
            }
        catch (Exception x)
            {
            aTcpClient.Close();
            throw new ConnectionException(String.Format("Error occured creating connection trough HTTP proxy server {0}:{1}.", m_ProxyHost, m_ProxyPort), x);
            }
        }
    }
