using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// The instruments present, one DeviceConnection per device path. From StartScanning on, the bus is looked at
/// every second: a new path gets a connection (DeviceAdded) that is then initialized, a connection
/// whose device was lost is initialized again when its path is back, and a path that is gone is
/// dropped (DeviceRemoved) unless its connection is busy restarting the device, which comes back
/// under the same path.
/// </summary>
public static class DeviceRegistry
{
	private static readonly Dictionary<string, DeviceConnection> devices = new Dictionary<string, DeviceConnection>();
	private static readonly HashSet<string> unusable = new HashSet<string>();
	private static EventHandler<DeviceConnection> deviceAdded;
	private static EventHandler<DeviceConnection> deviceRemoved;
	private static Timer scanTimer;
	private static int scanning;

	/// <summary>
	/// True until the first device has been initialized; SlammerDevice2 and SlammerDevice3 tell it
	/// the device in INIT.
	/// </summary>
	public static bool IsFirstConnection = true;

	/// <summary>
	/// Starts looking at the bus. The window handle is not needed, since the bus is polled.
	/// </summary>
	public static void StartScanning(IntPtr handle)
	{
		if (scanTimer == null)
			scanTimer = new Timer(state => Scan(), null, 0, 1000);
	}

	public static void AddDeviceAdded(EventHandler<DeviceConnection> value)
	{
		deviceAdded += value;
	}

	public static void RemoveDeviceAdded(EventHandler<DeviceConnection> value)
	{
		deviceAdded -= value;
	}

	public static void AddDeviceRemoved(EventHandler<DeviceConnection> value)
	{
		deviceRemoved += value;
	}

	public static void RemoveDeviceRemoved(EventHandler<DeviceConnection> value)
	{
		deviceRemoved -= value;
	}

	/// <summary>
	/// A copy of the connections by path.
	/// </summary>
	public static Dictionary<string, DeviceConnection> GetDevices()
	{
		lock (devices)
			return new Dictionary<string, DeviceConnection>(devices);
	}

	/// <summary>
	/// One look at the bus; a look still running when the next is due makes that one return.
	/// </summary>
	internal static void Scan()
	{
		if (Interlocked.Exchange(ref scanning, 1) == 1)
			return;
		try
		{
			List<string> paths = DeviceArgs.GetPaths();
			foreach (string path in paths)
			{
				DeviceConnection connection = GetDevices().TryGetValue(path, out DeviceConnection known) ? known : null;
				if (connection == null)
				{
					// A path that cannot be opened is left alone until it goes away.
					if (unusable.Contains(path))
						continue;
					try
					{
						connection = new DeviceConnection(path);
					}
					catch (Exception ex)
					{
						unusable.Add(path);
						Logger.IgnoreException(ex);
						continue;
					}
					lock (devices)
						devices[path] = connection;
					deviceAdded?.Invoke(null, connection);
				}
				else if (connection.GetDevice() != null || connection.disconnectedAt <= connection.lastActivity)
				{
					continue;
				}
				Initialize(connection);
			}
			unusable.IntersectWith(paths);
			foreach (KeyValuePair<string, DeviceConnection> pair in GetDevices())
			{
				if (paths.Contains(pair.Key) || pair.Value.IsBusy())
					continue;
				lock (devices)
					devices.Remove(pair.Key);
				deviceRemoved?.Invoke(null, pair.Value);
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
		finally
		{
			scanning = 0;
		}
	}

	/// <summary>
	/// The device object is built before InitializeAsync first waits, so the first device is the
	/// only one that sees IsFirstConnection set.
	/// </summary>
	private static void Initialize(DeviceConnection connection)
	{
		_ = connection.InitializeAsync();
		IsFirstConnection = false;
	}
}
