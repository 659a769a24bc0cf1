// The game's screen tracker; like the analytics stand-ins it records nothing.
namespace WebServerEnvironment
{
	public class GoogleAnalytics
	{
		static readonly GoogleAnalytics instance = new GoogleAnalytics();

		public static GoogleAnalytics D() { return instance; }

		public GoogleAnalytics TrackSession(bool start) { return this; }

		public void TrackAppview(string screen) { }
	}
}
