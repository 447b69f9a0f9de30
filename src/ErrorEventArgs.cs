using System;

/// <summary>
/// The link to the backend broke; Error says why.
/// </summary>
internal sealed class ErrorEventArgs : EventArgs
{
	public readonly Exception Error;

	public ErrorEventArgs(Exception error)
	{
		Error = error;
	}
}
