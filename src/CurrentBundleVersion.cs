// The bundle version of this build.
public static class CurrentBundleVersion
{
	public const string version = "1.0.0";
}
