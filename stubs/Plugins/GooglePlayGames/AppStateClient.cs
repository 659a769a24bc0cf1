// Stand-in for the Google Play Games plug-in's API (GooglePlayGames.BasicApi, .OurUtils): the app-state client interface that src/GooglePlayGames implements.
namespace GooglePlayGames.BasicApi {
	public interface OnStateLoadedListener {
	}

	public interface AppStateClient {
		void LoadState(int slot, OnStateLoadedListener listener);
		void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
	}
}

namespace GooglePlayGames.OurUtils {
	// The plug-in's utility namespace; the files only import it.
	public static class OurUtilsNamespace {
	}
}
