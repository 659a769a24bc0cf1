/*
 * Erases every child BlinkColorEffect, stops child particle emission, and destroys the whole
 * object after eraseTime seconds, whether or not the fades have ended.
 */
using UnityEngine;

public class BlinkColorsEffect : MonoBehaviour, IErasableEffect {
	public float eraseDurationRate = 1f;
	public float eraseTime = 1f;

	private BlinkColorEffect[] bces;

	public void Awake () {
		bces = gameObject.GetComponentsInChildren<BlinkColorEffect> ();
	}

	public void Set () {}
	public void Erase () {
		foreach (BlinkColorEffect bce in bces) {
			// Multiplies the child's own rate, so 0.5 times 2 gives 1.
			bce.eraseDurationRate *= eraseDurationRate;
			bce.Erase ();
		}
		ParticleSystem[] pses = gameObject.GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem ps in pses) {
			ps.enableEmission = false;
		}

		Destroy (gameObject, eraseTime);
	}
}
