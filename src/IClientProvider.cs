/*
 * Supplies an HttpClient built for a given Context2.
 */
using System.Net.Http;

internal interface IClientProvider
{
    HttpClient CreateClient(Context2 context);
}
