/*
 * Test mode codes 0 to 6, with None being zero.
 */
namespace SlamminGUI.Slamming
{
    public enum TestMode
    {
        None = 0,
        Transient = 1,
        PulseTrain = 2,
        Impedance = 3,
        DCLoad = 4,
        Delay = 5,
        WaveformInjection = 6
    }
}
