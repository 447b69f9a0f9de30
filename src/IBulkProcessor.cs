/*
 * Processes an ActionRequest together with an array of DataSeries2 in one call.
 */
#pragma warning disable
public interface IBulkProcessor
{
    void Process(ActionRequest request, DataSeries2[] series);
}
#pragma warning restore
