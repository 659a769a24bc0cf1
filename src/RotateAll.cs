/*
 * Spins the attached sprite without stopping and tweens its alpha in or out over 0.2 s. After a
 * fade-out it can run a callback once that time has passed.
 */
using UnityEngine;
using System;
using ExtensionsDelayAction;

public class RotateAll : MonoBehaviour {
	// sprite全回転スクリプト
	private float animTime = 0.2f;//アニメーションの速度
	public bool enableAlphaChange = true;
	public void SetAlpha (float a)
	{
		this.gameObject.GetComponent<UISprite> ().alpha = a;
	}

	public void Fade (bool i)
	{
		if (i) {
			FadeIn ();
		} else {
			FadeOut (null);
		}
	}

	public void FadeIn ()
	{
		SetAlpha(0);
		TweenAlpha.Begin (this.gameObject, animTime, 1);
	}

	public void FadeOut (Action action = null)
	{
		SetAlpha(1);
		TweenAlpha.Begin (this.gameObject, animTime, 0);
		if (null != action) {
			this.Delay(action,animTime);
		}
	}

	/// <summary>
	/// Turns 6 degrees each frame, so the speed follows frame rate: at 60 fps that is 360 degrees a
	/// second.
	/// </summary>
	void Update () {
		//回転処理
		this.gameObject.transform.Rotate (0, 0,-6);
	}
}
