/*
 * Splits float sample arrays into blocks whose size BlockSize reports. The Range variants restrict
 * input to an offset and count, the Into variants add to a caller list and return an int, and
 * Reset restarts the splitter.
 */
#pragma warning disable
internal interface IBlockSplitter
{
    int BlockSize();

    global::System.Collections.Generic.List<float[]> Process(float[] samples);

    global::System.Collections.Generic.List<float[]> ProcessRange(float[] samples, int offset, int count);

    int ProcessInto(float[] samples, global::System.Collections.Generic.IList<float[]> blocks);

    int ProcessRangeInto(float[] samples, int offset, int count, global::System.Collections.Generic.IList<float[]> blocks);

    void Reset();
}
#pragma warning restore
