/*
 * Scales and recolours child particle systems by a rate, applying baseRate in Awake.
 */
using UnityEngine;

public class RecaptureEffect : MonoBehaviour
{
	[SerializeField]
	private float baseRate = 1.0f;

	void Awake()
	{
		Init(baseRate);
	}

	public void Init(float rate)
	{
		// パーティクルによる火花は2次元であるため、その領域をrate倍にするため、スピードやサイズの係数にsqrt(rate)を適用する
		var sizeRate = Mathf.Sqrt(rate);
		// Values are multiplied in place, so a later Init compounds on Awake's. Rate 4 doubles
		// emission and size with a hue shift of 0, and rate 1 shifts the hue by -180.
		foreach (var e in gameObject.GetComponentsInChildren<ParticleSystem>())
		{
			e.emissionRate *= sizeRate;
			e.startSize *= sizeRate;
			var c = e.startColor;
			var hsv = c.RGBToHSV();
			hsv.r += (rate - 1f) * 60f - 180f;
			c = hsv.HSVToRGB();
			e.startColor = c;
		}
	}
}
