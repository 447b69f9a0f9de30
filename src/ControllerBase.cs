/// <summary>
/// Drives one test mode on the instrument for a SlamTestSession: TryStart arms the device, each
/// capture goes to ProcessSample (true ends the run), Begin follows the device's start of a stage,
/// OnTick a device fault, Reset ends the run, and IsComplete is polled for modes without captures.
/// </summary>
public abstract class ControllerBase
{
	public abstract bool TryStart(DeviceBase device);

	/// <summary>
	/// A mode that takes no captures keeps this default and never finishes from one.
	/// </summary>
	public virtual bool ProcessSample(ActionRequest request) => false;

	public abstract void Begin();

	public abstract void OnTick();

	public abstract void Reset(DeviceBase device);

	public abstract bool IsComplete();
}
