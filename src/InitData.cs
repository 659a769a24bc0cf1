/*
 * On start, installs the alert URL navigator and sets root scene 1.
 * Then opens the sign-up scene when nobody is logged in, else the opening scene.
 */
using UnityEngine;
using VelteVia;

public class InitData : MonoBehaviour {
	private void Start(){
		GeneralAlert.urlnavigator = new ChessToUnityURLNavigator();
		SceneManager.Instance.SetRootSceneID(ChessSceneID.Opening);
		Application.LoadLevel(LoginInfo.Instance.IsLogin() ? ChessSceneID.Opening : ChessSceneID.SignUp);
	}
}
