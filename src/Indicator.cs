/*
 * Shows and hides spinner prefabs loaded from Resources, keeping at most one live instance per
 * integer tag in a static dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class Indicator : MonoBehaviour {
	[SerializeField] private GameObject maskObject;

	static Dictionary<int, GameObject> actives = new Dictionary<int, GameObject> ();

	public static Indicator ShowIndicator(int tag)
	{
		// Showing an already active tag first fades out the old instance and replaces it.
		if (IsActive (tag)) {
			DismissIndicator (tag);
		}
		
		var GO = (GameObject)GameObject.Instantiate (Resources.Load ("Indicator"));

		GO.GetComponentInChildren<RotateAll> ().FadeIn ();

		actives [tag] = GO;

		return GO.GetComponent<Indicator> ();
	}

	public static bool IsActive(int tag)
	{
		return actives.ContainsKey (tag);
	}

	public static void DismissIndicator(int tag)
	{
        try {
            if(!IsActive(tag))
            {
                return;
            }
            
            var GO = actives[tag];

            if (GO != null)
            {
                GO.GetComponentInChildren<RotateAll>().FadeOut(()=>
                {
                    Destroy(GO);     
                });
            }

            // The tag is freed at once, so it can be shown again while the old spinner is still
            // fading out before it is destroyed.
            actives.Remove(tag);
        } catch {
            
        }
	}

    public void SetMask(bool mask)
    {
        maskObject.gameObject.SetActive (mask);
    }
}
