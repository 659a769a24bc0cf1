/*
 * Reads app settings from a bundled JSON resource that is parsed once and cached, and serves them
 * through static accessors. It also RSA-encrypts strings with the configured public key and warms
 * the HTTP cache from a server-supplied URL list. A per-device identifier is kept in PlayerPrefs
 * so it survives restarts.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using VelteVia;

namespace WebServerEnvironment {
	internal class App {
		private static JSONObject jsonObject;

		public App() {
		}

		private static Action<WWW> pr;

		private static String _uuid = string.Empty;

		private static String UniqueDeviceIdentifierKey = "ASDFQEREWUIOdsjhlafzkacnuuid";

		public static void LoadSource() {
			var http = new HTTPWWW ();
			// The response is expected to be a JSON array. Each non-null entry's string goes to a
			// cache-only fetch. A request error or a NULL-typed body ends the preload without
			// fetching anything.
			http.GetURL (API.PreloadURLs (), www => {
				if (String.IsNullOrEmpty(www.error)) {
					var json = new JSONObject(www.text);
					if (json.type == JSONObject.Type.NULL) {
						return;
					}

					foreach (var url in json.list) {
						if (url.type == JSONObject.Type.NULL) {
							continue;
						}
						new HTTPWWW().Relative(true).GetURLOnlyCache(url.str);
					}
				}
			});
		}

		public static String Encrypt(String str) {
			return Encrypt(str, EnvironmentJSONObject()["public_key"].str);
		}

		public static String Encrypt(String str, string publicKey) {
			using var rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(publicKey);

			var bytes = System.Text.Encoding.UTF8.GetBytes(str);
			
			// Passing false selects PKCS#1 v1.5 padding rather than OAEP, so the receiver must
			// decrypt with that padding. The input must fit the key's size limit, or Encrypt
			// throws.
			var encBytes = rsa.Encrypt(bytes, false);
			
			return Convert.ToBase64String(encBytes);
		}

		public static bool IsDebugEnvironment() {
			var json = App.EnvironmentJSONObject ();
			return json.HasField("debug") ? json["debug"].b : false;
		}

		public static JSONObject EnvironmentJSONObject() {
			if (jsonObject != null) {
				return jsonObject;
			}
			UnityEngine.Object asset = Resources.Load("current_environment");
			string text = (UnityEngine.Object.Instantiate(asset) as TextAsset).text;
			// Spaces and line breaks are stripped before parsing. A string value that needs a real
			// space must therefore write it as &nbsp;, which is then turned back into a single
			// space.
			text = text.Replace(" ", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("&nbsp;", " ");
			return jsonObject = new JSONObject(text);
		}

		public static string BundleVersion() {
			return CurrentBundleVersion.version;
		}

		public static string TwitterHashTag ()
		{
			var key = "twitter_hash_tag";
			if (EnvironmentJSONObject ().HasField (key))
				return EnvironmentJSONObject () [key].str;
			else
				return String.Empty;
		}

		public static string GAProfileID() {
			return EnvironmentJSONObject()["ga_profile_id"].str;
		}

		public static string GA_APP_TrackingID() {
			return  EnvironmentJSONObject()["ga_app_tracking_id"].str;
		}

		public static string Name() {
			return EnvironmentJSONObject()["app_name"].str;
		}

		public static string Platform() {
			if (EnvironmentJSONObject().HasField("platform")) {
				return EnvironmentJSONObject()["platform"].str;
			} else {
				return "android";
			}
		}

		public static string uuid()
		{
			// Resolved once per run. A stored value wins; otherwise device id plus "_" plus model
			// is built and saved, so later runs reuse the same value.
			if (_uuid.Length == 0)
			{
				if (PlayerPrefs.HasKey(UniqueDeviceIdentifierKey))
				{
					_uuid = PlayerPrefs.GetString(UniqueDeviceIdentifierKey);
				}
				else
				{
					_uuid = SystemInfo.deviceUniqueIdentifier + "_" + SystemInfo.deviceModel;
					PlayerPrefs.SetString(UniqueDeviceIdentifierKey, _uuid);
				}
			}
			return _uuid;
		}
	}
}
