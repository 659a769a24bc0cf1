/*
 * Blinks through a TweenAlpha whose finish starts the TweenColor on the same object, and Erase
 * fades the object out.
 */
using UnityEngine;


/// <summary>
/// 点滅するエフェクトにアタッチする。
/// </summary>
public class BlinkColorEffect : MonoBehaviour, IErasableEffect {
	private TweenAlpha ta;
	private TweenColor tc;


	public float eraseDurationRate = 1;
	
	void Awake () {
		ta = GetComponent<TweenAlpha>();
		tc = GetComponent<TweenColor>();

		// 色変更アニメーションは入れ子にしないと再生され続けてしまう...
		ta.AddOnFinished(() => tc.PlayForward());
		
	}


	public void Set () {}
	public void Erase () {
		// Scales the fade by eraseDurationRate, plays the alpha in reverse, and destroys the
		// object when that tween finishes.
		ta.duration *= eraseDurationRate;
		ta.PlayReverse ();
		ta.AddOnFinished(() => Destroy(gameObject));
	}
}
