/*
 * Disposable, serializable connection to a device with settable port, LibSlammer device type and
 * address, an open check, a Send that returns success as a bool, Duplicate, Save to a BinaryWriter
 * and a channel list.
 */
using System;
using System.IO;
using LibSlammer;

public interface IDeviceConnection : IDisposable, ISerializableRecord
{
	int GetPort();

	void SetPort(int p0);

	LSDeviceType GetDeviceType();

	void SetDeviceType(LSDeviceType p0);

	string GetAddress();

	void SetAddress(string p0);

	bool IsOpen();

	bool Send(int p0, LSDeviceType p1, byte p2, PowerModuleReading p3);

	IDeviceConnection Duplicate();

	void Save(BinaryWriter p0);

	ITypeQuery[] GetChannels();
}
