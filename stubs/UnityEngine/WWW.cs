// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient; WWW.texture is a blank texture of the image's size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string err;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Send(postData, headers));
		}
		async Task Send(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers)
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null) req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using HttpResponseMessage res = await client.SendAsync(req);
				data = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { err = (e.InnerException ?? e).Message; }
			finally { done = true; }
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public string error { get { return done ? err : null; } }
		public string text { get { return done && data != null ? Encoding.UTF8.GetString(data) : ""; } }
		// A blank texture with the size a PNG's header gives (8x8 otherwise).
		public Texture2D texture
		{
			get
			{
				byte[] b = done ? data : null;
				if (b == null || b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(8, 8);
				return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			}
		}

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}

	public class WWWForm
	{
		readonly List<(string name, byte[] value, string file)> fields = new List<(string, byte[], string)>();
		byte[] body;
		string type;

		public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null)); body = null; }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			fields.Add((fieldName, contents, fileName ?? "file.dat"));
			body = null;
		}
		void Build()
		{
			if (body != null) return;
			if (fields.All(f => f.file == null))
			{
				type = "application/x-www-form-urlencoded";
				body = Encoding.ASCII.GetBytes(string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.name) + "=" + HttpUtility.UrlEncode(f.value))));
				return;
			}
			var m = new MultipartFormDataContent();
			foreach (var f in fields)
			{
				var c = new ByteArrayContent(f.value);
				if (f.file == null) m.Add(c, f.name);
				else { c.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream"); m.Add(c, f.name, f.file); }
			}
			type = m.Headers.ContentType.ToString();
			body = m.ReadAsByteArrayAsync().Result;
		}
		public byte[] data { get { Build(); return body; } }
		public Dictionary<string, string> headers { get { Build(); return new Dictionary<string, string> { ["Content-Type"] = type }; } }
	}
}
