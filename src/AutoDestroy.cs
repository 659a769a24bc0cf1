/*
 * Destroys its object waitSec seconds after Awake, with the delay set in the inspector.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	[SerializeField]
	private float waitSec;

	void Awake ()
	{
		Destroy (gameObject, waitSec);
	}
}
