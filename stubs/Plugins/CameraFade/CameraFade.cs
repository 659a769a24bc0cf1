// Stand-in for the CameraFade script: a full-screen colour whose alpha goes over time in the frame loop (to the colour, or back from it for a fade-in), then the finish callback runs.
using System;
using UnityEngine;

public class CameraFade : MonoBehaviour {
	static CameraFade instance;

	public Color color;
	public float alpha;
	bool fadeIn;
	float duration, wait, elapsed;
	Action onFinish;

	public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration) {
		StartAlphaFade(color, isFadeIn, fadeDuration, 0f, null);
	}

	public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFadeFinish) {
		if (instance == null) instance = new GameObject("CameraFade").AddComponent<CameraFade>();
		instance.color = color;
		instance.fadeIn = isFadeIn;
		instance.alpha = isFadeIn ? 1f : 0f;
		instance.duration = fadeDuration;
		instance.wait = fadeDelay;
		instance.elapsed = 0f;
		instance.onFinish = onFadeFinish;
		instance.enabled = true;
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed < wait) return;
		float t = duration > 0f ? Math.Min(1f, (elapsed - wait) / duration) : 1f;
		alpha = fadeIn ? 1f - t : t;
		if (t < 1f) return;
		enabled = false;
		var finish = onFinish;
		onFinish = null;
		if (finish != null) finish();
	}
}
