/*
 * Builds the absolute HTTPS URLs the client uses for web pages and API calls, plus JSON POST
 * requests for sign-up and SNS login. Page and API methods fill a query template with session,
 * user and device values from LoginInfo and App, then hand it to Host. Host escapes each value,
 * picks the host and joins host and path. The host comes from the environment JSON unless a debug
 * environment sets an override in ConnectionChanger. Most methods read LoginInfo.Instance.session,
 * so a login state must exist before they are called.
 */
using VelteVia;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.Xml.XPath;

namespace WebServerEnvironment
{
	/// <summary>
	/// <c>Page</c> is a class, responsible for producing URLs, which are used for WebView, especially.
	/// </summary>
	public class Page {
		public Page() {}

		// - - page list - - -
		/// <summary>Returns the URL string for the "privacy policy" page.</summary>
		public static string PrivacyPolicy() {
			// Each {n} placeholder takes the array entry at that position. Host URL-escapes every
			// entry before substitution, so an ampersand or equals sign inside the app name cannot
			// split the query.
			return Host.MakeSecurePath("misc/privacy_policy?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "credit" page.</summary>
		public static string Credit() {
			return Host.MakeSecurePath("misc/credit?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "service" page.</summary>
		public static string Service() {
			return Host.MakeSecurePath("misc/service?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "reset password" page.</summary>
		public static string ResetPassword() {
			// Unlike the other misc pages, this one also carries the persistent device id from
			// App.uuid as a third value.
			return Host.MakeSecurePath("misc/reset_password?app_name={0}&session_id={1}&uuid={2}", new string[] {
				App.Name(),
				LoginInfo.Instance.session,
				App.uuid()
			});
		}

		/// <summary>Returns the URL string for the "contact us" page.</summary>
		public static string ContactUs() {
			return Host.MakeSecurePath("misc/contact_us?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "FAQ(Frequently Asked Questions)" page.</summary>
		public static string FAQ() {
			return Host.MakeSecurePath("misc/faq?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "help" page.</summary>
		public static string Help() {
			return Host.MakeSecurePath("misc/help?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "commercial" page.</summary>
		public static string Commercial() {
			return Host.MakeSecurePath("misc/commercial?app_name={0}&session_id={1}", new string[] {
				App.Name(),
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "sign up" page.</summary>
		public static string Signup() {
			// Takes no session id. The caller is identified by device uuid, platform, app name and
			// bundle version instead, and the two fixed flags are sent as literal "true".
			return Host.MakeSecurePath("signup?uuid={0}&platform={1}&app_name={2}&unity=true&close_button_hidden=true&bundle_version={3}", new string[] {
				App.uuid(),
				App.Platform(),
				App.Name(),
				App.BundleVersion()
			});
		}

		/// <summary>Returns the URL string for the "my page" page.</summary>
		public static string MyPage(string user_id) {
			// Shows the page for the given user_id while authenticating with the current session;
			// the id is escaped like every other value.
			return Host.MakeSecurePath("mypage?session_id={0}&user_id={1}", new string[] {
				LoginInfo.Instance.session,
				user_id
			});
		}

		/// <summary>Returns the URL string for the "watch" page.</summary>
		public static string WatchPage() {
			// Both values come from the logged-in state, so this always shows the current user's
			// own running games.
			return Host.MakeSecurePath("games/running_games?session_id={0}&user_id={1}", new string[] {
				LoginInfo.Instance.session,
				LoginInfo.Instance.id
			});
		}

		/// <summary>
		/// Returns a url with the given parameters.
		/// </summary>
		/// <param name="info">Info.</param>
		public static string SharedLink(Dictionary<string, string> info) {
			// With a dictionary, the pairs become the query in the dictionary's enumeration order.
			// With null, the bare "m" path is returned with no query at all.
			if (info != null) {
				return Host.MakeSecurePath("m", info);
			} else { // null
				return Host.MakeSecurePath("m");
			}
		}

		/// <summary>Returns the URL string for the "news" page.</summary>
		public static string NewsPage() {
			return Host.MakeSecurePath("news/index?session_id={0}", new string[] {
				LoginInfo.Instance.session
			});
		}

		/// <summary>Returns the URL string for the "event" page.</summary>
		public static string Event(String event_id=null, String user_id=null) {
			// A given event id selects that event's ranking page; null selects the recent-event
			// variant instead.
			if (event_id != null) {
				return Host.MakeSecurePath("event/users/ranking.html?event_id={1}&user_id={2}", new string[] {
					LoginInfo.Instance.session,
					event_id,
					user_id,
				});
			} else { // null
				return Host.MakeSecurePath("event/users/ranking.html?recent=true&user_id={1}", new string[] {
					LoginInfo.Instance.session,
					user_id
				});
			}
		}

		/// <summary>Returns the URL string for the "event list page.</summary>
		public static string EventList(String user_id=null) {
			// user_id is optional; when null, the query carries only the session.
			if (user_id != null) {
				return Host.MakeSecurePath("event/users/list.json?session_id={0}&user_id={1}", new string[] {
					LoginInfo.Instance.session,
					user_id,
				});
			} else {
				return Host.MakeSecurePath("event/users/list.json?session_id={0}", new string[] {
					LoginInfo.Instance.session,
				});
			}
		}

		public static string Config() {
			// Page-side config URL at path "config"; API.Config builds a different path,
			// "users/config".
			return Host.MakeSecurePath("config?session_id={0}", new string[] {
				LoginInfo.Instance.session
			});
		}

		public static string DebugPage() {
			// Passes device id, stored login id and password, session, platform and app name, each
			// escaped before it is placed in the query.
			return Host.MakeSecurePath("debug/index?uuid={0}&id={1}&password={2}&session_id={3}&platform={4}&app_name={5}&unity=true", new string[] {
				App.uuid(),
				LoginInfo.Instance.id,
				LoginInfo.Instance.password,
				LoginInfo.Instance.session,
				App.Platform(),
				App.Name()
			});
		}
	}

	/// <summary>
	/// <c>API</c> is a class, responsible for producing URLs, which are used as WebAPIs, especially.
	/// </summary>
	public class API {
		public API() {}

		/// <summary>
		/// Gets the URL of API-products.
		/// </summary>
		/// <returns>The URL string.</returns>
		/// <param name="type">The type of list what an application has.</param>
		public static string ProductInfos(string type) {
			// The endpoint depends on the running player. iOS and Android each have their own
			// list, and the editor or any other platform falls back to the generic one.
			string pname = string.Empty;
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				pname = "api/available_ios_product_infos";
			} else if (Application.platform == RuntimePlatform.Android) {
				pname = "api/available_android_subproduct_infos";
			} else {
				// Editor, Otherwise
				pname = "api/available_product_infos";
			}
			return
				Host.MakeSecurePath("{0}?session_id={1}&type={2}&platform={3}", new string[] {
					pname,
					LoginInfo.Instance.session,
					type,
					App.Platform()
				});
		}

		/// <summary>
		/// Gets friends JSON URL from API.
		/// </summary>
		/// <param name="fb_logged_in">FB logged in.</param>
		public static string GetFriendJSON(bool fb_logged_in=false)
		{
			// When the flag is true, the token string is read from the SDK's static
			// CurrentAccessToken at call time. When false, only session and user id are sent.
			if (fb_logged_in) {
				return
					Host.MakeSecurePath("/users/get_friends?session_id={0}&user_id={1}&fb_access_token={2}", new string[] {
						LoginInfo.Instance.session,
						LoginInfo.Instance.id,
						Facebook.Unity.AccessToken.CurrentAccessToken.TokenString,
					});
			} else {
				return
					Host.MakeSecurePath("/users/get_friends?session_id={0}&user_id={1}", new string[] {
						LoginInfo.Instance.session,
						LoginInfo.Instance.id
					});
			}
		}

		/// <summary>
		/// Gets friend query sent URL from API.
		/// </summary>
		/// <param name="friend_query">Query.</param>
		/// <param name="friend_id">Friend ID.</param>
		public static string FriendQuerySent(string friend_query, string friend_id)
		{
			// Session and user id come from the logged-in state; the query text and friend id are
			// escaped as given.
			string key="/users/send_friend_query?session_id={0}&user_id={1}&friend_query={2}&friend_id={3}";
			return
				Host.MakeSecurePath(key, new string[] {
					LoginInfo.Instance.session,
					LoginInfo.Instance.id,
					friend_query,
					friend_id,
				});
		}

		/// <summary>
		/// Gets Facebook friend with access_token URL.
		/// </summary>
		/// <param name="fb_access_token">Facebook Access Token</param>
		public static string FacebookFriends(string fb_access_token)
		{
			string key = "users/facebook_friends.json?session_id={0}&fb_access_token={1}";
			return
				Host.MakeSecurePath(key, new string[] {
					LoginInfo.Instance.session,
					fb_access_token
				});
		}

		/// <summary>
		/// Gets facebook gift list from API
		/// </summary>
		/// <param name="password">Currentaccesstoken TokenString.</param>
		public static string FacebookGiftList(string password)
		{
			// The password argument is sent as the fb_access_token value.
			string key = "/users/gift_list?session_id={0}&fb_access_token={1}";
			return
				Host.MakeSecurePath(key, new string[] {
					LoginInfo.Instance.session,
					password,
				});
		}
		/// <summary>
		/// Gets facebook gift list from API
		/// </summary>
		public static string FacebookGiftList()
		{
			// Same endpoint as the overload above, without a token.
			string key = "/users/gift_list?session_id={0}";
			return
				Host.MakeSecurePath(key, new string[] {
					LoginInfo.Instance.session,
				});
		}
		/// <summary>
		/// receive facebook gift from API
		/// </summary>
		/// <param name="gift_id">gift_id</param>
		public static string FacebookGiftReceive(string gift_id)
		{
			string key = "/users/receive_gift?session_id={0}&gift_id={1}";
			return Host.MakeSecurePath(key, new string[] {LoginInfo.Instance.session, gift_id});
		}
		/// <summary>
		/// receive facebook gift from API.
		/// </summary>
		public static string FacebookGiftReceive()
		{
			// all=true takes the place of a gift_id, so this overload asks for every pending gift
			// at once.
			string key = "/users/receive_gift?session_id={0}&all=true";
			return Host.MakeSecurePath(key, new string[] {LoginInfo.Instance.session});
		}

		/// <summary>
		/// Gets the URL of the newest news.
		/// </summary>
		public static string News()
		{
			return
				Host.MakeSecurePath("news/index.json?session_id={0}", new string[] {
					LoginInfo.Instance.session
				});
		}

		/// <summary>
		/// Setting the greeting message
		/// </summary>
		/// <param name="comment">comment.</param>
		public static string SettingComment(string comment)
		{
			string key = "users_app_modes/setting.json?session_id={0}&greeting_message={1}";
			return Host.MakeSecurePath(key, new string[] {
				LoginInfo.Instance.session,
				comment,
			});
		}

		/// <summary>
		/// Gets GooglePlayGames URL from API
		/// </summary>
		public static string GooglePlayGames(){
			return Host.MakeSecurePath("users/google_play_games?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string GameCenter (){
			return Host.MakeSecurePath("users/game_center?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		/// <summary>
		/// Gets Flag image URL from API
		/// </summary>
		public static string Flag (String iso3166=null){
			// A null code omits iso3166 entirely rather than sending an empty value.
			if (iso3166 == null) {
				return Host.MakeSecurePath("flag?session_id={0}", new string[] {LoginInfo.Instance.session});
			} else {
				return Host.MakeSecurePath("flag?session_id={0}&iso3166={1}", new string[] {LoginInfo.Instance.session, iso3166});
			}
		}

		public static string FlagInfo() {
			return Host.MakeSecurePath("flag_info?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string SettingFlag(String iso3166) {
			return Host.MakeSecurePath("setting_flag?session_id={0}&iso3166={1}", new string[] {LoginInfo.Instance.session, iso3166});
		}

		public static string NameSearch(String name) {
			return Host.MakeSecurePath("name_search?session_id={0}&name={1}", new string[] {LoginInfo.Instance.session, name});
		}

		public static string Live(){
			return Host.MakeSecurePath("games/live_game?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string Live(int page){
			// The page number is turned into text by concatenation, e.g. 3 becomes "3".
			// verbose=true is added only in this paged form.
			return Host.MakeSecurePath("games/live_game?session_id={0}&verbose=true&page={1}", new string[] {LoginInfo.Instance.session, "" + page});
		}

		public static string AvatarList() {
			return Host.MakeSecurePath("avatar_list?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string Ranking(string category, int page, string time_mode) {
			// This overload selects a ranking by page number; the one below selects it by
			// target_id, with the same category and time_mode.
			return Host.MakeSecurePath("ranking/ranking?session_id={0}&category={1}&page={2}&time_mode={3}", new string[] {LoginInfo.Instance.session, category, ""+page, time_mode});
		}
		public static string Ranking(string category, string target_id, string time_mode) {
			return Host.MakeSecurePath("ranking/ranking?session_id={0}&category={1}&target_id={2}&time_mode={3}", new string[] {LoginInfo.Instance.session, category, target_id, time_mode});
		}

		public static string Achievement() {
			return Host.MakeSecurePath("achievement_list?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string AchievementRead() {
			return Host.MakeSecurePath("achievement_read?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string UserGameList(int page) {
			// Delegates with the logged-in user's id, so it returns the caller's own game list.
			return UserGameList(page, LoginInfo.Instance.id);
		}

		public static string UserGameList(int page, string user_id) {
			// A null user_id falls back to the logged-in user, so callers may pass null to mean
			// "me".
			if (user_id == null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("games/users_game.json?session_id={0}&page={1}&user_id={2}", new string[] {LoginInfo.Instance.session, ""+page, user_id});
		}

		/// <summary>
		/// Same as above with an extra time_mode filter. The null fallback is repeated because this
		/// overload is called directly.
		/// </summary>
		public static string UserGameList(int page, string user_id, string time_mode) {
			if (user_id == null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("games/users_game.json?session_id={0}&page={1}&user_id={2}&time_mode={3}", new string[] {LoginInfo.Instance.session, ""+page, user_id, time_mode});
		}

		public static string InvitationCode() {
			return Host.MakeSecurePath("invitation_code_info?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string UseInvitationCode(string code) {
			return Host.MakeSecurePath("use_invitation_code?session_id={0}&code={1}", new string[] {LoginInfo.Instance.session, code});
		}

		public static string UseInvitationOrPromotionCode(string code) {
			return Host.MakeSecurePath("use_invitation_or_promotion_code?session_id={0}&code={1}", new string[] {LoginInfo.Instance.session, code});
		}

		public static string BonusCodes() {
			return Host.MakeSecurePath("bonus_code_list?session_id={0}", new string[] {LoginInfo.Instance.session});
		}

		public static string UseBonusCode(string id, string code) {
			// Argument order differs from placeholder order: code fills {1} and id fills {2}.
			return Host.MakeSecurePath("use_bonus_code?session_id={0}&code={1}&id={2}", new string[] {LoginInfo.Instance.session, code, id});
		}

		/// <summary>
		/// The optional user_id defaults to the logged-in user when omitted or passed as null;
		/// UserReview and UserEffectList follow the same rule.
		/// </summary>
		public static string UserAppSummary(string user_id = null) {
			if (user_id==null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("app_summary?session_id={0}&user_id={1}", new string[] {LoginInfo.Instance.session, user_id});
		}

		public static string UserReview(string user_id = null) {
			if (user_id==null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("review_request?session_id={0}&user_id={1}", new string[] {LoginInfo.Instance.session, user_id});
		}

		public static string PremiumDate() {
			return Host.MakeSecurePath("users/premium_date?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		/// <summary>
		/// Updates the push register identifier.
		/// </summary>
		/// <param name="register_id">Register identifier.</param>
		public static string UpdatePushRegisterId(string register_id) {
			// Registers the push id for this user and this device. Platform and uuid come from
			// App, so the same account on two devices keeps separate entries.
			return Host.MakeSecurePath("users/update_push_register_id?session_id={0}&user_id={1}&platform={2}&uuid={3}&register_id={4}", new string[]{
					LoginInfo.Instance.session,
					LoginInfo.Instance.id,
					App.Platform(),
					App.uuid(),
					register_id
				});
		}

		public static string UserEffectList(string user_id=null) {
			if (user_id == null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("effect_list?session_id={0}&user_id={1}", new string[]{LoginInfo.Instance.session, user_id});
		}

		public static string PreloadURLs() {
			return Host.MakeSecurePath("preload_urls?session_id={0}", new string[] {
				LoginInfo.Instance.session
			});
		}

		public static string Telop() {
			return Host.MakeSecurePath("users/telop?session_id={0}", new string[] {
				LoginInfo.Instance.session
			});
		}

		// - - new user info API - -
		public static string UserInfo() {
			// Plain form used outside launch; on_launch is sent as "false".
			return UserInfo(false);
		}

		public static string UserInfo(bool onLaunch) {
			// Stored id and password travel alongside the session. Locale is the device country
			// code from SystemDataPlugin. onLaunch becomes the literal "true" or "false".
			string id		= LoginInfo.Instance.id;
			string password = LoginInfo.Instance.password;
			return Host.MakeSecurePath("user_info?id={0}&password={1}&app_name={2}&bundle_version={3}&platform={4}&session_id={5}&unity=true&locale={6}&on_launch={7}&can_banner=true", new string[]{
					id, password,
					App.Name(),
					App.BundleVersion(),
					App.Platform(),
					LoginInfo.Instance.session,
					SystemDataPlugin.Instance.CountryCode (),
					onLaunch ? "true" : "false",
				});
		}

		/// <summary>
		/// Sets the icon frame ID to user info.
		/// </summary>
		/// <param name="icon_frame_id">Icon ID.</param>
		public static string SettingIconFrame(string icon_frame_id) {
			return Host.MakeSecurePath("users/update_icon_frame?session_id={0}&icon_frame_id={1}", new string[]{LoginInfo.Instance.session, icon_frame_id});
		}

		/// <summary>
		/// Gets the user available icon frame with ID.
		/// </summary>
		/// <param name="icon_id">Icon ID.</param>
		public static string UserAvailableIconFrame(string icon_id) {
			return Host.MakeSecurePath("users/available_icon_frame?session_id={0}&icon_frame_id={1}", new string[]{LoginInfo.Instance.session, icon_id});
		}

		public static string UserAvailableIconFrameList() {
			return Host.MakeSecurePath("users/available_icon_frame_list?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		/// <summary>
		/// Sets the icon URL to user info.
		/// </summary>
		/// <param name="icon_url">Icon URL.</param>
		public static string SettingIcon(string icon_url) {
			return Host.MakeSecurePath("users/update_icon?session_id={0}&icon_url={1}", new string[]{LoginInfo.Instance.session, icon_url});
		}

		/// <summary>
		/// Sets the sns setting to user info.
		/// </summary>
		/// <param name="sns">SNS Name.</param>
		public static string SettingSnsSetting(string sns, string sns_id, string icon_url, string sns_name=null) {
			// The "&sns_name={4}" part is appended only when sns_name is non-null. Otherwise
			// string.Format ignores the fifth array entry and the query ends at icon_url.
			string param_formatter = "users/update_sns_setting?session_id={0}&sns={1}&sns_id={2}&icon_url={3}" + (sns_name==null ? string.Empty : "&sns_name={4}");
			return Host.MakeSecurePath(param_formatter, new string[]{LoginInfo.Instance.session, sns, sns_id, icon_url, sns_name});
		}

		/// <summary>
		/// Gets the user available icon with ID.
		/// </summary>
		/// <param name="icon_id">Icon ID.</param>
		public static string UserAvailableIcon(string icon_id) {
			return Host.MakeSecurePath("users/available_icon?session_id={0}&icon_id={1}", new string[]{LoginInfo.Instance.session, icon_id});
		}

		/// <summary>
		/// Gets the user available icon list.
		/// </summary>
		public static string UserAvailableIconList() {
			return Host.MakeSecurePath("users/available_icon_list?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		/// <summary>
		/// Gets the URL of the user icon.
		/// 
		/// If you want to get the specific user's, you use this method with the user ID and session.
		/// </summary>
		public static string UserIcon() {
			// Chains through the overloads: no argument uses the logged-in id and session; one
			// argument keeps the logged-in session.
			return UserIcon(LoginInfo.Instance.id, LoginInfo.Instance.session);
		}

		public static string UserIcon(string user_id) {
			return UserIcon(user_id, LoginInfo.Instance.session);
		}

		public static string UserIcon(string user_id, string session) {
			// A null user_id falls back to the logged-in user. The device uuid is always appended
			// next to the given session.
			if (user_id == null) {
				user_id = LoginInfo.Instance.id;
			}
			return Host.MakeSecurePath("users/icon?user_id={0}&uuid={1}&session_id={2}", new string[] {user_id, App.uuid(), session});
		}

		/// <summary>
		/// Gets the user config.
		/// </summary>
		public static string Config() {
			return Host.MakeSecurePath("users/config?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		public static string LoginConfig(string email, string password) {
			return Host.MakeSecurePath("users/login_config?session_id={0}&email={1}&password={2}", new string[]{LoginInfo.Instance.session, email, password});
		}

		public static string Login(string email, string password) {
			// Takes no session, since it establishes one. Email and password are escaped into the
			// query.
			return Host.MakeSecurePath("users/try_login_with_email_and_password.json?email={0}&password={1}", new string[]{email, password});
		}

		public static string CanLogout() {
			return Host.MakeSecurePath("users/can_logout?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		public static string Logout() {
			return Host.MakeSecurePath("users/logout?session_id={0}", new string[]{LoginInfo.Instance.session});
		}

		/// <summary>
		/// Updates the user config with dictionary.
		/// </summary>
		public static string UpdateConfig(Dictionary<string, string> info) {
			// Copies the caller's dictionary so it is not modified. The session_id set here
			// overwrites any session_id the caller supplied. A null info makes the Dictionary
			// constructor throw.
			Dictionary<string, string> hash = new Dictionary<string, string>(info);
			hash["session_id"] = LoginInfo.Instance.session;
			return Host.MakeSecurePath("users/update_config", hash);
		}

		/// <summary>
		/// Create new user with post protocol.
		/// </summary>
		public static string SimpleCreateWithSNS() {
			// Bare path with no query. Any request data has to be supplied by the caller
			// separately; SimpleCreate below works the same way.
			return Host.MakeSecurePath("users/simple_create_with_sns.json");
		}

		// post http access.
		public static string SimpleCreate() {
			return Host.MakeSecurePath("users/simple_create.json");
		}

		// - - - blog - - -
		public static string InGameChats() {
			return Host.MakeSecurePath("users/chats?session_id={0}", new string[]{LoginInfo.Instance.session});
		}
		public static string Comments() {
			return Host.MakeSecurePath("users/comments?session_id={0}", new string[]{LoginInfo.Instance.session});
		}
		// - - - Objects - - -
		public struct SNSUnit {
			private string sns_name;
			private string icon_url;
			private string sns_id;
			private string access_token;

			/// <summary>
			/// The access token is stored only when the plugin reports it can provide one;
			/// otherwise it stays empty, and ToJson leaves it out.
			/// </summary>
			public SNSUnit(SNSPlugin sns, SNSUserData userData) {
				sns_name = userData.GetSNSName();
				sns_id = userData.GetID();
				icon_url = userData.GetIconURL();
				access_token = sns.CanGetAccessToken() ? sns.GetAccessToken() : string.Empty;
			}

			/// <summary>
			/// Units built from plain values never carry an access token.
			/// </summary>
			public SNSUnit(string sns_id, string sns_name, string icon_url) {
				this.sns_name = sns_name;
				this.sns_id = sns_id;
				this.icon_url = icon_url;
				this.access_token = string.Empty;
			}

			public JSONObject ToJson() {
				// The SNS id is written under the key "id", not "sns_id". The result looks like
				// {"sns_name":"x","id":"42","icon_url":"u"}, with "access_token" added only when
				// non-empty.
				JSONObject json = JSONObject.obj;
				json.AddField("sns_name", this.sns_name);
				json.AddField("id", this.sns_id);
				json.AddField("icon_url", this.icon_url);
				if (!string.IsNullOrEmpty(this.access_token)) {
					json.AddField("access_token", this.access_token);
				}
				return json;
			}
		}

		// - - sns version - - -
		public static WWW UserInfoWithSNSWWW(string url, string session_id, SNSUnit sns){
			// Sends {"session_id":..., "sns":{...}} as UTF-8 JSON. Giving WWW a body makes it
			// issue a POST, and the JSON content-type header tells the server how to read it.
			JSONObject body = JSONObject.obj;
			body.AddField("session_id", session_id);
			body.AddField("sns", sns.ToJson());
			byte[] post_data=System.Text.Encoding.UTF8.GetBytes(body.ToString());
			Dictionary<string,string> headers=new Dictionary<string,string> ();
			headers["Content-type"] = "application/json";
			return new WWW (url, post_data, headers);
		}

		// - - sign up version - - -

		public static WWW SignUp(string callback, string name, string uuid, string password) {
			// The callback is used as the full target URL as given; it does not pass through Host,
			// so no host or escaping is applied.
			string base_url = callback;

			JSONObject body = JSONObject.obj;
			body.AddField("name", name);
			body.AddField("platform", App.Platform());
			body.AddField("password", password);
			body.AddField("uuid", uuid);
			body.AddField("app_name", App.Name());
			// Stored as a JSON boolean rather than the string "true" used in query URLs.
			body.AddField("unity", true);

			byte[] post_data = Encoding.UTF8.GetBytes(body.ToString());
			Dictionary<string, string> headers=new Dictionary<string, string>();
			headers["Content-type"]="application/json";
			return new WWW (base_url, post_data, headers);
		}

		public static WWW SignUPWithSNSWWW(string callback, string id, string name, string icon, string password, SNSUnit sns){
			// Wraps the single unit in a one-element array, so the body always carries "sns" as an
			// array.
			return SignUPWithSNSWWW(callback, id, name, icon, password, new SNSUnit[]{sns});
		}

		public static WWW SignUPWithSNSWWW(string callback, string id, string name, string icon, string password, SNSUnit[] snss){
			string base_url = callback;

			JSONObject body = JSONObject.obj;
			body.AddField("name",name);
			body.AddField("icon_url",icon);
			body.AddField("password",password);
			body.AddField("app_name", App.Name());
			body.AddField("platform", App.Platform());
			body.AddField("app_name", App.Name());
			body.AddField("unity", true);

			body.AddField("uuid", id);

			// Each unit becomes one object in the "sns" array in input order; an empty input array
			// yields "sns":[].
			JSONObject sns_array = JSONObject.arr;
			foreach(SNSUnit sns in snss){
				sns_array.Add(sns.ToJson());
			}
			body.AddField("sns",sns_array);

			byte[] post_data=Encoding.UTF8.GetBytes(body.ToString());
			Dictionary<string,string> headers=new Dictionary<string, string>();
			headers["Content-type"]="application/json";

			return new WWW(base_url,post_data,headers);
		}

		public static string PurchaseCallbackURL() {
			// Bare path on the configured HTTPS host, with no query.
			return Host.MakeSecurePath ("api/android_receipt");
		}
	}

	public class Host {
		public Host() {}

		static Func<string, string> action;

		public static string PathCombine(string path0, string path1) {
			if (path1[0] != '/') {
				path1 = "/" + path1;
			}
			return new Uri(new Uri(path0), path1).ToString();
		}


		private static string MakePath(string host, string path, Dictionary<string, string> queries) {
			// Builds "?k1=v1&k2=v2&" and then drops the last character. That removes the trailing
			// "&", or the lone "?" when the dictionary is empty, which leaves the bare path. For
			// example, {a:1, b:2} gives "?a=1&b=2". Keys and values are both escaped.
			var que = "?";

			foreach (var q in queries) {
				var key = WWW.EscapeURL (q.Key);
				var value = WWW.EscapeURL (q.Value);
				que += key + "=" + value + "&";
			}
			que = que.Substring (0, que.Length-1);
			return Host.PathCombine (host, path + que);
		}
		public static string MakeSecurePath(string path, Dictionary<string, string> queries) {
			return Host.MakePath (Host.HttpsHost (), path, queries);
		}

		public static string MakeSecurePath(string path) {
			return Host.PathCombine (Host.HttpsHost (), path);
		}

		public static string MakeSecurePath(string formated_path, string[] unescaped_values) {
			// Only the values are escaped, not the template, so the template's own ?, & and = stay
			// literal while values cannot add separators. The array must supply at least as many
			// entries as the highest placeholder index needs.
			var values = unescaped_values.Select (value => WWW.EscapeURL (value)).ToArray ();
			return Host.PathCombine (Host.HttpsHost (), string.Format (formated_path, values));
		}

		public static string HttpsHost() {
			// The ConnectionChanger override applies only when the environment's debug flag is
			// true and the override is non-empty. This is checked on every call, so a change to
			// the override affects the next URL built.
			if (App.IsDebugEnvironment () && !string.IsNullOrEmpty(ConnectionChanger.https_host)) {
				return ConnectionChanger.https_host;
			} else {
				return App.EnvironmentJSONObject()["https_host"].str;
			}
		}
	}
}
