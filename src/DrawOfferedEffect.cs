/*
 * Slides the incoming draw-offer panel up 110 units into place over 0.3 s. Dismissing it fades
 * alpha, through the added UIWidget, over 0.2 s and then deactivates it.
 */
using System.Collections;
using UnityEngine;

public class DrawOfferedEffect : MonoBehaviour, IShowDismissEffect
{
	UIWidget widget;
	TweenPosition tp;
	Vector3 originPos;

	bool show;

	float moveDistance = 110f;

	float appearTime = 0.3f;
	float fadeTime = 0.2f;

	void Awake()
	{
		originPos = transform.localPosition;
		widget = gameObject.AddComponent<UIWidget>();
		tp = gameObject.AddComponent<TweenPosition>();
		tp.duration = appearTime;
		tp.from = originPos - new Vector3(0f, moveDistance, 0f);
		tp.to = originPos;
	}

	/// <summary>
	/// 引き分けを申し込む
	/// </summary>
	public void Show()
	{
		show = true;
		gameObject.SetActive(true);

		// Alpha is reset because an earlier Dismiss leaves it at 0.
		widget.alpha = 1f;		// 予備
		tp.tweenFactor = 0f;

		tp.PlayForward();
	}

	/// <summary>
	/// 引き分け申し込みをキャンセルする
	/// </summary>
	public void Dismiss()
	{
		// When the panel is not shown, it is hidden at once with no fade.
		if (!show)
		{
			gameObject.SetActive(false);
			return;
		}

		show = false;

		StartCoroutine(FadeOut(fadeTime));
	}

	IEnumerator FadeOut(float fadeTime)
	{
		float time = 0f;
		float t = 0f;

		while (t < 1f)
		{
			time += Time.deltaTime;
			// t is clamped so alpha ends exactly at 0. With 0.05 s frames alpha steps 0.75, 0.5,
			// 0.25, 0.
			t = Mathf.Min(1f, time / fadeTime);
			widget.alpha = 1f - t;
			yield return null;
		}

		gameObject.SetActive(false);
	}
}
