// Runs an action after a delay in seconds, on a coroutine of the calling MonoBehaviour.
using System;
using System.Collections;
using UnityEngine;

namespace ExtensionsDelayAction
{
	public static class DelayAction
	{
		public static void Delay( this MonoBehaviour host, Action action, float delay = 0 )
		{
			host.StartCoroutine( _Delay( action, delay ) );
		}

		static IEnumerator _Delay( Action action, float delay )
		{
			yield return new WaitForSeconds( delay );
			action();
		}
	}
}
