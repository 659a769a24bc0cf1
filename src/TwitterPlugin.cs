/*
 * Provides Twitter sign-in, user lookup and share posting through a MonoBehaviour singleton that
 * picks a platform implementation on first use. The iOS bridge answers through a callback
 * GameObject. The Android version is driven by the AndroidTwitterManager singleton's events and
 * posts with a share intent. A dummy elsewhere succeeds with fixed sample data. Plugin() creates
 * and caches the implementation, PresentTweetView forwards to it, and the explicit SNSPlugin
 * members forward to matching members available on this class. TwitterUserData turns Twitter user
 * JSON into the SNSUserData shape.
 */
using UnityEngine;
using System;
using VelteVia;
using System.Runtime.InteropServices;
using System.IO;

public class TwitterPlugin : SNSPluginMonoBehaviour<TwitterPlugin>, SNSPlugin {

  public interface TwitterPluginImp : SNSPluginImp {
    bool PresentTweetView(string msg, string url, string imgPath);
  }

  public class TwitterPluginOnIOS : SNSAccountSystemPlugin, SNSPluginImp, TwitterPluginImp {

    private SNSPluginCallbackMonobehaviour callbackObject;

    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_Init(string gameObjectName);
    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_SetAccountID(string accountId);
    [DllImport("__Internal")]
    private static extern int _TwitterPlugin_IsAccessGranted();
    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_GetAccounts();
    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_GetAccount();
    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_GetUserInfo();
    [DllImport("__Internal")]
    private static extern void _TwitterPlugin_AccessGranted();
    [DllImport("__Internal")]
    private static extern int _TwitterPlugin_AvailableThisPlatform();
    [DllImport("__Internal")]
    private static extern int _TwitterPlugin_PresentMessageView(string msg, string url, string imgPath);

    /// <summary>
    /// Native init receives the name of the callback object, created as a child of parent, so
    /// native replies reach that object's callback fields.
    /// </summary>
    public TwitterPluginOnIOS(GameObject parent) {

      var gameObjectName = "twitter_callback";

      _TwitterPlugin_Init(gameObjectName);

      this.callbackObject = SNSPluginCallbackMonobehaviour.CreateCallbackObject(gameObjectName, parent);
    }

    /// <summary>
    /// Each request stores a one-shot handler on the shared callback object and then starts the
    /// native call; a second request of the same kind before the reply replaces the earlier
    /// handler.
    /// </summary>
    public void Authorize(Action<string> callback) {
      callbackObject.twGetGrantedCallback = (jsonString) => {
      callback(jsonString);
      };
      _TwitterPlugin_AccessGranted();
    }

    public void Account(Action<string> callback) {
      callbackObject.twGetAccountDataCallback = (jsonString) => {
      callback(jsonString);
      };
      _TwitterPlugin_GetAccount();
    }

    public void SetAccountID(string id) {
      _TwitterPlugin_SetAccountID(id);
    }

    /// <summary>
    /// A reply whose JSON has an errors field goes to errorCallback as the raw string; any other
    /// reply is read as a Twitter user.
    /// </summary>
    public void UserInfo(Action<SNSUserData> userdata, Action<string> errorCallback) {
      callbackObject.twUserInfoCallback = (jsonString) => {
      var json = new JSONObject(jsonString);
      if (json.HasField("errors")) {
      errorCallback(jsonString);
      } else {
      userdata(new TwitterUserData(json));
      }
      };
      _TwitterPlugin_GetUserInfo();
    }

    public void Login(Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback) {
      SNSPluginUtility.Login(this, successCallback, failureCallback, cancelCallback);
    }

    public bool IsLogin() {
      return false;
    }

    public void Logout() {
    }

    public bool IsAvailable() {
      return _TwitterPlugin_AvailableThisPlatform() == 1;
    }

    public string GetSNSName() {
      return "twitter";
    }

    public bool PresentTweetView(string msg, string url, string imgPath) {
        // Appends a newline and the app's hashtag to the message; returns true only when the
        // native call returns 1.
        return _TwitterPlugin_PresentMessageView((msg + "\n" + WebServerEnvironment.App.TwitterHashTag()), url, imgPath) == 1;
    }
        
    public bool CanGetAccessToken() {
      return false;
    }

    public string GetAccessToken() {
      return string.Empty;
    }
  }

  public class TwitterPluginOnAndroid : SNSPluginImp, TwitterPluginImp {

    private System.Action<string> successCallback;
    private System.Action<string> failureCallback;
    private System.Action<string> userdataErrorCallback;
    private System.Action<SNSUserData> userdataCallback;

    /// <summary>
    /// Registers handlers for the four manager events before Init, which takes the consumer key and
    /// secret from the environment JSON; the finalizer removes the same handlers.
    /// </summary>
    public TwitterPluginOnAndroid(GameObject parent) {

      twitter.addEventListener("authentication_succeeded", AuthSuccessCB);
      twitter.addEventListener("authentication_failed", AuthFailureCB);
      twitter.addEventListener("user_data_loaded", GetDataSuccessCB);
      twitter.addEventListener("user_data_failed_to_load", GetDataFailureCB);

        twitter.Init(WebServerEnvironment.App.EnvironmentJSONObject()["twitter_consumer_key"].str, WebServerEnvironment.App.EnvironmentJSONObject()["twitter_consumer_secret"].str);

    }

    private AndroidTwitterManager twitter {
      get {
        return Singletone<AndroidTwitterManager>.instance;
      }
    }


    ~TwitterPluginOnAndroid() {
      twitter.removeEventListener("authentication_succeeded", AuthSuccessCB);
      twitter.removeEventListener("authentication_failed", AuthFailureCB);
      twitter.removeEventListener("user_data_loaded", GetDataSuccessCB);
      twitter.removeEventListener("user_data_failed_to_load", GetDataFailureCB);
    }

    /// <summary>
    /// Logs out first so each login runs a fresh authentication; the outcome arrives later through
    /// AuthSuccessCB or AuthFailureCB using the callbacks stored here.
    /// </summary>
    public void Login(System.Action<string> successCallback, System.Action<string> failureCallback, System.Action<string> cancelCallback) {
      this.successCallback = successCallback;
      this.failureCallback = failureCallback;
      twitter.LogOut();
      twitter.AuthificateUser();
    }


    public bool IsLogin() {
      return false;
    }

    public void Logout() {
    }

    public bool CanGetAccessToken() {
      return false;
    }

    public string GetAccessToken() {
      return string.Empty;
    }

    private void AuthSuccessCB() {
      successCallback("success");
    }

    private void AuthFailureCB() {
      failureCallback("failure");
    }

    /// <summary>
    /// Results arrive later through the user_data_loaded or user_data_failed_to_load events, which
    /// GetDataSuccessCB and GetDataFailureCB pass to the callbacks stored here.
    /// </summary>
    public void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback) {
      twitter.LoadUserData();
      this.userdataCallback = userdataCallback;
      this.userdataErrorCallback = errorCallback;
    }

    private void GetDataSuccessCB() {
      // The loaded user's raw JSON is turned back into a string and reparsed, so the same
      // TwitterUserData constructor as on iOS reads it.
      var response = twitter.userInfo.rawJSON.ToString();
      userdataCallback(new TwitterUserData(new JSONObject(response)));
    }

    private void GetDataFailureCB() {
      userdataErrorCallback("error");
    }

    public bool IsAvailable() {
      return true;
    }

    public string GetSNSName() {
      return "twitter";
    }

    public bool PresentTweetView(string msg, string url, string imgPath) {
      AndroidJavaObject unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
      var packageName = "com.twitter.android";
      AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");//インテント
      var shareMsg = msg.Length > 0 ? msg + "\n" + url : url;
      shareMsg += "\n" + WebServerEnvironment.App.TwitterHashTag();

      intent.Call<AndroidJavaObject>("setPackage", packageName); //パッケージ名
      intent.Call<AndroidJavaObject>("setType", "text/plain");//テキスト
      intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", shareMsg);

      if (!string.IsNullOrEmpty(imgPath) && File.Exists(imgPath)) {
      AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
      AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imgPath);
      intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriObject);
      }

      currentActivity.Call("startActivity",intent.CallStatic<AndroidJavaObject>("createChooser", intent, "Sorry. Twitter app(official) not found."));
      intent.Dispose(); 

      return false;
    }
  }

  public class TwitterUserData : SNSUserData {

    string id;
    string name;
    string icon_url;

    /// <summary>
    /// Reads id_str, screen_name and profile_image_url_https from Twitter user JSON.
    /// </summary>
    public TwitterUserData(JSONObject json) {
      id = json["id_str"].str;
      name = json["screen_name"].str;
      icon_url = json["profile_image_url_https"].str;
    }

    public TwitterUserData(string id, string name, string icon_url) {
      this.id = id;
      this.name = name;
      this.icon_url = icon_url;
    }

    public string GetSNSName() {
      return "twitter";
    }
    public string GetID() {
      return id;
    }
    public string GetName() {
      return name;
    }
    public string GetIconURL() {
      // Removes every "_normal" from the URL, e.g. ".../abc_normal.png" becomes ".../abc.png".
      return icon_url.Replace("_normal", string.Empty);
    }

  }

  private TwitterPluginImp sns;

  /// <summary>
  /// Used off-device: login succeeds at once with an empty string and user info returns a fixed
  /// sample user.
  /// </summary>
  private class TwitterPluginDummy : SNSPluginImp, TwitterPluginImp {

    public void Login(System.Action<string> successCallback, System.Action<string> failureCallback, System.Action<string> cancelCallback) {
      successCallback(string.Empty);
    }

    public bool IsLogin() {
      return false;
    }

    public void Logout() {

    }

    public void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback) {
      var user_data = new TwitterUserData(
      id:"123456789",
      name:"twitterUser",
      icon_url:"https://si0.twimg.com/sticky/default_profile_images/default_profile_1_normal.png");
      userdataCallback(user_data);
    }

    public bool PresentTweetView(string msg, string url, string imgPath) {
      return false;
    }

    public string GetSNSName() {
      return "twitter";
    }

    public bool IsAvailable() {
      return true;
    }

    public bool CanGetAccessToken() {
      return false;
    }

    public string GetAccessToken() {
      return string.Empty;
    }

  }

  /// <summary>
  /// Created on the first call and cached; the field is typed TwitterPluginImp, so the cast in
  /// PresentTweetView holds for every branch.
  /// </summary>
  protected override SNSPluginImp Plugin() {
    if (sns == null) {
      if (Application.platform == RuntimePlatform.IPhonePlayer) {
        sns = new TwitterPluginOnIOS(gameObject);
      } else if (Application.platform == RuntimePlatform.Android) {
        sns = new TwitterPluginOnAndroid(gameObject);
      } else {
        sns = new TwitterPluginDummy();
      }
    }
    return sns;
  }

  public bool PresentTweetView(string msg, string url = "", string imgPath = "") {
    return ((TwitterPluginImp)this.Plugin()).PresentTweetView(msg, url, imgPath);
  }

  #region Implementation of SNSPlugin
  /// <summary>
  /// Each explicit SNSPlugin member forwards to the same-named member available on this class.
  /// </summary>
  bool SNSPlugin.IsLogin() {
    return IsLogin();
  }

  bool SNSPlugin.IsAvailable() {
    return IsAvailable();
  }

  void SNSPlugin.UserInfo(System.Action<SNSUserData> userdataCallback, System.Action<string> errorCallback) {
    UserInfo(userdataCallback, errorCallback);
  }

  string SNSPlugin.GetSNSName() {
    return GetSNSName();
  }


  bool SNSPlugin.CanGetAccessToken() {
    return CanGetAccessToken();
  }

  string SNSPlugin.GetAccessToken() {
    return GetAccessToken();
  }

  void SNSPlugin.Logout() {
    Logout();
  }

  #endregion
}
