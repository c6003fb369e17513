/// <summary>
/// Build version number as an integer constant, plus an optional text suffix.
/// </summary>
static public class VersionConfiguration
{
	public const int Version = 35501;
	public const string VersionSuffix = "";
}
