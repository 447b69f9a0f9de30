/*
 * Splits float samples into frames of frameSize, either across the whole array or across an
 * offset/count range.
 */
#pragma warning disable
internal interface IFrameSplitter
{
    global::System.Collections.Generic.List<float[]> Split(float[] samples, int frameSize);

    global::System.Collections.Generic.List<float[]> Split(float[] samples, int offset, int count, int frameSize);
}
#pragma warning restore
