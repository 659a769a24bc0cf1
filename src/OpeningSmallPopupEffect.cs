/*
 * Fades a small popup in over duration and out in half that time, recording the state in show.
 */
using UnityEngine;
using ExtensionsDelayAction;

public class OpeningSmallPopupEffect : MonoBehaviour
{
	[SerializeField]
	TweenAlpha ta;
	public bool show;
	public float duration = 0.4f;

	public void Show()
	{
		ta.duration = duration;
		ta.PlayForward();
		show = true;
	}

	public void Dismiss()
	{
		ta.duration = duration * 0.5f;
		ta.PlayReverse();
		ta.ResetToBeginning();
		show = false;
	}
}
