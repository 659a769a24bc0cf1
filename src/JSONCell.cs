/*
 * Base for cells bound to one JSON record; GoMyPage opens the my-page scene with user_id as
 * parameter.
 */
using UnityEngine;
using VelteVia;

public abstract class JSONCell : MonoBehaviour {
	public abstract void SetData(JSONObject json);
	protected string user_id;
	
	public void GoMyPage(){
		SceneManager.Instance.LoadNewScene(ChessSceneID.MyPageSceneID(SceneManager.Instance), "user_id", this.user_id);
	}
}
