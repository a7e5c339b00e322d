/// <summary>
/// The build's version, as the build writes it.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "1.0";
	public static readonly int buildNumber = 1;
}
