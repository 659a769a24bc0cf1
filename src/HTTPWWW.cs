/*
 * Fluent GET/POST helper over WWW. The callback of GetURL/SimpleGetURL also runs on an error
 * (callers read www.error); the JSON and image callbacks run only on success. Options: a response
 * cache by URL, URLs relative to the HTTPS host, an indicator object shown while loading and a
 * per-tag limit of parallel downloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelteVia;

/// <summary>
/// Each request copies this instance's options into a coroutine on one shared hidden runner. The
/// cache and the per-tag counts are static, so all instances share them.
/// </summary>
public class HTTPWWW
{
	/// <summary>
	/// Created once on first use and kept across scene loads, so requests outlive the scene that
	/// started them.
	/// </summary>
	class Runner : MonoBehaviour { }

	/// <summary>
	/// Loads with the same tag beyond three wait their turn.
	/// </summary>
	const int SemafoLimit = 3;
	/// <summary>
	/// Only successful GETs are stored, keyed by the resolved URL.
	/// </summary>
	static readonly Dictionary<string, WWW> cache = new Dictionary<string, WWW>();
	static readonly Dictionary<string, int> running = new Dictionary<string, int>();
	static Runner runner;

	bool useCache;
	bool relative;
	GameObject indicator;
	string semafoTag;

	public HTTPWWW Cache(bool on) { useCache = on; return this; }
	public HTTPWWW C(bool on) { return Cache(on); }
	public HTTPWWW Relative(bool on) { relative = on; return this; }
	public HTTPWWW R(bool on) { return Relative(on); }
	public HTTPWWW SetIndicator(GameObject indicatorObject) { indicator = indicatorObject; return this; }
	public HTTPWWW I(GameObject indicatorObject) { return SetIndicator(indicatorObject); }
	public HTTPWWW SemafoTag(string tag) { semafoTag = tag; return this; }

	public static void RemoveCache(string url)
	{
		cache.Remove(url);
	}

	public void GetURL(string url, Action<WWW> callback)
	{
		Start(url, null, callback, callback);
	}

	public void GetURL(string url, WWWForm form, Action<WWW> success, Action<WWW> failure)
	{
		Start(url, form, success, failure);
	}

	public void SimpleGetURL(string url, Action<WWW> callback)
	{
		GetURL(url, callback);
	}

	public void SimpleJSONGetURL(string url, Action<JSONObject> callback)
	{
		GetURL(url, www => {
			// On an error the callback never runs.
			if (string.IsNullOrEmpty(www.error)) callback(new JSONObject(www.text));
		});
	}

	public void GetImage(string url, Action<Texture2D> callback)
	{
		GetURL(url, www => {
			if (string.IsNullOrEmpty(www.error)) callback(www.texture);
		});
	}

	public void GetURLOnlyCache(string url)
	{
		// This also switches on caching for any later call on the same instance.
		Cache(true).GetURL(url, www => { });
	}

	void Start(string url, WWWForm form, Action<WWW> success, Action<WWW> failure)
	{
		// Checking "http" covers "https" too; the resolved URL becomes the cache key.
		if (relative && !url.StartsWith("http")) {
			url = WebServerEnvironment.Host.MakeSecurePath(url);
		}
		WWW cached;
		if (useCache && form == null && cache.TryGetValue(url, out cached)) {
			// A cache hit calls back at once, before GetURL returns.
			success(cached);
			return;
		}
		if (runner == null) {
			var go = new GameObject("HTTPWWW");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		runner.StartCoroutine(Load(url, form, success, failure));
	}

	IEnumerator Load(string url, WWWForm form, Action<WWW> success, Action<WWW> failure)
	{
		// Load reads the instance's fields when it runs, so changing options on a reused instance
		// affects loads still waiting.
		if (semafoTag != null) {
			int n;
			while (running.TryGetValue(semafoTag, out n) && n >= SemafoLimit) yield return null;
			running[semafoTag] = (running.TryGetValue(semafoTag, out n) ? n : 0) + 1;
		}
		if (indicator != null) indicator.SetActive(true);
		WWW www = form == null ? new WWW(url) : new WWW(url, form);
		yield return www;
		// The slot is freed whether or not the load failed.
		if (semafoTag != null) running[semafoTag]--;
		if (indicator != null) indicator.SetActive(false);
		bool ok = string.IsNullOrEmpty(www.error);
		if (ok && useCache && form == null) cache[url] = www;
		(ok ? success : failure)(www);
	}
}
