/*
 * Starts the default clip part-way through: t 0.5 on a 2 s clip begins at 1 s.
 */
using UnityEngine;

public class AnimationHaste : MonoBehaviour {
	public float t = 0.5f;
	void Awake () {
		GetComponent<Animation> () [this.GetComponent<Animation> ().clip.name].time = this.GetComponent<Animation> ().clip.length * t;
	}
}
