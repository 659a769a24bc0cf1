/*
 * Shows the player's own draw-offer label. The label fades in and rises 20 units into place, then
 * its alpha pulses between the original value and 0.6. Dismiss stops the pulse and reverses both
 * tweens, so the label fades while moving 20 units up. It hides the object after the 0.3 s fade.
 */
using UnityEngine;
using ExtensionsDelayAction;

public class DrawOfferingEffect : MonoBehaviour, IShowDismissEffect
{
	[SerializeField]
	UILabel label;
	TweenAlpha ta;
	TweenColor tc;
	TweenPosition tp;
	Vector3 originPos;
	bool show;
	
	float moveDistance = 20f;
	float fadeTime = 0.3f;
	float loopTime = 1f;

	void Awake()
	{
		if(label == null)
		{
			label = gameObject.GetComponentInChildren<UILabel>();
		}

		ta = label.gameObject.AddComponent<TweenAlpha>();
		ta.from = 0f;
		ta.duration = fadeTime;

		tc = label.gameObject.AddComponent<TweenColor>();
		// The pulse keeps the label's RGB and lowers only alpha. PingPong repeats it until it is
		// disabled.
		tc.from = label.color;
		tc.to = new Color(tc.from.r, tc.from.g, tc.from.b, 0.6f);
		tc.style = UITweener.Style.PingPong;
		tc.duration = loopTime;
		tc.enabled = false;

		tp = label.gameObject.AddComponent<TweenPosition>();
		tp.duration = fadeTime;

		originPos = label.transform.localPosition;
	}

	void SetTweenPosition(bool forward)
	{
		var v = new Vector3(0f, moveDistance, 0f);

		if (forward)
		{
			tp.from = originPos - v;
			tp.to = originPos;
		}
		else
		{
			tp.from = originPos + v;
			tp.to = originPos;
		}
	}

	/// <summary>
	/// 引き分けを申し込む
	/// </summary>
	public void Show()
	{
		show = true;
		gameObject.SetActive(true);

		ta.PlayForward();
		SetTweenPosition(true);
		tp.PlayForward();
		// The pulse starts only after the fade-in finishes.
		ta.AddOnFinished( () => {
			tc.enabled = true;
			tc.PlayForward();
		});
	}

	/// <summary>
	/// 引き分け申し込みをキャンセルする
	/// </summary>
	public void Dismiss()
	{
		if (!show)
		{
			gameObject.SetActive(false);
			return;
		}

		show = false;

		tc.enabled = false;

		// Replaces the finish handlers with an empty one so the reversed fade does not restart the
		// pulse.
		ta.SetOnFinished( () => {
			return;
		});
		ta.PlayReverse();
		SetTweenPosition(false);
		tp.PlayReverse();
		// Waits fadeTime, the length of both reversed tweens.
		this.Delay(
			() => {
				gameObject.SetActive(false);
			},
			fadeTime
		);
	}
}
