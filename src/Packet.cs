using System.Collections.Generic;

/// <summary>
/// One frame of an LSP-AD pattern (StepSequenceBuilder): the pattern memory cells it plays, how
/// often, and its segments. Written as u16 start, u16 end, u16 repeat count, u8 segment count,
/// then each segment's two u16 (ramp samples, hold samples).
/// </summary>
public sealed class Packet
{
	public ushort StartIndex;
	public ushort EndIndex;
	public ushort RepeatCount;
	public List<PairWriter> Segments = new List<PairWriter>();

	public void Write(BinaryPacketWriter writer)
	{
		writer.WriteUInt16(StartIndex);
		writer.WriteUInt16(EndIndex);
		writer.WriteUInt16(RepeatCount);
		writer.WriteLongAsByte(Segments.Count);
		foreach (PairWriter segment in Segments)
			segment.WriteTo(writer);
	}
}
