/*
 * Configures the in-game web view for the chess app. Before loading, it sets the notice state to
 * "web" and picks the page URL from the current scene. The back action returns to the previous
 * scene. Requests from the page to the app go through a navigator that opens a user's My Page
 * scene and reports purchase results and alerts back to the page as JavaScript.
 */
using UnityEngine;
using System.Collections;
using VelteVia;

public class ChessWebViewPlugin : WebViewPlugin {
	
	protected override void WillStart() {
		SingletonMonoBehaviour<NoticeManager>.Instance.SetState( "web" );

		Hashtable info = SceneManager.Instance.nowSceneInfo;
		if( Application.loadedLevel == ChessSceneID.SignUp ) {
			url = WebServerEnvironment.Page.Signup();
		} else if( Application.loadedLevel == ChessSceneID.MyPage ) {
			// When the scene info has no user_id, the logged-in user's id is used.
			url = WebServerEnvironment.Page.MyPage( (string)( info["user_id"] ?? LoginInfo.Instance.id ) );
		}
		// An explicit "url" entry in the scene info overrides the sign-up or My Page choice above.
		if( info != null && info.ContainsKey( "url" ) ) {
			url = (string)info["url"];
		}
	}
	void Update () {
		BackManager.sharedInstance.BackInUpdate(()=>{
			SingletonMonoBehaviour<SceneManager>.Instance.LoadOldScene();
		},null);
	}
	protected override ToUnityURLNavigator toUnityURLNavigator() {
		return new ChessWebViewToUnityURLNavigator( webViewObject, this );
	}


	public class ChessWebViewToUnityURLNavigator : WebViewDefaultToUnityURLNavigator {
		public ChessWebViewToUnityURLNavigator( WebViewObject webViewObject, WebViewPlugin plugin ) : base( webViewObject, plugin ) {}
		static float time = 0; 

		/// <summary>
		/// Only the "mypage" action is handled here: it opens the My Page scene for q's user_id.
		/// Every other action falls through to the default navigator.
		/// </summary>
		protected override bool OverrideToUnityActionAndQuery( string action, Hashtable q ) {
			
			if( action == "mypage" ) {
				SceneManager.Instance.LoadNewScene ( ChessSceneID.MyPageSceneID( SceneManager.Instance ), "user_id", q["user_id"] as string );
				return true;
			}

			return base.OverrideToUnityActionAndQuery( action, q );
		}
		
		
		
		protected override void CompleteProductPurchase( string jsonString ) {
			// jsonString is spliced in unquoted, so it must already be a valid JavaScript
			// expression, such as an object literal.
			webViewObject.EvaluateJS( "purchase_success(" + jsonString + ")" );
		}
		
		
		protected override void Alert( string msg ) {
			// Backslashes, single quotes and line breaks are escaped so the message stays one
			// single-quoted JavaScript string. A null message becomes an empty alert.
			string escaped = (msg ?? string.Empty).Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" );
			webViewObject.EvaluateJS( "window.alert('" + escaped + "')" );
			SetIndicatorVisibility( false );
		}
	}
}
