// Stand-in for Unity's assets and plain components: Resources, TextAsset, textures, sprites, sound, animation, particles, colliders (blank, state only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> blanks = new Dictionary<(string, Type), Object>();

		// A registered asset, else a TextAsset from a file under Resources/ beside the program, else a blank asset of the asked type (a prefab when untyped).
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (assets.TryGetValue(path, out Object a)) return a;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { "", ".json", ".txt", ".bytes" })
				{
					string f = Path.Combine(dir, path + ext);
					if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
				}
			Type t = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			// Unity's Load gives null for any path it cannot find; here only abstract and
			// component types do.
			if (t.IsAbstract || typeof(Component).IsAssignableFrom(t)) return null;
			if (!blanks.TryGetValue((path, t), out Object blank) || blank == null)
			{
				blank = t == typeof(GameObject) ? EngineHost.Prefab(Path.GetFileName(path)) : (Object)Activator.CreateInstance(t, true);
				blank.name = Path.GetFileName(path);
				blanks[(path, t)] = blank;
			}
			return blank;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		internal Texture2D() : this(8, 8) { }
		/// <summary>
		/// ReadPixels and Apply do nothing here, whereas in Unity ReadPixels copies screen pixels
		/// into the texture and Apply uploads the change.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		// A 1x1 white PNG: the pixels are not kept.
		public byte[] EncodeToPNG() { return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="); }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// Rect, pivot and pixelsPerUnit are dropped here; the sprite keeps only its texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture }; }
	}
	public class Material : Object { }
	public class AudioClip : Object
	{
		/// <summary>
		/// Settable here, whereas Unity's AudioClip.length is read-only and comes from the clip's
		/// data.
		/// </summary>
		public float length { get; set; }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Renderer : Component { }
	public class Camera : Behaviour { }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public Vector3 extents { get { return size * 0.5f; } set { size = value * 2; } }
	}

	// Sound plays nowhere: isPlaying is true from Play until the clip's length has passed (for ever while it loops).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, spatialBlend;
		public bool loop;
		float until = -1;
		public bool isPlaying { get { return until > Time.time; } }
		public void Play() { until = clip == null ? -1 : loop ? float.MaxValue : Time.time + clip.length; }
		public void Stop() { until = -1; }
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName, stringParameter;
	}
	// A clip built by the host: events (sent as messages) and GameObject "m_IsActive" curves; the other curves of the scene's clips are not here.
	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		internal readonly List<(string path, AnimationCurve curve)> actives = new List<(string, AnimationCurve)>();
		public float length { get { return events.Select(e => e.time).Concat(actives.Select(a => a.curve.keys.Last().time)).DefaultIfEmpty(0).Max(); } }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); events.Sort((x, y) => x.time.CompareTo(y.time)); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (type == typeof(GameObject) && propertyName == "m_IsActive") actives.Add((relativePath, curve));
		}
	}
	public class AnimationState
	{
		public AnimationClip clip;
		public float time, speed = 1;
		internal int next;
		internal bool fresh;
	}
	// Plays one clip at a time on the host's clock: its events and active curves act as time passes, then it stops. Unknown clip names answer blank clips.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		public AnimationClip clip;
		AnimationState current;
		AnimationState State(string name)
		{
			if (!states.TryGetValue(name, out AnimationState s))
				states[name] = s = new AnimationState { clip = clips.Find(c => c.name == name) ?? (clip != null && clip.name == name ? clip : new AnimationClip { name = name }) };
			return s;
		}
		/// <summary>
		/// An unknown name yields a state holding a blank clip here, where Unity's indexer and
		/// GetClip give null.
		/// </summary>
		public AnimationState this[string name] { get { return State(name); } }
		public AnimationClip GetClip(string name) { return State(name).clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			var c = (AnimationClip)clip.CloneAsset();
			c.name = newName;
			clips.Add(c);
			states.Remove(newName);
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			current = State(animation);
			current.time = 0;
			current.next = 0;
			current.fresh = Engine.inFrame;
			if (!Engine.animations.Contains(this)) Engine.animations.Add(this);
			// Always true here, even for a name with no clip; Unity's Play returns false when
			// nothing can be played.
			return true;
		}
		public void Stop() { current = null; }
		internal bool Advance(float dt)
		{
			AnimationState s = current;
			if (s == null || destroyed) return false;
			if (!isActiveAndEnabled) return true;
			if (!s.fresh) s.time += dt * s.speed;
			s.fresh = false;
			foreach (var (path, curve) in s.clip.actives)
			{
				float v = curve.keys[0].value;
				foreach (Keyframe k in curve.keys) if (k.time <= s.time) v = k.value;
				(path == "" ? transform : transform.Find(path))?.gameObject.SetActive(v > 0.5f);
			}
			while (s.next < s.clip.events.Count && s.clip.events[s.next].time <= s.time)
			{
				AnimationEvent e = s.clip.events[s.next++];
				gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
				if (current != s) return current != null;
			}
			if (s.time < s.clip.length) return true;
			current = null;
			return false;
		}
		public IEnumerator GetEnumerator()
		{
			if (clip != null) State(clip.name);
			return states.Values.ToList().GetEnumerator();
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() : this(new Keyframe[0]) { }
		// Hermite interpolation between the two keys around t, clamped at both ends.
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float d = b.time - a.time, s = d == 0 ? 0 : (t - a.time) / d, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * d * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * d * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	// Particles are not drawn: the settings are kept.
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10;
		public float startSize { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
	}
}
