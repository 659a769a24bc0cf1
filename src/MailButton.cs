/*
 * On click, passes the static msg and url to WebServerEnvironment.Mail.SetMessage under a fixed
 * subject, so callers set those fields beforehand.
 */
using UnityEngine;

public class MailButton : MonoBehaviour
{
    public static string msg = string.Empty;
    public static string url = string.Empty;
    public static string body = string.Empty;

    // Use this for initialization
    void Start ()
    {
        UIButton button = gameObject.GetComponent<UIButton> ();
        if (button == null)
        {
            button = gameObject.AddComponent<UIButton> ();
        }
        // Bound by method name; not OnClick, which NGUI's click message would call a second time.
        button.onClick.Add (new EventDelegate (this, "Compose"));
    }

    void Compose ()
    {
        WebServerEnvironment.Mail.SetMessage ("CHESS IXVORIO", msg, url);
    }
}
