// Small tweens of the game screen: the pop of a number that changed, and a turn in a chosen direction.
using UnityEngine;

public static class NGUIExtension
{
	// The object jumps to (1 + scale) times its size, turned by angle degrees, and tweens back to rest.
	public static void CountEffect( GameObject go, float duration = 0.3f, float scale = 0.5f, float angle = 20f )
	{
		go.transform.localScale = Vector3.one * ( 1f + scale );
		go.transform.localRotation = Quaternion.AngleAxis( angle, Vector3.forward );
		TweenScale.Begin( go, duration, Vector3.one );
		TweenRotation.Begin( go, duration, Quaternion.identity );
	}

	// Tweens the z rotation to the target going clockwise (angle decreasing) or counter-clockwise, never the short way round.
	public static void TweenRotationDirection( GameObject go, float duration, Quaternion rotation, bool clockwise = true )
	{
		var tween = TweenRotation.Begin( go, duration, rotation );
		float from = tween.from.z, to = tween.to.z;
		while( clockwise && to > from ) to -= 360f;
		while( !clockwise && to < from ) to += 360f;
		tween.to = new Vector3( tween.to.x, tween.to.y, to );
	}
}
