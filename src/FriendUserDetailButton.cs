/*
 * Toggles the status icon and one of three buttons from the state string each time UpdateButton
 * runs; state is not watched, so callers set it first.
 */
using UnityEngine;

public class FriendUserDetailButton : MonoBehaviour
{
		[SerializeField]GameObject status_icon_go;
		[SerializeField]GameObject offline_btn_go;
		[SerializeField]GameObject matching_btn_go;
		[SerializeField]GameObject challenge_btn_go;

		public string state;

		public void UpdateButton()
		{
		if (state == "logoff") {
			//オフライン状態
			status_icon_go.SetActive(false);
			offline_btn_go.SetActive(true);
			matching_btn_go.SetActive(false);
			challenge_btn_go.SetActive(false);
			return;
		}
		
		//オンライン中の場合

		status_icon_go.SetActive(true);
		offline_btn_go.SetActive(false);

		if (state == "game") {
			//対戦中
			matching_btn_go.SetActive(true);
			challenge_btn_go.SetActive(false);
			return;
		}

		//対戦募集中
		matching_btn_go.SetActive(false);
		// Any state other than "logoff" or "game", null included, ends here.
		challenge_btn_go.SetActive(true);
	}
}
