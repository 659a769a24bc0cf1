/*
 * Turns particle emission on or off for every ParticleSystem under this object.
 */
using UnityEngine;

public class BGEffect : MonoBehaviour, IShowDismissEffect {
	private ParticleSystem[] _particles;
	private ParticleSystem[] particles {
		// Child systems are gathered on first use and cached, so systems added later are not
		// included.
		get {
			if ( _particles == null )
				_particles = GetComponentsInChildren<ParticleSystem>();
			return _particles;
		}
	}

	public void Show () {
		foreach (ParticleSystem ps in particles) {
			ps.enableEmission = true;
		}
	}

	public void Dismiss () {
		foreach (ParticleSystem ps in particles) {
			ps.enableEmission = false;
		}
	}
}
