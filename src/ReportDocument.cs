/*
 * Creates a ReportDocument from the text that an avh writer produces for the input, written into
 * an invariant-culture StringWriter, either asynchronously or synchronously.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class ReportDocument : fj
{
	public static async Task<ReportDocument> RenderAsync(bob input, CancellationToken cancellationToken)
	{
		using StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
		using (avh jw = new avh(sw))
		{
			// Not resuming on the captured context lets the continuation run on any thread.
			await jw.ght(input, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			return new ReportDocument(sw.ToString());
		}
	}

	public static ReportDocument Render(bob input)
	{
		using StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
		using (avh writer = new avh(stringWriter))
		{
			writer.ghp(input);
			return new ReportDocument(stringWriter.ToString());
		}
	}

	internal override Node __n56cc03ae0f14762430ca3d90()
	{
		// Returns a separate ReportDocument built from this instance.
		return new ReportDocument(this);
	}
}
