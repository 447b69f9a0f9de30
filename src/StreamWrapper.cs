using System.IO;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Only capability, timeout and flush members are forwarded here. Reads, writes and seeking are
/// left to derived classes.
/// </summary>
internal abstract class StreamWrapper : StreamAdapterBase<Stream>
{
	public override bool CanRead => GetWrapped().CanRead;

	public override bool CanWrite => GetWrapped().CanWrite;

	public override bool CanTimeout => GetWrapped().CanTimeout;

	public override int ReadTimeout
	{
		get
		{
			return GetWrapped().ReadTimeout;
		}
		set
		{
			GetWrapped().ReadTimeout = value;
		}
	}

	public override int WriteTimeout
	{
		get
		{
			return GetWrapped().WriteTimeout;
		}
		set
		{
			GetWrapped().WriteTimeout = value;
		}
	}

	public override void Flush()
	{
		GetWrapped().Flush();
	}

	public override Task FlushAsync(CancellationToken cancellationToken)
	{
		return GetWrapped().FlushAsync(cancellationToken);
	}
}
