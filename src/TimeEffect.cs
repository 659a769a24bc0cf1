// The decoration of one player's clock: lit while the clock runs, the turn arrow, and the "+seconds" pop of an increment.
using UnityEngine;

public class TimeEffect : MonoBehaviour
{
	public UISprite activeSprite;
	public GameObject arrow;
	public UILabel increaseLabel;

	const float fadeTime = 0.2f;

	public void ShowArrow( bool show )
	{
		arrow.SetActive( show );
	}

	public void TimeActive()
	{
		TweenAlpha.Begin( activeSprite.gameObject, fadeTime, 1f );
	}

	public void TimeInactive()
	{
		TweenAlpha.Begin( activeSprite.gameObject, fadeTime, 0f );
	}

	public void ShowTimeIncreaseEffect( float time, float duration )
	{
		increaseLabel.text = "+" + (int)time;
		increaseLabel.alpha = 1f;
		TweenAlpha.Begin( increaseLabel.gameObject, duration, 0f );
	}

	public Color GetColor()
	{
		return activeSprite.color;
	}

	public void SetColor( Color color )
	{
		activeSprite.color = color;
	}
}
