// Stand-in for iTween: ScaleTo / RotateTo move the object's transform over "time" after "delay" in the frame loop, then SendMessage "oncomplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutExpo, easeInOutBack }

	Hashtable args;
	bool scale;
	Vector3 from, to;
	float elapsed;
	bool started;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		// An odd final argument is dropped here, where iTween's Hash logs an error and returns
		// null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	static void Launch(GameObject target, Hashtable args, bool scale) {
		var t = target.AddComponent<iTween>();
		t.args = args;
		t.scale = scale;
	}

	float Arg(string key, float otherwise) {
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float delay = Arg("delay", 0f);
		if (elapsed < delay) return;
		if (!started) {
			started = true;
			from = scale ? transform.localScale : transform.localEulerAngles;
			to = new Vector3(Arg("x", from.x), Arg("y", from.y), Arg("z", from.z));
			if (!scale) to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
		}
		float t = Math.Min(1f, (elapsed - delay) / Math.Max(Arg("time", 1f), 1e-6f));
		// Only an EaseType value works as easetype here; iTween also accepts the ease given by
		// name as a string.
		var v = from + (to - from) * Ease(args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo, t);
		if (scale) transform.localScale = v; else transform.localEulerAngles = v;
		if (t < 1f) return;
		Destroy(this);
		if (args.ContainsKey("oncomplete"))
			((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	static float Turn(float d) {
		return ((d % 360f) + 540f) % 360f - 180f;
	}

	static float Ease(EaseType type, float t) {
		switch (type) {
		case EaseType.linear: return t;
		case EaseType.easeInOutBack:
			const float s = 1.70158f * 1.525f;
			t *= 2f;
			if (t < 1f) return 0.5f * t * t * ((s + 1f) * t - s);
			t -= 2f;
			return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
		default: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		}
	}
}
