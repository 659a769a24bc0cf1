/*
 * Switches between the caissa background and the normal background, and hides both from Awake.
 */
using UnityEngine;

public class BGController : MonoBehaviour {
	public GameObject caissaBG;
	public GameObject normalBG;
	public BGEffect[] normalBGEffect;

	void Awake () {
		SetNone ();
	}

	public void SetCaissa () {
		caissaBG.SetActive (true);
		normalBG.SetActive (false);
	}

	/// <summary>
	/// front selects normalBGEffect[0] and otherwise [1], so the array needs two entries.
	/// </summary>
	public void EnableNormalEmit (bool front, bool show) {
		if (show) {
			normalBGEffect [front ? 0 : 1].Show ();
		} else {
			normalBGEffect [front ? 0 : 1].Dismiss ();
		}
	}
	
	/// <summary>
	/// Showing the normal background also stops emission on both of its effects.
	/// </summary>
	public void ResetNormal () {
		caissaBG.SetActive (false);
		normalBG.SetActive (true);
		EnableNormalEmit (false, false);
		EnableNormalEmit (true, false);
	}

	public void SetNone () {
		caissaBG.SetActive (false);
		normalBG.SetActive (false);
	}
}
