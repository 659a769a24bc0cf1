/*
 * Holds the object's Animation stopped when Start runs, then plays it after waitSec seconds.
 */
using UnityEngine;
using System.Collections;

public class DelayAnimation : MonoBehaviour
{
    public float waitSec;

    private void Awake()
    {
    }

    private IEnumerator Start()
    {
        GetComponent<Animation>().Stop();
        yield return new WaitForSeconds(waitSec);
        GetComponent<Animation>().Play();
    }

}
