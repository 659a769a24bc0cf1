// The host's handle on the engine stand-in: scenes, the frame clock, the back key, OnGUI buttons, main-thread actions.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Destroys every object and clears the frame loop; time goes back to 0; scene builders stay registered.
		public static void Reset() { Engine.Reset(); }
		public static void RegisterScene(int id, string name, Action build) { Engine.scenes[id] = (name, build); }
		public static int CurrentSceneId { get { return Engine.sceneId; } }
		public static IEnumerable<GameObject> Roots { get { return Engine.objects.Where(g => g.transform.parent == null).ToArray(); } }

		// A prefab: an object outside the scene (no Awake, not found, not updated) for Instantiate; build adds its children and components.
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			Engine.assetDepth++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { Engine.assetDepth--; }
		}
		// What Resources.Load(path) answers before it looks at the Resources folder.
		public static void SetResource(string path, Object asset) { Resources.assets[path] = asset; }
		// A listener as a scene file stores it (kept by RemoveAllListeners, copied by Instantiate onto the clone's own objects).
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent e, UnityEngine.Events.UnityAction call) { e.AddPersistent(call); }

		public static void Step(float dt)
		{
			Time.Advance(dt);
			Engine.Frame();
		}
		public static void RunFor(float seconds, float dt = 1 / 30f)
		{
			for (int i = 0, n = (int)Math.Ceiling(seconds / dt - 1e-4); i < n; i++) Step(dt);
		}
		public static bool RunUntil(Func<bool> done, float maxRealSeconds = 10, float dt = 1 / 30f)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > maxRealSeconds) return false;
				Step(dt);
				Thread.Sleep(1);
			}
			return true;
		}
		public static void PressBack() { Input.PressBack(); }
		public static void PressGUI(string label) { GUI.Press(label); }
		public static IReadOnlyList<string> GUIButtons { get { return GUI.lastButtons; } }
		public static void RunOnMainThread(Action action) { Engine.mainQueue.Enqueue(action); }
		// Every URL given to Application.OpenURL and every Android share intent started, in order (the host reads and clears it).
		public static readonly List<string> Opened = new List<string>();
	}
}
