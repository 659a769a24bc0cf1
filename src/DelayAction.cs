/*
 * Runs an action after a delay: it spawns a temporary GameObject whose coroutine waits, calls the
 * action, then destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayAction : MonoBehaviour
{
    public static void Delay(Action action, float delay)
    {
        var go = new GameObject();
        var d = go.AddComponent<DelayAction>();
        d._Delay(
            () =>
            {
                // If action throws, the Destroy below is skipped and the GameObject stays.
                action();
                GameObject.Destroy(go);
            },
            delay);
    }

    private Action action;

    public void _Delay(Action action, float delay)
    {
        this.action = action;
        StartCoroutine(__Delay(action, delay));
    }

    private IEnumerator __Delay(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
