/*
 * The game's navigator for unity: actions: a finished sign-up is stored in LoginInfo and goes on to
 * the opening scene, a logout to the sign-up scene, close goes back, alerts are dialogs, and a
 * challenge notice's buttons accept or reject the challenge.
 */
using System.Collections;
using VelteVia;

public class ChessToUnityURLNavigator : ToUnityURLNavigator
{
	protected override void CompleteSignUp(bool create_user, string id, string password, string session_id, Hashtable query)
	{
		LoginInfo.Instance.SaveLoginInfo(id, password, session_id);
		SceneManager.Instance.LoadNewSceneWithNoStack(ChessSceneID.Opening);
	}

	protected override void CompleteLogout()
	{
		SceneManager.Instance.LoadNewSceneWithNoStack(ChessSceneID.SignUp);
	}

	protected override void CloseThisScene(Hashtable query)
	{
		SceneManager.Instance.LoadOldScene();
	}

	protected override void Alert(string msg)
	{
		new global::Alert().Show(string.Empty, msg, new[] { "OK" });
	}

	protected override void SetIndicatorVisibility(bool visibility)
	{
		if (visibility) {
			Indicator.ShowIndicator(0);
		} else {
			Indicator.DismissIndicator(0);
		}
	}

	protected override bool OverrideToUnityActionAndQuery(string action, Hashtable q)
	{
		if (action != "accept_challenge" && action != "reject_challenge") {
			return false;
		}
		string challenge_id = GetQueryValue(q, "challenge_id", true), user_id = GetQueryValue(q, "user_id", true), mode = GetQueryValue(q, "game_mode_name", true);
		if (action == "accept_challenge") {
			NoticeManager.Instance.AcceptChallenge(challenge_id, user_id, mode);
		} else {
			NoticeManager.Instance.RejectChallenge(challenge_id, user_id, mode, "reject");
		}
		return true;
	}
}
