/// <summary>
/// Reports X, Y and Z values, a weight and three boolean flags.
/// </summary>
internal interface IDeviceStatus
{
    double X();
    double Y();
    double Z();
    double Weight();
    bool IsEnabled();
    bool IsSet();
    bool IsDefault();
}
