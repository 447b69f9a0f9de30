/*
 * Stream content with nullable length, content type, body stream and optional headers.
 */
using System.Collections.Generic;
using System.IO;

internal interface IStreamContent
{
	long? ContentLength();

	string ContentType();

	Stream OpenBody();

	IEnumerable<KeyValuePair<string, IEnumerable<string>>>? Headers { get; }
}
