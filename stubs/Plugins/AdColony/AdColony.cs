// Stand-in for the AdColony plug-in (V4VC): every zone has a video; showing it reports the reward and the finished video in the next frame.
using UnityEngine;

public class AdColony {
	public delegate void VideoFinishedDelegate(bool adShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds) { }
	public static void SetCustomID(string customId) { }

	public static bool IsV4VCAvailable(string zoneId) {
		return true;
	}

	public static void ShowV4VC(bool popup, string zoneId) {
		EngineHost.RunOnMainThread(() => {
			if (OnV4VCResult != null) OnV4VCResult(true, "reward", 1);
			if (OnVideoFinished != null) OnVideoFinished(true);
		});
	}
}
