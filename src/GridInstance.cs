/*
 * Spawns num copies of prefab under this object, spaced by space and centred on the prefab's local
 * position.
 */
using UnityEngine;

public class GridInstance : MonoBehaviour {

	public GameObject prefab;
	public Vector3 space;
	public int num;
	// Use this for initialization
	void Awake () {
		for(int i=0;i<num;i++)
		{
			var g = Instantiate(prefab).transform;
			g.parent = this.transform;
			// num 3 gives offsets of -1, 0 and 1 times space.
			g.localPosition = space * (i + 0.5f - num * 0.5f) + prefab.transform.localPosition;
		}
	}
}
