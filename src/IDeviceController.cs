/*
 * Device controller contract: gain get and set, Start, Stop and Reset, plus two async saves. One
 * saves a start/count slice of a DataSeries on a channel, the other saves to a file path.
 */
#pragma warning disable
internal interface IDeviceController
{
    float GetGain();

    void SetGain(float gain);

    global::System.Threading.Tasks.Task ScheduleSaveAsync(DataSeries series, int start, int count, short channel);

    global::System.Threading.Tasks.Task ScheduleSaveAsync(string path, int start, int count);

    void Start();

    void Stop();

    void Reset();
}
#pragma warning restore
