/*
 * Processor with a Start call and an async ProcessAsync that maps an EventPayload to a
 * ProcessResult.
 */
using System.Threading.Tasks;

internal interface IAsyncProcessor
{
	void Start();

	Task<ProcessResult> ProcessAsync(EventPayload p0);
}
