using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed class WaveFile : IChainCollection
{
    private List<DataSeries> m_channels;
    private GridLayout m_format;
    public short[] ChannelOrder;

    public List<DataSeries> GetItems()
    {
        return m_channels;
    }

    protected void SetChannels(List<DataSeries> Channels)
    {
        m_channels = Channels;
    }

    public GridLayout GetFormat()
    {
        return m_format;
    }

    protected void SetFormat(GridLayout format)
    {
        m_format = format;
    }
    #region Methods
    /// <summary>
    /// Reads a RIFF/WAVE stream into one series per channel.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> to read.</param>
    /// <param name="normalize">If true, then integer samples are scaled to the range [-1, 1)</param>
    protected void ReadWave(Stream stream, bool normalize)
    {
        GridLayout format = new GridLayout();
        using (BinaryReader reader = new BinaryReader(stream, Encoding.ASCII, true))
        {
            // Read RIFF header
            if (reader.ReadInt32() != 0x46464952)
            {
                throw new FormatException("Bad Sauce -- no RIFF header");
            }

            // Read and ignore length of RIFF block
            reader.ReadInt32();

            // Check WAVE type
            if (reader.ReadInt32() != 0x45564157)
            {
                throw new FormatException("Bad Sauce -- Not a CUA file");
            }

            // Go through the stream till we find "fmt " or the end of the stream
            long formatPos = reader.BaseStream.Position;
            for (; formatPos != reader.BaseStream.Length - 1; formatPos++)
            {
                reader.BaseStream.Position = formatPos;
                if (reader.ReadInt32() == 544501094) // "fmt "
                    break;
            }

            if (formatPos == reader.BaseStream.Length - 1)
                throw new FormatException(StringResolver.GetString(-1079715191));

            // Read format chunk
            int dwChunkSize = reader.ReadInt32();
            format.RowStart = reader.ReadInt16();     // format type (1: PCM, 3: float)
            format.ColumnStart = reader.ReadInt16();  // channel count
            format.RowCount = reader.ReadInt32();     // sample rate
            format.ColumnCount = reader.ReadInt32();  // average bytes per second
            format.RowStride = reader.ReadInt16();    // block align
            format.ColumnStride = reader.ReadInt16(); // bits per sample
            SetFormat(format);

            if (dwChunkSize == 18)
            {
                // Skip extra format bytes
                short cbSize = reader.ReadInt16();
                reader.ReadBytes(cbSize);
            }

            // Go through the stream till we find "data" or the end of the stream
            long dataPos = reader.BaseStream.Position;
            for (; dataPos != reader.BaseStream.Length - 1; dataPos++)
            {
                reader.BaseStream.Position = dataPos;
                if (reader.ReadInt32() == 1635017060) // "data"
                    break;
            }

            if (dataPos == reader.BaseStream.Length - 1)
                throw new FormatException("Failed to find WAVE DataBlock");

            // Found data block
            int dwSamples = reader.ReadInt32();
            if (format.ColumnStart <= 0)
                throw new FormatException("Invalid WAVE channel count");
            if (format.ColumnStride < 8)
                throw new FormatException("Invalid WAVE bits per sample");
            if (dwSamples < 0 || dwSamples > reader.BaseStream.Length - reader.BaseStream.Position)
                throw new FormatException("Invalid WAVE data size");
            dwSamples /= format.ColumnStart;
            dwSamples /= format.ColumnStride / 8;

            SetChannels(new List<DataSeries>());
            for (int i = 0; i < format.ColumnStart; ++i)
            {
                GetItems().Add(new DataSeries(format.RowCount, dwSamples, 0f));
            }

            switch (format.ColumnStride)
            {
                case 8:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < format.ColumnStart; ++channel)
                        {
                            GetItems()[channel][sample] = reader.ReadByte() - 128;
                            if (normalize)
                                GetItems()[channel][sample] /= 128f;
                        }
                    }
                    return;
                case 16:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < format.ColumnStart; ++channel)
                        {
                            GetItems()[channel][sample] = reader.ReadInt16();
                            if (normalize)
                                GetItems()[channel][sample] /= 32768f;
                        }
                    }
                    return;
                case 32:
                    if (format.RowStart == 1)
                    {
                        for (int sample = 0; sample < dwSamples; ++sample)
                        {
                            for (int channel = 0; channel < format.ColumnStart; ++channel)
                            {
                                GetItems()[channel][sample] = reader.ReadInt32();
                                if (normalize)
                                    GetItems()[channel][sample] /= 2147483648f;
                            }
                        }
                        return;
                    }
                    if (format.RowStart == 3)
                    {
                        for (int sample = 0; sample < dwSamples; ++sample)
                        {
                            for (int channel = 0; channel < format.ColumnStart; ++channel)
                            {
                                GetItems()[channel][sample] = reader.ReadSingle();
                            }
                        }
                        return;
                    }
                    break;
                case 24:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < format.ColumnStart; ++channel)
                        {
                            byte low = reader.ReadByte();
                            byte mid = reader.ReadByte();
                            byte high = reader.ReadByte();
                            GetItems()[channel][sample] = low << 8 | mid << 16 | high << 24;
                            if (normalize)
                                GetItems()[channel][sample] /= 2147483648f;
                        }
                    }
                    return;
                default:
                    throw new ArgumentException(string.Concat(StringResolver.GetString(-1079715049),
                        string.Join<short>(StringResolver.GetString(-1079767004), ChannelOrder)));
            }
        }
    }

    /// <summary>
    /// Writes the channels as a RIFF/WAVE image.
    /// </summary>
    /// <param name="normalized">If true, then the samples are scaled from the range [-1, 1)</param>
    public byte[] ToBytes(bool normalized)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            WriteWave(stream, normalized);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Writes the channels as a RIFF/WAVE stream.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> to write.</param>
    /// <param name="normalized">If true, then the samples are scaled from the range [-1, 1)</param>
    public void WriteWave(Stream stream, bool normalized)
    {
        using (BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII, true))
        {
            int dwSamples = GetItems()[0].GetLength();

            // RIFF header
            writer.Write(0x46464952);
            int dwDataSize = dwSamples * GetFormat().ColumnStart * GetFormat().ColumnStride / 8;
            writer.Write(36 + dwDataSize);
            writer.Write(0x45564157);

            // Format chunk
            writer.Write(544501094);
            writer.Write(16);
            writer.Write(GetFormat().RowStart);
            writer.Write(GetFormat().ColumnStart);
            writer.Write(GetFormat().RowCount);
            writer.Write(GetFormat().ColumnCount);
            writer.Write(GetFormat().RowStride);
            writer.Write(GetFormat().ColumnStride);

            // Data chunk
            writer.Write(1635017060);
            writer.Write(dwDataSize);

            switch (GetFormat().ColumnStride)
            {
                case 8:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < GetFormat().ColumnStart; ++channel)
                        {
                            float value = normalized ? GetItems()[channel][sample] * 128f + 128f : GetItems()[channel][sample];
                            writer.Write((sbyte)value);
                        }
                    }
                    return;
                case 16:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < GetFormat().ColumnStart; ++channel)
                        {
                            float value = normalized ? GetItems()[channel][sample] * 32768f : GetItems()[channel][sample];
                            writer.Write((short)value);
                        }
                    }
                    return;
                case 32:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < GetFormat().ColumnStart; ++channel)
                        {
                            float value = normalized ? GetItems()[channel][sample] * 2147483648f : GetItems()[channel][sample];
                            writer.Write((int)value);
                        }
                    }
                    return;
                case 24:
                    for (int sample = 0; sample < dwSamples; ++sample)
                    {
                        for (int channel = 0; channel < GetFormat().ColumnStart; ++channel)
                        {
                            int value = (int)(normalized ? GetItems()[channel][sample] * 2147483648f : GetItems()[channel][sample]);
                            writer.Write((byte)(value >> 8));
                            writer.Write((byte)(value >> 16));
                            writer.Write((byte)(value >> 24));
                        }
                    }
                    return;
            }
        }
    }

    /// <summary>
    /// Gets a single channel, or the sum, the mean or the interleaving of all channels.
    /// </summary>
    public DataSeries this[ChainKey key]
    {
        get
        {
            if (key != ChainKey.Interleaved && key != ChainKey.Sum && key != ChainKey.Mean)
                return GetItems()[(int)key];

            if (GetFormat().ColumnStart == 1)
                return GetItems()[0];

            int length = GetItems()[0].GetLength();

            if (key == ChainKey.Sum)
            {
                float[] sum = new float[length];
                for (int sample = 0; sample < sum.Length; ++sample)
                {
                    for (int channel = 0; channel < GetItems().Count; ++channel)
                    {
                        sum[sample] += GetItems()[channel][sample];
                    }
                }
                return new DataSeries(GetFormat().RowCount, sum, false);
            }

            if (key == ChainKey.Mean)
            {
                float[] mean = new float[length];
                for (int sample = 0; sample < mean.Length; ++sample)
                {
                    for (int channel = 0; channel < GetItems().Count; ++channel)
                    {
                        mean[sample] += GetItems()[channel][sample];
                    }
                    mean[sample] /= GetItems().Count;
                }
                return new DataSeries(GetFormat().RowCount, mean, false);
            }

            float[] interleaved = new float[GetFormat().ColumnStart * length];
            int index = 0;
            for (int sample = 0; sample < length; ++sample)
            {
                for (int channel = 0; channel < GetFormat().ColumnStart; ++channel)
                {
                    interleaved[index++] = GetItems()[channel][sample];
                }
            }
            return new DataSeries(GetFormat().RowCount, interleaved, false);
        }
    }
    #endregion
}
