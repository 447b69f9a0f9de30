/*
 * Read-only record details: bucket, id, creation time, source, title, body, tag and priority.
 */
#pragma warning disable
internal interface IRecordInfo
{
    Bucket GetBucket();

    string Id();

    global::System.DateTimeOffset Created();

    string Source
    {
        get;
    }

    string Title();

    string Body();

    string Tag();

    int Priority();
}
#pragma warning restore
