// Stand-in for the Google Analytics plug-in for Unity (v3): records nothing.
public class GoogleAnalyticsV3 {
	static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public static GoogleAnalyticsV3 getInstance() {
		return instance;
	}

	public void LogScreen(string title) {
	}
}
