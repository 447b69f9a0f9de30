/*
 * Reads a float level from a sensor and supports calibration.
 */
#pragma warning disable
internal interface ISensorInput
{
    float ReadLevel();

    void Calibrate();
}
#pragma warning restore
