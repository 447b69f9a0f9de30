/*
 * Device model codes, with Invalid as -1, and the sweep spacing choice, linear or logarithmic.
 */
namespace LibSlammer
{
    public enum LSDeviceType : int
    {
        Invalid=-1,
        LSS_1 = 1,
        LSS_5 = 5,
        LSS_25 = 25,
        LSP_8 = 8,
        LSP_40 = 40,
        LSP_200 = 200,
        LSP_1000 = 1000,
        LSP_RS = 21075,
        LSP_JR = 19026,
        LSP_AD = 16708,
    }

    public enum SweepType
    {
        Linear,
        Logarithmic
    }
}
