/// <summary>
/// Writer with one method per level, Debug through Fatal.
/// </summary>
internal interface ILevelWriter
{
	void WriteDebug(string p0);

	void WriteInfo(string p0);

	void WriteWarning(string p0);

	void WriteError(string p0);

	void WriteFatal(string p0);
}
