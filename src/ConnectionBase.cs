using System;
using System.Net.Sockets;

/// <summary>
/// A proxy that DeviceSession reaches its backend through. Connect2 returns a socket that is
/// already tunnelled to the destination.
/// </summary>
internal interface ConnectionBase
{
	Socket Connect2(String parConnectToHost, Int32 parConnectToPort);
}
