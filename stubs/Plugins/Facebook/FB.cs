// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in the local user of this machine and answers every call through its callback at once; a share goes to EngineHost.Opened.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum OGActionType { SEND, ASKFOR, TURN }
	public enum HttpMethod { GET, POST, DELETE }

	/// <summary>
	/// Only Error and RawResult exist here; the SDK's IResult also has ResultDictionary and
	/// Cancelled, and its ILoginResult has an AccessToken.
	/// </summary>
	public interface IResult {
		string Error { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppRequestResult : IResult { }

	class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult {
		public string Error { get; set; }
		public string RawResult { get; set; }
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string UserId { get { return "local-" + Environment.UserName; } }

		static void Answer<T>(FacebookDelegate<T> callback, object raw) where T : IResult {
			if (callback != null) callback((T)(IResult)new Result { RawResult = JsonSerializer.Serialize(raw) });
		}

		public static void Init(InitDelegate onInitComplete = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// The permissions are ignored and no login dialog is shown; the user is signed in at once.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			AccessToken.CurrentAccessToken = new AccessToken { TokenString = "local-token-" + Environment.UserName };
			Answer(callback, new Dictionary<string, object> { { "user_id", UserId }, { "access_token", AccessToken.CurrentAccessToken.TokenString } });
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			LogInWithReadPermissions(permissions, callback);
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData) {
			if (!IsLoggedIn) {
				callback(new Result { Error = "not logged in" });
				return;
			}
			// Whatever the query, method and form data, the answer is the same user object,
			// whereas the real SDK sends the call to the Graph API.
			Answer(callback, new Dictionary<string, string> { { "id", UserId }, { "name", Environment.UserName }, { "first_name", Environment.UserName } });
		}

		public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null) {
			UnityEngine.EngineHost.Opened.Add("facebook share " + contentURL + " \"" + contentDescription + "\"" + (photoURL == null ? "" : " photo " + photoURL));
			Answer(callback, new Dictionary<string, string> { { "postId", UserId + "_" + DateTime.Now.Ticks } });
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback) {
			// No request dialog is shown, unlike the SDK, and the answer always lists no
			// recipients.
			Answer(callback, new Dictionary<string, object> { { "request", DateTime.Now.Ticks.ToString() }, { "to", new string[0] } });
		}
	}
}
