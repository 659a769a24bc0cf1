/*
 * Each cycle picks one random duration between min and max, gives it to every tweener and waits
 * that long.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class RandomTweenerDuration : MonoBehaviour
{
	public List<UITweener> tweeners;
	public float min;
	public float max;

	IEnumerator Start()
	{
		// A null list ends the coroutine at once.
		if(tweeners == null)
			yield break;

		while(true)
		{
			var duration = Random.Range(min, max);
			tweeners.ForEach( t => t.duration = duration );
			yield return new WaitForSeconds(duration);
		}
	}
}
