/*
 * Shows the small popup with exactly one of two contents active and plays its show effect. Close
 * plays the dismiss effect and, once the effect's duration has passed, deactivates the popup.
 */
using UnityEngine;

public class OpeningSmallPopupTest : MonoBehaviour {

    public GameObject smallPopup;
    public GameObject content1;
    public GameObject content2;

    public OpeningSmallPopupEffect openingSmallPopupEffect;

    /// <summary>
    /// Content must be chosen before Show so the effect plays on the right content.
    /// </summary>
    public void Show1()
    {
        smallPopup.SetActive (true);
        this.content1.SetActive (true);
        this.content2.SetActive (false);

        openingSmallPopupEffect.Show ();
    }

    public void Show2()
    {
        smallPopup.SetActive (true);
        this.content1.SetActive (false);
        this.content2.SetActive (true);

        openingSmallPopupEffect.Show ();
    }

    public void Close()
    {
        openingSmallPopupEffect.Dismiss ();
        DelayAction.Delay (() => 
        {
                if (!openingSmallPopupEffect.show) smallPopup.SetActive (false);  // not when shown again meanwhile
        }, openingSmallPopupEffect.duration);
    }
}
