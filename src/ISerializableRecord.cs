/*
 * Named record read from a BinaryReader with an int argument and written to a BinaryWriter.
 */
using System.IO;

public interface ISerializableRecord
{
	string GetName();

	void Read(BinaryReader p0, int p1);

	void Write(BinaryWriter p0);
}
