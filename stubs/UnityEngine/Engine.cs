// Stand-in for Unity's player loop: object registry, messages by reflection, coroutines, Invoke, Destroy, scenes, Instantiate.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
		internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static int assetDepth, deferDepth, sceneId = -1;
		internal static bool inFrame;
		internal static AsyncOperation pendingLoad;
		const int PlaceholderDepth = 2;

		// ---- messages ----
		internal static MethodInfo Find(Type t, string name, bool withArg)
		{
			if (methods.TryGetValue((t, name, withArg), out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null && b != typeof(MonoBehaviour); b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= (withArg ? 1 : 0) && !x.IsGenericMethodDefinition)
					.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(t, name, withArg)] = m;
		}
		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			MethodInfo m = Find(mb.GetType(), name, withArg);
			if (m == null) return false;
			// Any message whose method returns an IEnumerator runs as a coroutine here, Update
			// included; Unity allows this for Start but rejects it for Update, reporting that
			// Update can not be a coroutine.
			if (Invoke(mb, m, arg) is IEnumerator e) StartCoroutine(mb, e, null);
			return true;
		}

		// ---- life cycle ----
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			Defaults(mb, 0);
			behaviours.Add(mb);
			if (deferDepth > 0) { mb.pending = true; pendingAwake.Add(mb); }
			else Activate(mb);
		}
		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.pending || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
		}
		internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
		{
			if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
			if (stopCoroutines) coroutines.RemoveAll(c => c.owner == mb && c.Stop());
		}
		internal static void SetTreeActive(GameObject go, bool on)
		{
			foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour mb) { if (on) Activate(mb); else Deactivate(mb, true); }
			foreach (Transform ch in go.transform.children.ToArray()) if (ch.gameObject.active) SetTreeActive(ch.gameObject, on);
		}
		static void BeginDefer() { deferDepth++; }
		static void EndDefer()
		{
			if (--deferDepth > 0) return;
			MonoBehaviour[] list = pendingAwake.ToArray();
			pendingAwake.Clear();
			foreach (MonoBehaviour mb in list) mb.pending = false;
			foreach (MonoBehaviour mb in list) Activate(mb);
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy) SetTreeActive(go, false);
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour) DestroyNow(c);
				foreach (Component c in go.comps) c.destroyed = true;
				go.transform.Unlink();
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Deactivate(mb, true);
					if (mb.awoken) Call(mb, "OnDestroy");
					invokes.RemoveAll(i => i.owner == mb);
					behaviours.Remove(mb);
				}
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy) { Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); return null; }
			var co = new Coroutine { owner = mb, root = routine, method = method };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; co.stack.Clear(); }
				if (!moved)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
				co.wait = y is WaitForSeconds w ? (object)(Time.time + w.seconds) : y;
				co.frame = Time.frameCount;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.done) return false;
			if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; return false; }
			if (co.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.frame >= Time.frameCount) return false;
			switch (co.wait)
			{
				case float at: return Time.time >= at;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (Ready(co, endOfFrame)) Advance(co);
			coroutines.RemoveAll(c => c.done);
		}

		// ---- frame ----
		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.started && mb.enabled && mb.go.activeInHierarchy) Call(mb, message);
		}
		internal static void Frame()
		{
			inFrame = true;
			try
			{
				Input.BeginFrame();
				while (mainQueue.TryDequeue(out Action a))
					try { a(); } catch (Exception e) { Debug.LogException(e); }
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
				Each("Update");
				foreach (Invocation i in invokes.ToArray())
				{
					if (i.at > Time.time || !invokes.Contains(i)) continue;
					if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
					if (!i.owner.destroyed) Call(i.owner, i.method);
				}
				RunCoroutines(false);
				animations.RemoveAll(a => !a.Advance(Time.deltaTime));
				Each("LateUpdate");
				GUI.BeginFrame();
				Each("OnGUI");
				GUI.EndFrame();
				RunCoroutines(true);
				foreach (var d in destroyQueue.ToArray())
					if (d.at <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
				if (pendingLoad != null && pendingLoad.allowSceneActivation) { AsyncOperation op = pendingLoad; pendingLoad = null; Load(op); }
				else if (pendingLoad != null) pendingLoad.progress = 0.9f;
			}
			finally { inFrame = false; }
		}

		// ---- scenes ----
		internal static AsyncOperation LoadLevel(int id, bool async)
		{
			if (!scenes.ContainsKey(id)) { Debug.LogError("Scene " + id + " couldn't be loaded: no builder registered"); return new AsyncOperation { isDone = true, progress = 1 }; }
			var op = new AsyncOperation { scene = id };
			if (!async && !inFrame) Load(op);
			else pendingLoad = op;
			return op;
		}
		static void Load(AsyncOperation op)
		{
			foreach (var d in destroyQueue.ToArray()) DestroyNow(d.obj);
			destroyQueue.Clear();
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && !go.kept) DestroyNow(go);
			sceneId = op.scene;
			Build(scenes[op.scene].build);
			op.progress = 1;
			op.isDone = true;
		}
		static void Build(Action build)
		{
			BeginDefer();
			try
			{
				build();
				var queue = new Queue<(Component, int)>(objects.SelectMany(g => g.comps).Where(c => c is MonoBehaviour mb && mb.pending).Select(c => (c, 0)));
				while (queue.Count > 0)
				{
					var (c, depth) = queue.Dequeue();
					foreach (Component added in Placeholders(c))
						if (depth + 1 < PlaceholderDepth) queue.Enqueue((added, depth + 1));
				}
			}
			finally { EndDefer(); }
		}

		// ---- serialized fields, placeholders and Instantiate ----
		static IEnumerable<FieldInfo> Serialized(Type t, bool backingFields)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || backingFields && f.Name.EndsWith("k__BackingField")))
						yield return f;
		}
		// Unity's serializer leaves no serialized string, array, List<> or [Serializable] class field null.
		static void Defaults(object o, int depth)
		{
			foreach (FieldInfo f in Serialized(o.GetType(), false))
			{
				Type t = f.FieldType;
				if (f.GetValue(o) != null) continue;
				if (t == typeof(string)) f.SetValue(o, "");
				else if (ElementType(t) is Type e) { if (Element(e)) f.SetValue(o, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t)); }
				else if (depth < 7 && Plain(t)) { object v = Activator.CreateInstance(t); Defaults(v, depth + 1); f.SetValue(o, v); }
			}
		}
		static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null; }
		// The element types Unity serializes in an array or List<> (delegates stand for persistent listeners).
		static bool Element(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
				|| t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}
		static bool Plain(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;
		}
		static bool SceneType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters; }
		/// <summary>
		/// Unity leaves an unassigned GameObject or component field of a scene script null; here
		/// each such null serialized field that can be built gets a new child object named after
		/// the field, holding that component, and Build fills the new components' fields the same
		/// way one level further.
		/// </summary>
		static IEnumerable<Component> Placeholders(Component c)
		{
			var added = new List<Component>();
			foreach (FieldInfo f in Serialized(c.GetType(), false))
			{
				Type t = f.FieldType;
				if (f.GetValue(c) != null) continue;
				if (SceneType(t) && (t == typeof(GameObject) || t == typeof(Transform) || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null))
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(c.transform, false);
					if (t == typeof(GameObject)) { f.SetValue(c, go); continue; }
					Component p = go.AddComponent(t);
					f.SetValue(c, p);
					added.AddRange(go.comps);
				}
			}
			return added;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();
			var map = new Dictionary<Object, Object>();
			BeginDefer();
			try
			{
				GameObject copy = CloneTree(source, map);
				copy.name = source.name + "(Clone)";
				if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
				// Unity's Instantiate copies only what its serializer keeps; here the copy also
				// takes auto-property backing fields and public or [SerializeField] delegate
				// fields, and a delegate bound to an object of the copied tree is rebound to that
				// object's copy.
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform))
						foreach (FieldInfo f in Serialized(from.GetType(), true))
						{
							object v = Copy(f.GetValue(from), map, 0, out bool ok);
							if (ok) f.SetValue(pair.Value, v);
						}
				foreach (Object o in map.Values) if (o is MonoBehaviour mb) Defaults(mb, 0);
				return map[original];
			}
			finally { EndDefer(); }
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { active = src.active, layer = src.layer };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = go.comps.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x));
				if (n == null) { n = go.AddRaw(c.GetType()); Added(n); }
				if (c is Behaviour b) ((Behaviour)n).CopyEnabled(b);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}
		static object Copy(object v, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Delegate d) return d.Target is Object target && map.TryGetValue(target, out Object nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
			Type t = v.GetType();
			if (ElementType(t) is Type e && !Element(e)) { ok = false; return null; }
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth, out _), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(Copy(x, map, depth, out _));
				return n;
			}
			if (depth < 7 && Plain(t))
			{
				object n = Activator.CreateInstance(t);
				foreach (FieldInfo f in Serialized(t, false))
				{
					object x = Copy(f.GetValue(v), map, depth + 1, out bool good);
					if (good) f.SetValue(n, x);
				}
				return n;
			}
			ok = false;
			return null;
		}

		internal static void Reset()
		{
			// The scene's objects go first, then those kept across scenes, as Unity unloads them.
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).OrderBy(g => g.kept).ToArray()) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); animations.Clear(); destroyQueue.Clear(); pendingAwake.Clear();
			while (mainQueue.TryDequeue(out _)) { }
			deferDepth = assetDepth = 0;
			sceneId = -1;
			pendingLoad = null;
			EngineHost.Opened.Clear();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
		}
	}
}
