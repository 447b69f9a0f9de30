/*
 * Reads and writes a binary model layout made of a fixed prefix, a table of section offsets and
 * counts, and seven sections: one header record, then bone, mesh, name, tag, track and extra
 * lists. Write emits the table with zero placeholders, writes each section, and then overwrites
 * each placeholder with that section's position measured from where the model began. Read takes
 * the whole table first and then seeks to every section through its stored offset, so sections are
 * found by offset rather than by their order in the stream. Each nested record begins with a
 * four-byte tag and reads its fields in the same order it writes them.
 */
using System;
using System.Collections.Generic;
using System.Text;

public sealed class ModelFile
{
    public UInt16 Revision;
    public byte Flags;
    public uint PositionCount;
    public uint NormalCount;
    public FileHeader Header;
    /// <summary>
    /// Written as the fourth byte, right after Flags. Read replaces it with the stored value.
    /// </summary>
    public byte ComponentSize = 4;
    public List<BoneEntry> Groups = new List<BoneEntry>();
    public List<MeshEntry> Meshes = new List<MeshEntry>();
    public List<string> Names = new List<string>();
    public List<byte> Tags = new List<byte>();
    public List<KeyframeTrack> Tracks = new List<KeyframeTrack>();
    public List<ExtraRecord> Extras = new List<ExtraRecord>();

    public ModelFile() { }
    /// <summary>
    /// Each string must contain "0x". The text starting five characters after that marker is kept,
    /// commas are removed, and the remainder is parsed as one hex byte, so every string yields
    /// exactly one byte. The input array is modified in place. The reader receives the byte count
    /// as four bytes, then the bytes themselves, before Read parses them.
    /// </summary>
    public ModelFile(string[] hexStrings)
    {
        byte[] data = new byte[hexStrings.Length];
        for (int i = 0; i < hexStrings.Length; i++)
        {
            int indx = hexStrings[i].IndexOf("0x");
            hexStrings[i] = hexStrings[i].Remove(0, indx + 5).Replace(",", string.Empty);
            data[i] = byte.Parse(hexStrings[i], System.Globalization.NumberStyles.HexNumber);
        }
        BinaryStreamReader lf = new BinaryStreamReader(4);
        lf.Write2(new ArraySegment<byte>(BitConverter.GetBytes(data.Length), 0, 4), 0);
        lf.Write2(new ArraySegment<byte>(data, 0, data.Length), 0);
        Read(lf);
    }

    public void Write(BinaryPacketWriter lfs)
    {
        // Offsets stored in the table are relative to this position, so a model written after
        // other data in the same writer still counts offsets from its own first byte.
        long start = lfs.GetLength();
        lfs.WriteUInt16(Revision);
        lfs.WriteByte(Flags);
        lfs.WriteByte(ComponentSize);
        lfs.WriteUInt32(PositionCount);
        lfs.WriteUInt32(NormalCount);

        long headerOffset = 0;
        long groupsOffset = 0;
        long namesOffset = 0;
        long tagsOffset = 0;
        long meshesOffset = 0;
        long tracksOffset = 0;
        long extrasOffset = 0;

        // Each offset variable records where a zero placeholder sits, so the placeholder can be
        // overwritten once its section's position is known. The table holds thirteen four-byte
        // values. After the 12-byte prefix above (2+1+1+4+4), that places the header section 64
        // bytes past start, which is the first value patched below.
        headerOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Groups.Count);
        groupsOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Meshes.Count);
        meshesOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Names.Count);
        namesOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Tags.Count);
        tagsOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Tracks.Count);
        tracksOffset = lfs.GetLength();
        lfs.WriteInt32(0);
        lfs.WriteInt32(Extras.Count);
        extrasOffset = lfs.GetLength();
        lfs.WriteInt32(0);

        lfs.WriteInt32At(headerOffset, lfs.GetLength() - start);
        // Header must be set before Write runs. The parameterless constructor leaves it null,
        // while CreateDefault and Read both assign it.
        this.Header.Write(lfs);
        lfs.WriteInt32At(groupsOffset, lfs.GetLength() - start);
        for (int i = 0; i < Groups.Count; i++)
        {
            Groups[i].Write(lfs);
        }
        lfs.WriteInt32At(meshesOffset, lfs.GetLength() - start);
        for (int i = 0; i < Meshes.Count; i++)
        {
            Meshes[i].Write(lfs);
        }
        lfs.WriteInt32At(namesOffset, lfs.GetLength() - start);
        for (int i = 0; i < this.Names.Count; i++)
        {
            // Each name takes exactly 20 bytes, matching ReadFixedString(20) in Read, so any
            // change in width must be made in both places.
            lfs.WriteFixedString(this.Names[i], 20);
        }
        lfs.WriteInt32At(tagsOffset, lfs.GetLength() - start);
        for (int i = 0; i < this.Tags.Count; i++)
        {
            lfs.WriteByte(this.Tags[i]);
        }
        lfs.WriteInt32At(tracksOffset, lfs.GetLength() - start);
        for (int i = 0; i < Tracks.Count; i++)
        {
            Tracks[i].Write(lfs);
        }
        lfs.WriteInt32At(extrasOffset, lfs.GetLength() - start);
        for (int i = 0; i < Extras.Count; i++)
        {
            Extras[i].Write(lfs);
        }
    }

    /// <summary>
    /// Appends to the existing lists rather than replacing them, so calling it twice, or on a
    /// CreateDefault result, leaves extra entries.
    /// </summary>
    public void Read(BinaryStreamReader lf)
    {
        Revision = lf.ReadUInt16();
        this.Flags = lf.ReadByte2();
        this.ComponentSize = lf.ReadByte2();
        this.PositionCount = lf.ReadUInt32();
        this.NormalCount = lf.ReadUInt32();

        // The table alternates count and offset after the header offset, in the same order that
        // Write emits them. Counts are read as unsigned values even though Write stores them as
        // Int32.
        int headerOffset = lf.ReadInt32();
        uint groupCount = lf.ReadUInt32();
        int groupsOffset = lf.ReadInt32();
        uint meshCount = lf.ReadUInt32();
        int meshesOffset = lf.ReadInt32();
        uint nameCount = lf.ReadUInt32();
        int namesOffset = lf.ReadInt32();
        uint tagCount = lf.ReadUInt32();
        int tagsOffset = lf.ReadInt32();
        uint trackCount = lf.ReadUInt32();
        int tracksOffset = lf.ReadInt32();
        uint extraCount = lf.ReadUInt32();
        int extrasOffset = lf.ReadInt32();

        // Each seek goes four bytes past the stored offset. Sections are read in a fixed order,
        // but because of the seeks, their order in the stream does not matter.
        lf.Seek(headerOffset + 4);
        this.Header = new FileHeader();
        this.Header.Read(lf);

        lf.Seek(groupsOffset + 4);
        for (uint i = 0; i < groupCount; i++)
        {
            // The entry is added before it is filled, so index i always refers to the record just
            // created.
            Groups.Add(new BoneEntry());
            Groups[(int)i].Read(lf);
        }

        lf.Seek(meshesOffset + 4);
        for (uint i = 0; i < meshCount; i++)
        {
            Meshes.Add(new MeshEntry());
            Meshes[(int)i].Read(lf);
        }

        lf.Seek(namesOffset + 4);
        for (uint i = 0; i < nameCount; i++)
        {
            this.Names.Add(lf.ReadFixedString(20));
        }

        lf.Seek(tagsOffset + 4);
        for (uint i = 0; i < tagCount; i++)
        {
            this.Tags.Add(lf.ReadByte2());
        }

        lf.Seek(tracksOffset + 4);
        for (uint i = 0; i < trackCount; i++)
        {
            Tracks.Add(new KeyframeTrack());
            Tracks[(int)i].Read(lf);
        }

        lf.Seek(extrasOffset + 4);
        for (uint i = 0; i < extraCount; i++)
        {
            Extras.Add(new ExtraRecord());
            Extras[(int)i].Read(lf);
        }

    }

    /// <summary>
    /// Header and every list except Tracks receive one zeroed entry, and Names holds the literal
    /// "null", so the result can be passed straight to Write.
    /// </summary>
    public static ModelFile CreateDefault()
    {
        ModelFile h = new ModelFile();
        h.Revision = 0;
        h.ComponentSize = 4;
        h.Flags = 0;
        h.PositionCount = 0;
        h.NormalCount = 0;
        h.Header = new ModelFile.FileHeader() { Width = 0, Height = 0 };
        h.Groups = new List<BoneEntry>() { new BoneEntry() { ValueA = 0U, ValueB = 0U, ValueC = 0U, ValueD = 0U, ValueE = 0U } };
        h.Meshes = new List<MeshEntry>() { new MeshEntry() { VertexCount = 0U, IndexOffset = 0U, IndexCount = 0U, LodIndex = 0, Flags = 0, BoundsOffset = 0U, BoundsCount = 0U } };
        h.Names = new List<string>() { "null" };
        h.Tags = new List<byte>() { 0 };
        h.Tracks = new List<KeyframeTrack>() { };
        h.Extras = new List<ExtraRecord>() { new ExtraRecord() };
        return h;
    }

    public sealed class ExtraRecord
    {
        public ushort Kind;
        public short OffsetX;
        public short OffsetY;
        public int Left;
        public int Top;
        /// <summary>
        /// A new record carries a tag built from the first four ASCII bytes of a resolved string,
        /// taken in the machine's byte order. Read overwrites it with whatever the stream holds and
        /// does not compare it.
        /// </summary>
        public uint Tag = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(StringResolver.GetString(-1079743761)), 0);

        public void Write(BinaryPacketWriter lfs)
        {
            // Read consumes the same six fields in this order, so a change on one side needs the
            // matching change on the other.
            lfs.WriteUInt32(Tag);
            lfs.WriteUInt16(Kind);
            lfs.WriteInt16(OffsetX);
            lfs.WriteInt16(OffsetY);
            lfs.WriteInt32(Left);
            lfs.WriteInt32(Top);
        }

        public void Read(BinaryStreamReader lf)
        {
            Tag = lf.ReadUInt32();
            Kind = lf.ReadUInt16();
            OffsetX = lf.ReadInt16();
            OffsetY = lf.ReadInt16();
            Left = lf.ReadInt32();
            Top = lf.ReadInt32();
        }
    }

    public sealed class BoneEntry
    {
        public uint ValueA;
        public uint ValueB;
        public uint ValueC;
        public uint ValueD;
        public uint ValueE;
        /// <summary>
        /// Same tag scheme as ExtraRecord, from a different resolved string. The record is the tag
        /// plus five unsigned values, 24 bytes when each value takes four bytes.
        /// </summary>
        public uint Tag = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(StringResolver.GetString(-1079743782)), 0);

        public void Write(BinaryPacketWriter lfs)
        {
            lfs.WriteUInt32(Tag);
            lfs.WriteUInt32(ValueA);
            lfs.WriteUInt32(ValueB);
            lfs.WriteUInt32(ValueC);
            lfs.WriteUInt32(ValueD);
            lfs.WriteUInt32(ValueE);
        }

        public void Read(BinaryStreamReader lf)
        {
            Tag = lf.ReadUInt32();
            ValueA = lf.ReadUInt32();
            ValueB = lf.ReadUInt32();
            ValueC = lf.ReadUInt32();
            ValueD = lf.ReadUInt32();
            ValueE = lf.ReadUInt32();
        }
    }

    public sealed class FileHeader
    {
        public ushort Width;
        public ushort Height;
        public byte Mode;
        public uint DataOffset;
        public int DataCount;
        /// <summary>
        /// Same tag scheme, from its own resolved string. Read accepts any stored value.
        /// </summary>
        public uint Tag = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(StringResolver.GetString(-1079743696)), 0);

        public void Write(BinaryPacketWriter lfs)
        {
            lfs.WriteUInt32(Tag);
            lfs.WriteUInt16(Width);
            lfs.WriteUInt16(Height);
            lfs.WriteByte(Mode);
            lfs.WriteUInt32(DataOffset);
            lfs.WriteInt32(DataCount);
        }

        public void Read(BinaryStreamReader lf)
        {
            Tag = lf.ReadUInt32();
            Width = lf.ReadUInt16();
            Height = lf.ReadUInt16();
            Mode = lf.ReadByte2();
            DataOffset = lf.ReadUInt32();
            DataCount = lf.ReadInt32();
        }
    }

    public sealed class MeshEntry
    {
        public uint VertexOffset;
        public uint VertexCount;
        public uint IndexOffset;
        public uint IndexCount;
        public ushort MaterialIndex;
        public byte LodIndex;
        public byte Flags;
        public uint BoundsOffset;
        public uint BoundsCount;
        public uint Tag = BitConverter.ToUInt32(Encoding.ASCII.GetBytes(StringResolver.GetString(-1079743803)), 0);
        /// <summary>
        /// New entries are written with version 2. Read replaces this with the stored version
        /// without checking it.
        /// </summary>
        public uint Version = 2U;

        public void Write(BinaryPacketWriter lfs)
        {
            lfs.WriteUInt32(Tag);
            lfs.WriteUInt32(Version);
            lfs.WriteUInt32(VertexOffset);
            lfs.WriteUInt32(VertexCount);
            lfs.WriteUInt32(IndexOffset);
            lfs.WriteUInt32(IndexCount);
            lfs.WriteUInt16(MaterialIndex);
            lfs.WriteByte(LodIndex);
            lfs.WriteByte(Flags);
            lfs.WriteUInt32(BoundsOffset);
            lfs.WriteUInt32(BoundsCount);
        }

        public void Read(BinaryStreamReader lf)
        {
            Tag = lf.ReadUInt32();
            Version = lf.ReadUInt32();
            VertexOffset = lf.ReadUInt32();
            VertexCount = lf.ReadUInt32();
            IndexOffset = lf.ReadUInt32();
            IndexCount = lf.ReadUInt32();
            MaterialIndex = lf.ReadUInt16();
            LodIndex = lf.ReadByte2();
            Flags = lf.ReadByte2();
            BoundsOffset = lf.ReadUInt32();
            BoundsCount = lf.ReadUInt32();
        }
    }

    public sealed class KeyframeTrack
    {
        public byte Interpolation;
        public byte Easing;
        public byte Channel;
        public byte Axis;
        public short TimeScale;
        public ushort KeyCount;
        public byte Flags;
        public short Bias;
        public ushort Stride;
        public short PivotX;
        public short PivotY;
        public long Start;
        public long End;
        public long Duration;
        public long Phase;
        /// <summary>
        /// Unlike the other records, the default tag here is a fixed number rather than one derived
        /// from a resolved string.
        /// </summary>
        public uint Tag = 1413827920U;

        public void Write(BinaryPacketWriter lfs)
        {
            lfs.WriteUInt32(Tag);
            lfs.WriteByte(Interpolation);
            lfs.WriteByte(Easing);
            lfs.WriteByte(Channel);
            lfs.WriteByte(Axis);
            lfs.WriteInt16(TimeScale);
            lfs.WriteUInt16(KeyCount);
            lfs.WriteByte(Flags);
            lfs.WriteInt16(Bias);
            lfs.WriteUInt16(Stride);
            lfs.WriteInt16(PivotX);
            lfs.WriteInt16(PivotY);
            // The four 64-bit values come last, and Read expects them in the same order.
            lfs.WriteInt64(Start);
            lfs.WriteInt64(End);
            lfs.WriteInt64(Duration);
            lfs.WriteInt64(Phase);
        }

        public void Read(BinaryStreamReader lf)
        {
            Tag = lf.ReadUInt32();
            Interpolation = lf.ReadByte2();
            Easing = lf.ReadByte2();
            Channel = lf.ReadByte2();
            Axis = lf.ReadByte2();
            TimeScale = lf.ReadInt16();
            KeyCount = lf.ReadUInt16();
            Flags = lf.ReadByte2();
            Bias = lf.ReadInt16();
            Stride = lf.ReadUInt16();
            PivotX = lf.ReadInt16();
            PivotY = lf.ReadInt16();
            Start = lf.ReadInt64();
            End = lf.ReadInt64();
            Duration = lf.ReadInt64();
            Phase = lf.ReadInt64();
        }
    }
}
