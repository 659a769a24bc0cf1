using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelteVia;
using System;
using ExtensionsDelayAction;
using Chess;

public class NoticeManager : VelteVia.SingletonMonoBehaviour<NoticeManager>, GameTCPIPDelegate, NoticeGameTCPIPDelegate
{
    [SerializeField]
    private NoticeGameTCPIP tcpip;
    private float connectTimeSpan = 5;

    private float lastConnectTime;
    private float lastDisconnectTime;

    private bool isMyDataSend;
    private Queue<Action> afterMyDataQueue = new Queue<Action>();

    private string currentNoticeID = string.Empty;

    private Action acceptAction;

    private Dictionary<string, Action<List<JSONObject>>> successJSONObjectsCallbacks = new Dictionary<string, Action<List<JSONObject>>>();
    private Dictionary<string, Action<string>> successStringObjectsCallbacks = new Dictionary<string, Action<string>>();
    private Dictionary<string, Action<string>> errorCallbacks = new Dictionary<string, Action<string>>();

    private string state = "init";
    private string challenged_id = string.Empty;
    private string challenged_user_id = string.Empty;
    private string challenged_game_mode = string.Empty;
    private string challenging_id = string.Empty;
    private string challenging_user_id = string.Empty;
    private string challenging_cmd_id = string.Empty;

    private string rematch_user_id = string.Empty;
    private string rematch_game_mode = string.Empty;

    private bool challenging
    {
        get { return !string.IsNullOrEmpty(challenging_id); }
    }
    private bool challenged
    {
        get { return !string.IsNullOrEmpty(challenged_id); }
    }

    private bool isBackground = false;

    private void _SetChallengeCallback(string gameObjectName, string methodName)
    {
        var androidPlugin = new AndroidJavaClass("com.onevcat.uniwebview.AndroidPlugin");
        androidPlugin.CallStatic("setChallengeCallback", gameObjectName, methodName);
    }

    private void SetupChallengeAcceptFromNotification(string gameObjectName, string methodName)
    {
        _SetChallengeCallback(gameObjectName, methodName);
    }

    private void CallbackChallengeAcceptFromNotification(string jsonString)
    {
        var json = new JSONObject(jsonString); // intent-from-native
        string challenge_id = json["challenge_id"].str;
        string user_id = json["user_id"].str;
        string game_mode_name = json["game_mode_name"].str;
        SendAfterMyData (() => {
            AcceptChallenge (challenge_id, user_id, game_mode_name);
        });
    }

    private void Start()
    {
#if UNITY_ANDROID
        SetupChallengeAcceptFromNotification(name, "CallbackChallengeAcceptFromNotification");
#endif
        var env = WebServerEnvironment.App.EnvironmentJSONObject();
        tcpip.Initialize(env["tcpip_notice_host"].str, (int)env["tcpip_notice_port"].n);
        tcpip.ReconnectLimit = 0;
        tcpip.Delegate = this;
        if (LoginInfo.Instance.IsLogin())
        {
            lastConnectTime = Time.realtimeSinceStartup;
            tcpip.StartProcess();
        }
    }

    private void Update()
    {
        if (LoginInfo.Instance.IsLogin()) {
            if (!isBackground && !tcpip.IsProcessing() && Time.realtimeSinceStartup - lastConnectTime > connectTimeSpan
                && Time.realtimeSinceStartup - lastDisconnectTime > connectTimeSpan)
            {
                lastConnectTime = Time.realtimeSinceStartup;
                tcpip.StartProcess();
            }
        } else {
            if (tcpip.IsProcessing()) {
                lastDisconnectTime = Time.realtimeSinceStartup;
                tcpip.StopProcess();
            }
        }
    }

    private void SetTelopAvatarAction(string user_id)
    {
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.avatarAction = (() => {
            SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(
                ChessSceneID.MyPageSceneID(SingletonMonoBehaviour<SceneManager>.Instance),
                "user_id", user_id);
        });
    }

#region 通信

    public void SearchUsersInfoByIDs(string[] ids, Action<List<JSONObject>> successCallback, Action<string> errorCallback = null)
    {
        var cmd_id = tcpip.SendSearchByUserIDs(ids);
        successJSONObjectsCallbacks [cmd_id] = successCallback;
        errorCallbacks [cmd_id] = errorCallback;
    }

    public void SearchUsersInfoByName(string name, Action<List<JSONObject>> successCallback, Action<string> errorCallback = null)
    {
        var cmd_id = tcpip.SendSearchByName(name);
        successJSONObjectsCallbacks [cmd_id] = successCallback;
        errorCallbacks [cmd_id] = errorCallback;
    }

    public void GetUserInfo(string user_id, Action<JSONObject> successCallback, Action<string> errorCallback = null)
    {
        var cmd_id = tcpip.SendGetUserInfo(user_id);
        successJSONObjectsCallbacks [cmd_id] = (jsons) => {
            successCallback (jsons [0]);
        };
        errorCallbacks [cmd_id] = errorCallback;
    }

    public bool Challenge(string user_id, string game_mode_name)
    {
        if (challenged_user_id == user_id && challenged_game_mode == game_mode_name) {
            acceptAction ();
            return false;
        }
        if (challenging) {
            CancelChallenge (challenging_id, challenging_user_id);
        }
        if (challenged) {
            RejectChallenge(challenged_id, challenged_user_id, challenged_game_mode, "reject");
        }
        SetTelopAvatarAction (user_id);
        string icon_url = WebServerEnvironment.API.UserIcon (user_id);
        string message = "You are now challenging.";
        this.challenging_id = "challenging";
        this.challenging_user_id = user_id;
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetNotice (message, icon_url, null, () => {
        });
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice (true, true);
        var cmd_id = challenging_cmd_id = tcpip.SendCreateID ("challenge_id");
        successStringObjectsCallbacks [cmd_id] = (challenge_id) => {
            // cancelled, or replaced by a newer challenge, before its id came
            if (challenging_id != "challenging" || challenging_cmd_id != cmd_id) {
                return;
            }
            currentNoticeID = challenging_id = challenge_id;
            tcpip.SendChallenge(challenging_id, user_id, game_mode_name);
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetNotice (message, icon_url, null, () => {
                CancelChallenge(challenge_id, user_id);
            });
        };
        return true;
    }

    public void AcceptChallenge(string challenge_id, string user_id, string game_mode_name)
    {
        tcpip.SendAcceptChallenge (challenge_id, user_id, game_mode_name);
        if (currentNoticeID == challenge_id) {
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice (false, true);
        }
        challenged_user_id = challenged_id = challenged_game_mode = string.Empty;
    }
    
    public void RejectChallenge(string challenge_id, string user_id, string game_mode_name, string reason)
    {
        tcpip.SendRejectChallenge (challenge_id, user_id, game_mode_name, reason);
        if (currentNoticeID == challenge_id) {
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice (false, true);
        }
        challenged_user_id = challenged_id = challenged_game_mode = string.Empty;
    }

    public void CancelChallenge(string challenge_id, string user_id)
    {
        if (challenge_id != "challenging") {
            tcpip.SendCancelChallenge (challenge_id, user_id);
        }
        this.challenging_id = string.Empty;
        if (currentNoticeID == challenge_id) {
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetNotice("You are now cancelling", null, null, null);
            TimerHiddenNotice(currentNoticeID);
        }
    }

    public void RematchRequest()
    {
        Challenge(rematch_user_id, rematch_game_mode);
    }

    public void SendMyData()
    {
        isMyDataSend = true;
        tcpip.SendMyData();
        tcpip.SendState(state);
        tcpip.SendStatusOpen();

        while (afterMyDataQueue.Count > 0) {
            afterMyDataQueue.Dequeue ()();
        }
    }

    public void SetState(string state)
    {
        SendAfterMyData (() => {
            tcpip.SendState (state);
        });
        this.state = state;
    }

    public void SendAfterMyData(Action action)
    {
        if (this.isMyDataSend) {
            action ();
        } else {
            afterMyDataQueue.Enqueue (() => {
                action();
            });
        }
    }

    public void GetTelop()
    {
        SendAfterMyData (() => {
            tcpip.SendGetTelop ();
        });
    }

    public void SendChatFriend(string user_to, string message)
    {
        tcpip.SendChatFriend (LoginInfo.Instance.id, user_to, message);
    }

    public void RecvChatFriend(string cmd_id, string user_from, string message)
    {
        VelteVia.SingletonMonoBehaviour<ChatManager>.Instance.AddUserMessage (user_from, message);
    }
    #endregion

#region Delegate Methods
    // notice
    public void RecvUserInfos(string cmd_id, List<JSONObject> userInfos)
    {
        successJSONObjectsCallbacks [cmd_id] (userInfos);
        ResetCmdID (cmd_id);
    }

    public void RecvCreateID(string cmd_id, string type, string create_id)
    {
        successStringObjectsCallbacks [cmd_id] (create_id);
        ResetCmdID (cmd_id);
    }

    public void RecvChallenge(string cmd_id, string challenge_id, string user_id, string name, int rating, string game_mode_name, string game_mode_display_name, string accept_action_str, string reject_action_str)
    {
        string busyReason = string.Empty;
        if (challenged) {
            busyReason = "challenged";
        } else if (challenging) {
            busyReason = "challenging";
        } else if (IsPlayingGame()) {
            busyReason = "matching";
        }
        if (!string.IsNullOrEmpty (busyReason)) {
            tcpip.SendRejectChallenge(challenge_id, user_id, game_mode_name, busyReason);
            return;
        }
        if (IsPlayingGame ()) {
            return;
        }
        acceptAction = (() => {
            var navigator = new ChessToUnityURLNavigator();
            navigator.LoadToUnityActionAndQuery (accept_action_str);
        });
        Action rejectAction = (() => {
            var navigator = new ChessToUnityURLNavigator();
            navigator.LoadToUnityActionAndQuery (reject_action_str);
        });
        challenged_id = challenge_id;
        challenged_user_id = user_id;
        challenged_game_mode = game_mode_name;
        currentNoticeID = challenge_id;
        SetTelopAvatarAction (user_id);
        string icon_url = WebServerEnvironment.API.UserIcon (user_id);
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetChallengeNotice(name, rating, icon_url, game_mode_display_name, acceptAction, rejectAction);
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice(true, true);
    }

    public void RecvCancelChallenge(string cmd_id, string challenge_id, string user_id)
    {
        if (currentNoticeID == challenge_id) {
            challenged_game_mode = challenged_user_id = challenged_id = string.Empty;
            SetTelopAvatarAction (user_id);
            string icon_url = WebServerEnvironment.API.UserIcon (user_id);
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetNotice("This challenge has been cancelled.", icon_url, null, null);
            TimerHiddenNotice(currentNoticeID);
        }
    }

    public void RecvRejectChallenge(string cmd_id, string challenge_id, string user_id, string reason)
    {
        if (currentNoticeID == challenge_id) {
            string name = "The player";
            string message = string.Empty;
            switch (reason) {
            case "reject":
                message = "Your challenge has been rejected";
                break;
            case "offline":
                message = name + " is not online.";
                break;
            case "challenging":
                message = name + " is now challenging another player.";
                break;
            case "challenged":
                message = name + " is being challenged by another player.";
                break;
            case "matching":
                message = name + " is now matching.";
                break;
            }
            this.challenging_id = string.Empty;
            SetTelopAvatarAction (user_id);
            string icon_url = WebServerEnvironment.API.UserIcon (user_id);
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetNotice(message, icon_url, null, null);
            TimerHiddenNotice(currentNoticeID);
        }
    }

    public void RecvGameStart(string cmd_id, string matching_id, string user_id, string game_mode_name)
    {
        rematch_user_id = user_id;
        rematch_game_mode = game_mode_name;
        ResetChallenge ();
        currentNoticeID = string.Empty;
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice (false, true);
        if (IsPlayingGame ()) {
            return;
        }
        SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(
            ChessSceneID.GameSceneID(SingletonMonoBehaviour<SceneManager>.Instance),
            GameModeSwitcher.SceneInfoModeKey, GameModeSwitcher.Mode.Network, "game_mode", game_mode_name + ";" + matching_id + ";friend", "friend", true);
    }

    public void RecvTelop(string cmd_id, string telop)
    {
        VelteVia.SingletonMonoBehaviour<Telop>.Instance.SetText (telop);
    }

    public void RecvShowNotice(string cmd_id, string notice_id, string message, string image_url, string action, bool auto_hide)
    {
        RecvShowNotice (cmd_id: cmd_id, notice_id: notice_id, message: message, image_url: image_url, action: action, 
            auto_hide_time: auto_hide ? NOTICE_AUTO_HIDE_TIME : 0);
    }

    const float NOTICE_AUTO_HIDE_TIME = 2;
    public void RecvShowNotice(string cmd_id, string notice_id, string message, string image_url, string action, float auto_hide_time)
    {
        if (challenged || challenging) {
            return;
        }
        currentNoticeID = notice_id;
        var telop = VelteVia.SingletonMonoBehaviour<Telop>.Instance;
        telop.ShowNotice (true, true);
        telop.SetNotice (message, image_url, () => {
            var navigator = new ChessToUnityURLNavigator();
            navigator.LoadToUnityActionAndQuery (action);
        });
        if (auto_hide_time > 0) {
            TimerHiddenNotice(notice_id, auto_hide_time);
        }
    }

    public bool IsPlayingGame()
    {
        return state == "game";
    }

    public void TimerHiddenNotice(string notice_id)
    {
        this.TimerHiddenNotice(notice_id, NOTICE_AUTO_HIDE_TIME);
    }
    public void TimerHiddenNotice(string notice_id, float auto_hide_time)
    {
        ExtensionsDelayAction.DelayAction.Delay (this, () => {
            if (currentNoticeID == notice_id) {
                var telop = VelteVia.SingletonMonoBehaviour<Telop>.Instance;
                telop.ShowNotice (false, true);
                currentNoticeID = string.Empty;
            }
        }, auto_hide_time);
    }
    
    public void RecvHideNotice(string cmd_id, string notice_id)
    {
        if (currentNoticeID == notice_id) {
            VelteVia.SingletonMonoBehaviour<Telop>.Instance.ShowNotice (false, true);
            currentNoticeID = string.Empty;
        }
    }

    public void RecvError(string cmd_id, string reason)
    {
    }
    
    public void RecvAlert(string cmd_id, JSONObject json)
    {
        GeneralAlert.Show(json);
    }
#endregion


#region GameTCPIPDelegate

    public void StartConnect()
    {
    }

    public void DidReceiveLine(string line)
    {
        NoticeGameTCPIP.DidReceiveLineToDelegate(this, line);
    }

    public void DidConnect()
    {
        SendMyData();
    }

    public void DidReconnect()
    {
        SendMyData();
    }
    
    public void Reset()
    {
        currentNoticeID = "disconnect";
        var telop = VelteVia.SingletonMonoBehaviour<Telop>.Instance;
        telop.SetNotice("You have been disconnected");
        TimerHiddenNotice(currentNoticeID);
        
        isMyDataSend = false;
        lastDisconnectTime = Time.realtimeSinceStartup;

        foreach (var kvp in errorCallbacks) {
            var call = kvp.Value;
            if (call != null)
                call ("Disconnect");
        }
        ResetChallenge ();
        ResetCallbacks ();
    }

    private void ResetChallenge()
    {
        challenged_user_id = challenging_id = challenged_id = challenged_game_mode = string.Empty;
    }

    private void ResetCallbacks()
    {
        successJSONObjectsCallbacks = new Dictionary<string, Action<List<JSONObject>>> ();
        successStringObjectsCallbacks = new Dictionary<string, Action<string>> ();
        errorCallbacks = new Dictionary<string, Action<string>> ();
    }

    private void ResetCmdID(string cmd_id)
    {
        successJSONObjectsCallbacks [cmd_id] = null;
        successStringObjectsCallbacks [cmd_id] = null;
        errorCallbacks [cmd_id] = null;
    }

    private string DebugChallengeState()
    {
        return string.Format ("challenged id {0} user_id {1} game_mode {2}, challgenging id {3}", 
                              challenged_id, challenged_user_id, challenged_game_mode, challenging_id);
    }

    public void DidDisconnect()
    {
        Reset();
    }
    
    public void DidFailFirstConnect()
    {
        Reset();
    }
    
    public void WillReconnect()
    {
        Reset();
    }
    #endregion

    public void ResetChallengeStateByStartGame()
    {
        if (challenged) {
            RejectChallenge(challenged_id, challenged_user_id, challenged_game_mode, "matching");
        }
        if (challenging) {
            CancelChallenge(challenging_id, challenging_user_id);
        }
    }

    void OnApplicationPause(bool pause)
    {
        isBackground = pause;
        if (pause) {
            tcpip.StopProcess ();
        }
    }
}
