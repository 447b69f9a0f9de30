/*
 * Routes reading events: readings are added, updated or removed through an ActionRequest, and
 * sources change or are removed by name. Voltage arrives as a UnitsNet ElectricPotential
 * measurement, and the display members bind data, set the mode and show sources or readings.
 */
#pragma warning disable
public interface IEventRouter
{
    void HandleReadingUpdated(ActionRequest request);

    void HandleReadingAdded(ActionRequest request);

    void HandleSourceChanged(string source);

    void HandleReadingRemoved(ActionRequest request);

    void HandleSourceRemoved(string source);

    void HandleVoltage(Measurement<global::UnitsNet.ElectricPotential> measurement);

    void BindDataSource();

    void ApplyDisplayMode(DisplayMode mode);

    void ShowSourceName(string source);

    void ShowReadings(ActionRequest request, int count);
}
#pragma warning restore
