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
        // The handler is bound by method name, so renaming OnClick silently breaks the click.
        button.onClick.Add (new EventDelegate (this, "OnClick"));
    }

    void OnClick ()
    {
        WebServerEnvironment.Mail.SetMessage ("CHESS IXVORIO", msg, url);
    }
}
