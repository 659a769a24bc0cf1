// The bundle version of this build (written by the build in the original project).
public static class CurrentBundleVersion
{
	public const string version = "1.0.0";
}
