// Stand-in for Unity on an Android phone (Application.platform is Android): Application, Time, Screen, SystemInfo, Input, GUI, Debug, and the Android Java bridge (java.util.Locale and the share intent only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string temporaryCachePath { get { return Directory.CreateDirectory(Path.Combine(PlayerPrefs.Folder, "cache")).FullName; } }
		public static int loadedLevel { get { return Engine.sceneId; } }
		public static void LoadLevel(int index) { Engine.LoadLevel(index, false); }
		public static void LoadLevel(string name) { Engine.LoadLevel(Id(name), false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.LoadLevel(index, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(Id(name), true); }
		static int Id(string name) { foreach (var s in Engine.scenes) if (s.Value.name == name) return s.Key; return -1; }
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			EngineHost.Opened.Add(url);
		}
	}

	// The host's clock: Step(dt) advances it; time and deltaTime follow timeScale, realtimeSinceStartup does not.
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class SystemInfo
	{
		// One device per PlayerPrefs folder: a second player started with its own UNITY_PLAYERPREFS_DIR is another device.
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + PlayerPrefs.Folder))).ToLowerInvariant(); } }
		public static string deviceModel { get { return "PC"; } }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	// The host's back key (EngineHost.PressBack) is Escape, down for one frame.
	public static class Input
	{
		static bool backPending, backDown;
		internal static void PressBack() { backPending = true; }
		internal static void BeginFrame() { backDown = backPending; backPending = false; }
		internal static void Reset() { backPending = backDown = false; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && backDown; }
	}

	// OnGUI buttons: each frame records the labels drawn; a label pressed by the host answers true once in the next frame.
	public static class GUI
	{
		static readonly List<string> pending = new List<string>();
		static List<string> pressed = new List<string>(), drawn = new List<string>();
		internal static IReadOnlyList<string> lastButtons = new string[0];
		internal static void Press(string label) { lock (pending) pending.Add(label); }
		internal static void BeginFrame()
		{
			lock (pending) { pressed = new List<string>(pending); pending.Clear(); }
			drawn = new List<string>();
		}
		internal static void EndFrame() { lastButtons = drawn; pressed.Clear(); }
		internal static void Reset() { lock (pending) pending.Clear(); pressed.Clear(); lastButtons = new string[0]; }
		// The host's label matches with or without the label's outer spaces (a typed command loses them).
		public static bool Button(Rect position, string text) { drawn.Add(text); return pressed.Remove(text) || pressed.Remove(text.Trim()); }
	}

	public static class Debug
	{
		static void Write(string kind, object message) { Console.Error.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
	}

	// Android's Java bridge, answering only what the code asks: java.util.Locale from .NET's culture and region, and the share intent
	// (UnityPlayer.currentActivity, android.content.Intent, android.net.Uri) whose startActivity goes to EngineHost.Opened. Other classes exist only on a device.
	public class AndroidJavaObject : IDisposable
	{
		static readonly string[] known = { "java.util.Locale", "android.content.Intent", "com.unity3d.player.UnityPlayer", "android.net.Uri", "android.app.Activity" };
		readonly string cls;
		string package, type, uri;
		readonly List<string> extras = new List<string>();
		public AndroidJavaObject(string className, params object[] args)
		{
			cls = className;
			if (Array.IndexOf(known, cls) < 0) throw new NotSupportedException("AndroidJavaObject " + className + " exists only on an Android device");
		}
		public override string ToString() { return uri ?? cls; }
		public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }
		public T Call<T>(string methodName, params object[] args)
		{
			CultureInfo c = CultureInfo.CurrentCulture.Name.Length > 0 ? CultureInfo.CurrentCulture : new CultureInfo("en-US");
			RegionInfo r = c.IsNeutralCulture ? new RegionInfo("US") : new RegionInfo(c.Name);
			object v = this;
			switch (cls + "." + methodName)
			{
				case "java.util.Locale.getISO3Country": v = r.ThreeLetterISORegionName; break;
				case "java.util.Locale.getISO3Language": v = c.ThreeLetterISOLanguageName; break;
				case "android.content.Intent.setPackage": package = (string)args[0]; break;
				case "android.content.Intent.setType": type = (string)args[0]; break;
				case "android.content.Intent.putExtra": extras.Add(args[0] + "=" + args[1]); break;
				case "android.app.Activity.startActivity":
					AndroidJavaObject i = (AndroidJavaObject)args[0];
					string line = "intent " + i.package + " " + i.type + " " + string.Join(" ", i.extras);
					Debug.Log(line);
					EngineHost.Opened.Add(line);
					break;
				default: throw new NotSupportedException(cls + "." + methodName);
			}
			return (T)v;
		}
		public T CallStatic<T>(string methodName, params object[] args)
		{
			switch (cls + "." + methodName)
			{
				case "java.util.Locale.getDefault": return (T)(object)new AndroidJavaObject(cls);
				case "android.content.Intent.createChooser": return (T)args[0];
				case "android.net.Uri.parse": return (T)(object)new AndroidJavaObject(cls) { uri = (string)args[0] };
				default: throw new NotSupportedException(cls + "." + methodName);
			}
		}
		public void CallStatic(string methodName, params object[] args) { CallStatic<AndroidJavaObject>(methodName, args); }
		public T GetStatic<T>(string fieldName)
		{
			if (cls + "." + fieldName == "com.unity3d.player.UnityPlayer.currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
			throw new NotSupportedException(cls + "." + fieldName);
		}
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
