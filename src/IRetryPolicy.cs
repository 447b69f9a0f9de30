/*
 * Retry policy: a retry decision per Envelope2, an async delay and an attempt count.
 */
using System;
using System.Threading.Tasks;

internal interface IRetryPolicy
{
	bool ShouldRetry(Envelope2 p0);

	Task DelayAsync(TimeSpan p0);

	int GetAttempts();
}
