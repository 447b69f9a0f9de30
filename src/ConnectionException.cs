using System;

/// <summary>
/// A connection through a proxy, or to the backend, could not be made.
/// </summary>
internal sealed class ConnectionException : Exception
{
	public ConnectionException(string message) : base(message)
	{
	}

	public ConnectionException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
