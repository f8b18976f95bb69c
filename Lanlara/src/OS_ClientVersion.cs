/// <summary>
/// The version of this client build, sent with every server request and shown in the settings.
/// Versions compare as ordinal strings.
/// </summary>
public class OS_ClientVersion
{
	public static readonly OS_ClientVersion instance = new OS_ClientVersion();

	public readonly string ClientVersion = "1.0.0";
}
