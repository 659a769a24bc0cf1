/*
 * Wraps the Facebook SDK behind the shared SNS plugin interface for login, profile lookup, link
 * sharing and friend invites. Every path gets the lazily created SDK implementation from Plugin().
 * When the user is not logged in, it logs in first and continues in the success callback. A
 * pending invite's success action waits in a field until the SDK answers the app request. A second
 * implementation answers with fixed data and never calls the SDK.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using VelteVia;

public class FacebookPlugin : SNSPluginMonoBehaviour<FacebookPlugin>, SNSPlugin
{
    /// <summary>
    /// Every login in FacebookPluginOnSDK requests these; POST_PERMISSION is requested only before
    /// sharing with a photo.
    /// </summary>
    static List<string> READ_PERMISSION = new List<string> { "public_profile", "user_friends","user_posts"};

    static List<string> POST_PERMISSION = new List<string>() {"publish_actions"};
   

    /// <summary>
    /// Static, so all FacebookPlugin instances share one implementation, created on the first
    /// Plugin() call.
    /// </summary>
    static private FacebookPluginImp sns = null;

    protected override SNSPluginImp Plugin()
    {
        if (sns == null)
        {
	        sns = new FacebookPluginOnSDK();
        }
        return sns;
    }

    public void PresentTweetView(string msg, string url = "", string photoUrl = "")
    {
        var sns = (FacebookPluginImp)Plugin();
        if (IsLogin())
        {
            sns.PresentTweetView(msg, url, photoUrl);
        }
        else
        {
            // The failure and cancel handlers are empty, so the share is dropped silently when
            // login does not succeed. The login-state check in the success handler guards the same
            // case.
            sns.Login(
                (str) => {
                    if (Facebook.Unity.FB.IsLoggedIn)
                    {
                        sns.PresentTweetView(msg, url, photoUrl);
                    }
                },
                (str) => {},
                (str) => {});
        }
    }

    /// <summary>
    /// Completion handler for FB.AppRequest. A request counts as sent only when there is no error
    /// and the raw JSON has a request field; then the stored success action runs.
    /// </summary>
    private void FBCallBack(Facebook.Unity.IAppRequestResult result)
    {

        var text = "";
        fbRequestSuccess = false;

        if (!string.IsNullOrEmpty(result.Error))
            text = "Error Response:\n" + result.Error;
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            {
                text = "Success Response:\n" + result.RawResult;
                responseJSON = new JSONObject(result.RawResult);

                fbRequestSuccess = responseJSON.HasField("request");

            }
        }
        else
            text = "Empty Response\n";

        if (fbRequestSuccess)
        {
            // responseJSON is cleared before the callback runs. The callback is the one set by the
            // latest AppRequest.
            responseJSON = null;
            actionCallBack();
        }
        
    }

    private JSONObject responseJSON;

    void sendAppRequest(string sendMessage,List<object> FriendSelectorFilters , string obj_id, int maxRecipient,string title)
    {
        // An empty filter list is passed as null, so no recipient filter is sent; the reply
        // arrives in FBCallBack.
        Facebook.Unity.FB.AppRequest(
                sendMessage,
                Facebook.Unity.OGActionType.SEND,

                obj_id,

                (FriendSelectorFilters.Count > 0) ? FriendSelectorFilters : null,                       // 宛先


                null,                                           // なし
                maxRecipient,                                // 選択できる最大人数
                string.Empty,                           // なし
                title,
                FBCallBack
        );
        
    }

    Action actionCallBack;
    private bool fbRequestSuccess = false;

    public void AppRequest(string sendMessage,List<string> friendFilter,string obj_id,int maxRecipient,string title,System.Action SuccessCallback)
    {
        List<object> FriendSelectorFilters = new List<object>();

        // A null or empty friendFilter gives an empty list, which sendAppRequest turns into null.
        if (friendFilter != null && friendFilter.Count > 0)
        {
            foreach (string s in friendFilter)
            {
                FriendSelectorFilters.Add(s);
            }
        }
       
        // Replaces any earlier pending action, so with two requests in flight both replies run the
        // latest one.
        actionCallBack = SuccessCallback;

        var sns = Plugin();
        if (IsLogin())
        {
            sendAppRequest(sendMessage,FriendSelectorFilters,obj_id,maxRecipient,title);
        }
        else
        {
            // Unlike PresentTweetView, the success handler sends without rechecking login state;
            // failure and cancel drop the request.
            sns.Login(
                (str) => {
                    sendAppRequest(sendMessage,FriendSelectorFilters,obj_id,maxRecipient,title);
                },
                (str) => {},
                (str) => {});
        }
    }

    /// <summary>
    /// These explicit SNSPlugin members forward to the base class methods of the same names.
    /// </summary>
    bool SNSPlugin.IsLogin()
    {
        return IsLogin();
    }

    bool SNSPlugin.IsAvailable()
    {
        return IsAvailable();
    }

    void SNSPlugin.UserInfo(Action <SNSUserData> userdataCallback, Action<string> errorCallback)
    {
        UserInfo(userdataCallback, errorCallback);
    }

    string SNSPlugin.GetSNSName()
    {
        return GetSNSName();
    }

    bool SNSPlugin.CanGetAccessToken()
    {
        return CanGetAccessToken();
    }

    string SNSPlugin.GetAccessToken()
    {
        return GetAccessToken();
    }

    void SNSPlugin.Logout()
    {
        Logout();
    }

    private interface FacebookPluginImp : SNSPluginImp
    {
        bool PresentTweetView(string msg, string url, string photoUrl);
    }

    class FacebookPluginOnSDK: FacebookPluginImp
    {
        public void Login(Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback)
        {
            // If already initialized and logged in, it succeeds at once with no dialog. Otherwise
            // it asks for READ_PERMISSION, and success needs both no error and FB.IsLoggedIn. Any
            // other outcome, including a cancel, goes to failureCallback with result.Error, which
            // may be empty. cancelCallback is never invoked.
            if (Facebook.Unity.FB.IsInitialized)
            {
                if (Facebook.Unity.FB.IsLoggedIn) {
                    successCallback(string.Empty);
                    return;
                }
                Facebook.Unity.FB.LogInWithReadPermissions(READ_PERMISSION, result => {
                    if (string.IsNullOrEmpty(result.Error) && Facebook.Unity.FB.IsLoggedIn) {
                        successCallback(string.Empty);
                    } else {
                        failureCallback(result.Error);
                    }
                });
            }
            else
            {
                // Init must finish before any login; its callback repeats the same logged-in check
                // and login as the branch above.
                Facebook.Unity.FB.Init(() => {
                    if (Facebook.Unity.FB.IsLoggedIn) {
                        successCallback(string.Empty);
                    } else {
                        Facebook.Unity.FB.LogInWithReadPermissions(READ_PERMISSION, result => {
                            if (string.IsNullOrEmpty(result.Error) && Facebook.Unity.FB.IsLoggedIn) {
                                successCallback(string.Empty);
                            } else {
                                failureCallback(result.Error);
                            }
                        });
                    }
                });
            }
        }

        public void Logout()
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                Facebook.Unity.FB.LogOut();
            }
        }

        public bool CanGetAccessToken()
        {
            return true;
        }

        public string GetAccessToken()
        {
            return Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        }

        public bool IsLogin()
        {
            return Facebook.Unity.FB.IsLoggedIn;
        }

        public bool IsAvailable()
        {
            return true;
        }

        public string GetSNSName()
        {
            return "facebook";
        }

        public void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback)
        {
            // locale and fields go to the Graph API as query parameters; FacebookUserData reads
            // back only id and first_name.
            var querys = new Dictionary<string, string>() {
                {"locale", "en_US"},
                {"fields", "picture,name,id,first_name,middle_name,last_name" }
            };

            // Fails at once, with no network call, when not logged in.
            if (!Facebook.Unity.FB.IsLoggedIn)
            {
                errorCallback("Facebook is not log in");
                return;
            }
            
            Facebook.Unity.FB.API("/me", Facebook.Unity.HttpMethod.GET, result => {
                if (string.IsNullOrEmpty(result.Error))
                {
                    var json = new JSONObject(result.RawResult);
                    userdataCallback(new FacebookUserData(json));
                }
                else
                {
                    errorCallback(result.Error);
                }
            }, querys);
        }

        public bool PresentTweetView(string msg, string url, string photoUrl)
        {
            var link = string.IsNullOrEmpty(url) ? null : new System.Uri(url);
            if (!string.IsNullOrEmpty(photoUrl))
            {
                Facebook.Unity.FB.LogInWithPublishPermissions(POST_PERMISSION, result => {});

                // The publish-permission request and the share start together. The share does not
                // wait for the permission result, and both callbacks are empty.
                Facebook.Unity.FB.ShareLink(link, "CHESS IXVORIO", msg, new System.Uri(photoUrl), result => {});
            }
            else
            {
                Facebook.Unity.FB.ShareLink(link, "CHESS IXVORIO", msg, callback : result => {});
            }
            // Always reports false, whichever branch ran.
            return false;
        }

    }

    /// <summary>
    /// Implements the same interface without the SDK. Login always succeeds synchronously, yet
    /// IsLogin stays false, and UserInfo returns a fixed id and name.
    /// </summary>
    class FacebookPluginDummy: FacebookPluginImp
    {
        public void Login(Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback)
        {
            successCallback(string.Empty);
        }

        public string GetSNSName()
        {
            return "facebook";
        }

        public bool IsLogin()
        {
            return false;
        }

        public bool IsAvailable()
        {
            return true;
        }

        public void Logout()
        {
        }

        public void UserInfo(Action<SNSUserData> userdataCallback, Action<string> errorCallback)
        {
            FacebookUserData userData = new FacebookUserData("100000000000001","FBDammy");
            userdataCallback(userData);
        }

        public bool PresentTweetView(string msg, string url, string photoUrl)
        {
            return false;
        }

        public bool CanGetAccessToken()
        {
            return false;
        }

        public string GetAccessToken()
        {
            return "";
        }
    }

    public class FacebookUserData : SNSUserData
    {
        private string id;
        private string name;

        public FacebookUserData(JSONObject json)
        {
            this.id = json["id"].str;
            // name holds the first_name field, not the full name.
            this.name = json["first_name"].str;
        }

        public FacebookUserData(string id,string name){
            this.id = id;
            this.name = name;
        }

        public string GetSNSName()
        {
            return "facebook";
        }

        public string GetID()
        {
            return id;
        }

        public string GetName()
        {
            return name;
        }
        public string GetIconURL()
        {
            // Built from the ID alone, with no token, and requests the normal-size picture from
            // the Graph API.
            return "https://graph.facebook.com/" + GetID() + "/picture?type=normal";
        }
    }
}
