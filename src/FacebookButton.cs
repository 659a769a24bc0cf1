/*
 * Shares a message and link through PresentTweetView, optionally capturing the screen first and
 * uploading it so the returned image URL goes with the post. The message, link and screenshot flag
 * are static, so every FacebookButton shares them, and SetMessage or SetMessageWithDefaultURL must
 * fill them before Click. For a screenshot, UpdateImage spawns a temporary GameObject whose
 * coroutine captures the finished frame as PNG, posts it as a form upload, passes the parsed
 * file_url to the callback and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using VelteVia;

public class FacebookButton : MonoBehaviour
{
    private static string msg = string.Empty;
    private static string url = string.Empty;
    private static bool isScreenShot = false;

    public static void SetMessage(string _msg, string _url = "", bool _isScreenShot = false)
    {
        msg = _msg;
        url = _url;
        isScreenShot = _isScreenShot;
    }

    public static void SetMessageWithDefaultURL(string _msg, Dictionary<string, string> _info, bool _isScreenShot = false)
    {
        // The link is built from _info by SharedLink and then stored exactly as SetMessage would
        // store it.
        var _url = WebServerEnvironment.Page.SharedLink (_info);
        SetMessage(_msg, _url, _isScreenShot);
    }

    public void Click()
    {
        if (isScreenShot) {
            // The post waits for the upload callback, so msg and url are read only when the upload
            // ends; a SetMessage call in between changes what is sent.
            ImageUploader.UpdateImage ((photoUrl) => {

                SingletonMonoBehaviour<FacebookPlugin>.Instance.PresentTweetView (msg, url, photoUrl);
            }, (error) => {
            });

        } else {
            SingletonMonoBehaviour<FacebookPlugin>.Instance.PresentTweetView (msg, url, string.Empty);
        }
    }
}

public class ImageUploader : MonoBehaviour
{
    #region 写真アップローダー
    private static string uploadURL { get { return WebServerEnvironment.App.EnvironmentJSONObject()["image_upload_url"].str; } }

    public static void UpdateImage(Action<string> successCallback, Action<string> failureCallback)
    {
        GameObject imageUploader = new GameObject("ImageUploader[0]");
        ImageUploader uploader = imageUploader.AddComponent<ImageUploader>();

        // Each wrapper runs the caller's callback first and then destroys the host object, which
        // also stops its coroutine; every branch of _TakeScreenshot ends in one of them.
        Action destroyAction = () => {
            Destroy(imageUploader);
        };

        uploader.successCallback = (string str) => {
            successCallback.Invoke(str);
            destroyAction.Invoke();
        };

        uploader.failureCallback = (string str) => {
            failureCallback.Invoke(str);
            destroyAction.Invoke();
        };

        uploader.TakeScreenshot();
    }

    public Action<string> successCallback;

    public Action<string> failureCallback;

    public void TakeScreenshot()
    {
        StartCoroutine(_TakeScreenshot());
    }

    public static string SaveScreenShot() {
        // The file name never changes, so each call overwrites the previous capture.
        var filePath = UnityEngine.Application.temporaryCachePath + "/screenshot.png";
        var data = ScreenShotBytes();
        System.IO.File.WriteAllBytes(filePath, data);
        return filePath;
    }

    public static byte[] ScreenShotBytes() {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenShot.Apply();
        byte[] buf = screenShot.EncodeToPNG();
        Destroy(screenShot);
        return buf;
    }

    private IEnumerator _TakeScreenshot()
    {
        // ReadPixels needs the frame fully rendered, otherwise it captures an incomplete image.
        yield return new WaitForEndOfFrame();

        byte[] screenshot = ScreenShotBytes();

        WWWForm form = new WWWForm();
        form.AddBinaryData("image", screenshot, "InteractiveConsole.png");

        WWW www = new WWW(uploadURL, form);
        yield return www;

        if(string.IsNullOrEmpty(www.error))
        {
            var json = new VelteVia.JSONObject(www.text);

            if(!json.Equals(null) && json.HasField("file_url"))
            {
                // Backslashes are stripped because the response may escape slashes, so a value
                // like a\/b.png becomes a/b.png.
                string imageURL = ChessJSONObject.GetString(json, "file_url").Replace("\\", string.Empty);
                successCallback.Invoke(imageURL);
            }
            else
            {
                failureCallback.Invoke("NetworkError");
            }
        }
        else
        {
            failureCallback.Invoke("NetworkError");
        }
    }
    #endregion
}
