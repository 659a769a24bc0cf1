/*
 * Slides a board in from ±1000 to ±201, then settles on its scene position. enemy chooses top or
 * bottom.
 */
using UnityEngine;

public class CutinBoardEffect : MonoBehaviour {
	public bool enemy;

	void Awake()
	{
		var endPos = transform.localPosition;
		var startPos = enemy ? new Vector3 (0, 1000, 0) : new Vector3 (0, -1000, 0);
		var goPos = enemy ? new Vector3 (0, 201, 0) : new Vector3 (0, -201, 0);
		transform.localPosition = startPos;

		var tp = gameObject.AddComponent<TweenPosition>();
		tp.from = startPos;
		tp.to = goPos;
		tp.delay = 0.5f;
		tp.duration = 0.5f;
		tp.animationCurve = new AnimationCurve (
			new Keyframe(0, 0),
			new Keyframe(0.5f, 0.2f),
			new Keyframe(1, 1)
		);
		// Reverse play runs from goPos back to endPos. The curve covers 90% of that distance in
		// the first 0.2 s and creeps the last tenth over the remaining 1.8 s.
		tp.AddOnFinished(() => {
			tp.from = endPos;
			tp.delay = 0;
			tp.duration = 2.0f;
			tp.animationCurve = new AnimationCurve (
				new Keyframe(0, 0),
				new Keyframe(0.9f, 0.1f, 0.5f, 0.5f),
				new Keyframe(0.98f, 0.2f),
				new Keyframe(1, 1)
			);
			tp.PlayReverse();
		});
	}
}
