/*
 * Drives a pulsing background glow. SetEfficacy clamps a strength to 0..1 and hides the object at
 * zero. Otherwise it retunes the TweenAlpha on the same object, which the ta property fetches
 * lazily, so stronger values pulse brighter and faster.
 */
using UnityEngine;

public class CaissaButtonBGLightEffect : MonoBehaviour
{
	#region const

	public const float defalutEfficacy = 0.3f;
	public const float band = 0.3f;

	#endregion

	#region private

	TweenAlpha _ta = null;
	TweenAlpha ta
	{
		get
		{
			if ( null == _ta )
			{
				_ta = gameObject.GetComponent<TweenAlpha>();
			}
			return _ta;
		}
		set
		{
			_ta = value;
		}
	}

	#endregion

	#region public

	public void SetEfficacy( float efficacy = defalutEfficacy )
	{
		efficacy = Mathf.Max( 0.0f, Mathf.Min( 1.0f, efficacy ) );

		if ( 0.0f == efficacy )
		{
			gameObject.SetActive( false );
			return;
		}
		gameObject.SetActive( true );

		var from = 0.0f;
		var to = efficacy;
		var duration = 1.5f;
		// Above the band, strength is rescaled to 0..1. Example: 0.65 gives bandRate 0.5, so alpha
		// runs 0.1 to 0.5 over 1.25 s, and 1.0 runs 0.2 to 0.7 over 1 s.
		if ( efficacy > band )
		{
			var bandRate = ( efficacy - band ) / ( 1 - band );
			from = 0.2f * bandRate;
			to = 0.4f * bandRate + band;
			duration -= 0.5f * bandRate;
		}
		ta.from = from;
		ta.to = to;
		ta.duration = duration;
	}

	#endregion
}
