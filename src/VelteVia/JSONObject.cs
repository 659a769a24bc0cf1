// The project's JSON value: parses with System.Text.Json and builds and prints JSON text.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace VelteVia
{
	/// <summary>
	/// One node holds any JSON value, and type says which of str, n, b or list is meaningful; for
	/// objects, keys and list run in parallel, with keys[i] naming list[i].
	/// </summary>
	public class JSONObject : Nullable
	{
		public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

		// Callers read list both as List<JSONObject> and as ArrayList; the latter gets a copy.
		public class JSONList : List<JSONObject>
		{
			public static implicit operator ArrayList(JSONList l) { return new ArrayList(l); }
		}

		/// <summary>
		/// The relaxed encoder leaves characters such as &lt;, &gt; and &amp; and non-ASCII letters
		/// unescaped, and escapes only what JSON itself requires.
		/// </summary>
		static readonly JsonSerializerOptions quote = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Type type = Type.NULL;
		public JSONList list = new JSONList();
		public List<string> keys = new List<string>();
		public string str;
		/// <summary>
		/// Numbers are kept as float, so integers above 16777216 may not come back exactly.
		/// </summary>
		public float n;
		public bool b;

		public static JSONObject obj { get { return new JSONObject { type = Type.OBJECT }; } }
		public static JSONObject arr { get { return new JSONObject { type = Type.ARRAY }; } }

		public JSONObject() { }

		// Text that is not JSON gives a NULL value.
		public JSONObject(string text)
		{
			try {
				// Null text is parsed as empty text, which also fails; only JsonException is
				// caught.
				using (var doc = JsonDocument.Parse(text ?? "")) Read(doc.RootElement);
			} catch (JsonException) {
			}
		}

		JSONObject(JsonElement e) { Read(e); }

		void Read(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			// The number is read as a double and then narrowed to float.
			case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
			case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (var i in e.EnumerateArray()) list.Add(new JSONObject(i));
				break;
			case JsonValueKind.Object:
				type = Type.OBJECT;
				// Duplicate keys in the text are all kept in order, and the indexer finds the
				// first one.
				foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				// A JSON null matches no case and leaves type at NULL.
				break;
			}
		}

		public JSONObject this[string key]
		{
			// The lookup is a linear scan; a missing key, or any node that is not an object, gives
			// a C# null rather than a NULL node.
			get { int i = keys.IndexOf(key); return i < 0 ? null : list[i]; }
		}

		public bool HasField(string key) { return keys.Contains(key); }

		public void Add(JSONObject value)
		{
			if (type == Type.NULL) type = Type.ARRAY;
			list.Add(value);
		}

		public void AddField(string key, JSONObject value)
		{
			// AddField does not look for an existing key, so the same key added twice is stored
			// and printed twice.
			if (type == Type.NULL) type = Type.OBJECT;
			keys.Add(key);
			list.Add(value ?? new JSONObject());
		}

		public void AddField(string key, string value) { AddField(key, value == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = value }); }
		public void AddField(string key, bool value) { AddField(key, new JSONObject { type = Type.BOOL, b = value }); }
		public void AddField(string key, float value) { AddField(key, new JSONObject { type = Type.NUMBER, n = value }); }

		public override string ToString()
		{
			switch (type) {
			case Type.STRING: return JsonSerializer.Serialize(str, quote);
			// The R format with the invariant culture prints a value that reads back the same,
			// with a dot as the decimal point in any locale.
			case Type.NUMBER: return n.ToString("R", CultureInfo.InvariantCulture);
			case Type.BOOL: return b ? "true" : "false";
			// Each element prints through its own ToString, so nested values are written
			// recursively.
			case Type.ARRAY: return "[" + string.Join(",", list) + "]";
			case Type.OBJECT:
				var fields = new string[keys.Count];
				for (int i = 0; i < keys.Count; i++) fields[i] = JsonSerializer.Serialize(keys[i], quote) + ":" + list[i];
				return "{" + string.Join(",", fields) + "}";
			}
			return "null";
		}
	}
}
