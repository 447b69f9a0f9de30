/*
 * Abstracts file-system access: enumerating files, creating, checking and deleting directories and
 * files, copying, reading text, timestamps, and opening read or write streams.
 */
#pragma warning disable
internal interface IFileSystem
{
    global::System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path);

    global::System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path, string searchPattern);

    /// <summary>
    /// SearchOption chooses between the top directory only and a recursive search, as in System.IO.
    /// </summary>
    global::System.Collections.Generic.IEnumerable<string> EnumerateFiles(string path, string searchPattern, global::System.IO.SearchOption searchOption);

    void CreateDirectory(string path);

    /// <summary>
    /// recursive decides whether the directory's contents are deleted with it.
    /// </summary>
    void DeleteDirectory(string path, bool recursive);

    bool DirectoryExists(string path);

    bool FileExists(string path);

    /// <summary>
    /// overwrite controls whether an existing destination file may be replaced.
    /// </summary>
    void CopyFile(string sourcePath, string destinationPath, bool overwrite);

    void DeleteFile(string path);

    global::System.DateTimeOffset GetLastWriteTime(string path);

    string ReadAllText(string path);

    /// <summary>
    /// The returned streams belong to the caller, who must dispose them.
    /// </summary>
    global::System.IO.Stream OpenRead(string path);

    global::System.IO.Stream OpenWrite(string path);
}
#pragma warning restore
