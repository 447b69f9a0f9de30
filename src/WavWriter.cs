using System;

sealed internal class WavWriter : WriterBase
{
    #region Operators

    /**
     * <summary>Opens a wave recording with the given format</summary>
     * <param name="sampleRate_Hz">Sample rate in Hz - default is 44100Hz</param> 
     * <param name="nChannels">Number of channels (default = 1: mono)</param> 
     * <param name="bitdepth">Bit depth - number of bits per sample / amplitude -  default is 16</param>
     */
    public void WriteHeader(int sampleRate_Hz = 44100, short nChannels = 1, short bitdepth = 16) 
    {
        // Only this first command's result is checked. The format and start commands that follow
        // ignore their return codes.
        if (WinMmNative.MciSendString(StringResolver.GetString(-1079716656), null, 0, 0) != 0)
            throw new InvalidOperationException(StringResolver.GetString(-1079716732));

        string hdr = StringResolver.GetString(-1079716679);
        object[] args = new object[5];
        // Block align is the bytes per sample frame. Stereo 16-bit gives 2 * 16 / 8 = 4.
        args[0] = nChannels * bitdepth / 8;
        args[1] = bitdepth;
        args[2] = sampleRate_Hz;
        args[3] = nChannels;
        // Average bytes per second is the sample rate times block align. 44100 Hz stereo 16-bit
        // gives 44100 * 4 = 176400.
        args[4] = sampleRate_Hz * nChannels * bitdepth / 8;
        WinMmNative.MciSendString(string.Format(hdr, args), null, 0, 0);
        WinMmNative.MciSendString(StringResolver.GetString(-1079716811), null, 0, 0);
    }

    /**
     * <summary>Saves the recording to the given file and closes it</summary>
     * <param name="fname">Target filename of the .wav file</param>
     */
    public void ReportSavedFile(string fname)
    {
        WinMmNative.MciSendString(StringResolver.GetString(-1079714880), null, 0, 0);
        string hdr = StringResolver.GetString(-1079714835);
        // Quotes are removed so the name cannot close the quoted filename inside the command
        // string. A null name stays null.
        string safeName = fname?.Replace("\"", string.Empty);
        WinMmNative.MciSendString(string.Format(hdr, (object)safeName), null, 0, 0);
        WinMmNative.MciSendString(StringResolver.GetString(-1079714826), null, 0, 0);
    }

    #endregion Operators
}
