// Stand-in for the Adjust SDK (com.adjust.sdk): records nothing.
using UnityEngine;

namespace com.adjust.sdk {
	public class AdjustUtil {
		public enum AdjustEnvironment { Sandbox, Production }
		public enum LogLevel { Verbose, Debug, Info, Warn, Error, Assert }
	}

	public class Adjust : MonoBehaviour {
		public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel) { }
		public static void trackEvent(string eventToken) { }
		public static void trackRevenue(double cents) { }
	}
}
