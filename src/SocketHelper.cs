using System;
using System.Buffers;
using System.IO;
using System.Net.Sockets;

internal static class SocketHelper
{
	/// <summary>
	/// Connects the client, closing it and throwing ConnectionException when the timeout runs out
	/// first.
	/// </summary>
	public static void ConnectWithTimeout(TcpClient client, string host, int port, TimeSpan timeout)
	{
		IAsyncResult result = client.BeginConnect(host, port, null, null);
		if (!result.AsyncWaitHandle.WaitOne(timeout))
		{
			client.Close();
			throw new ConnectionException(string.Format("Connecting to {0}:{1} timed out.", host, port));
		}
		client.EndConnect(result);
	}

	/// <summary>
	/// Writes the finished packet to the stream and gives its pooled array back.
	/// </summary>
	public static void Send(Stream stream, BinaryPacketWriter packet)
	{
		ArraySegment<byte> segment = packet.GetSegment();
		stream.Write(segment.Array, 0, segment.Count);
		ArrayPool<byte>.Shared.Return(segment.Array);
	}
}
