/*
 * On start, installs the alert URL navigator and sets root scene 1.
 */
using UnityEngine;
using VelteVia;

public class InitData : MonoBehaviour {
	private void Start(){
		GeneralAlert.urlnavigator = new ChessToUnityURLNavigator();
		SceneManager.Instance.SetRootSceneID(1);
	}
}
