/*
 * Plays the object's AudioSource waitSec seconds after Start begins.
 */
using UnityEngine;
using System.Collections;

public class DelaySound : MonoBehaviour
{
    public float waitSec;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(waitSec);
        GetComponent<AudioSource>().Play();
    }

}
