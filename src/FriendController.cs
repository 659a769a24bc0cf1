/*
 * Runs a friends screen. On start it fetches one JSON payload and builds a row for the player, for
 * each friend and for each pending request by cloning the `user` template. SetUserData fills each
 * row, starts its avatar download, wires its buttons and picks visible controls from the row's
 * "state". Add, remove, accept and ignore all go through RequestResponseSent, whose success path
 * calls RefreshList to destroy the tracked rows and rebuild them from a new fetch. Later updates
 * find a row again by reading its "#"-prefixed ID text back, and confirm prompts share one alert
 * whose OK listeners are replaced each time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using VelteVia;
using Facebook.Unity;

public class FriendController : MonoBehaviour
{
    /// <summary>
    /// ShowAlert maps OK to Wrapper/ButtonSet1 and OKCANCEL to Wrapper/ButtonSet2; confirm prompts
    /// bind their action to ButtonSet2's OKButton before showing.
    /// </summary>
    public enum ALERT_BUTTON_TYPE
    {
        OK,
        OKCANCEL,
    }

    /// <summary>
    /// REQUEST makes SetUserData hide the status, challenge, matching, offline and chat controls
    /// and show accept and ignore instead.
    /// </summary>
    public enum LIST_TYPE
    {
        FRIEND,
        REQUEST
    }

    /// <summary>
    /// MANAGE makes SetFriendList switch into remove mode after building, and makes RefreshList
    /// rebuild only the friend list.
    /// </summary>
    public enum FRIENDS_MANAGE_MODE
    {
        CHALLENGE,
        MANAGE
    }

    /// <summary>
    /// The int value of each member indexes QUERY_TYPE_VALUE, so the two orders must stay aligned;
    /// e.g. REMOVE is 1 and sends "remove".
    /// </summary>
    public enum QUERY_TYPE
    {
        ADD,
        REMOVE,
        ACCEPT,
        IGNORE
    }

    /// <summary>
    /// Row template cloned for every entry; each clone copies its localScale after reparenting.
    /// </summary>
    [SerializeField]
    private GameObject user;
    [SerializeField]
    private GameObject friendlist;
    [SerializeField]
    private GameObject requestlist;
    [SerializeField]
    private GameObject challenge_popup;
    [SerializeField]
    private GameObject invite_popup;
    [SerializeField]
    private GameObject request_box_popup;
    [SerializeField]
    private GameObject manual_box_popup;
    [SerializeField]
    private GameObject alert_box_popup;
    [SerializeField]
    private GameObject chat_box_popup;
    /// <summary>
    /// manage_button and challenge_button act as a toggle pair: ManageFriendsButtonClick and
    /// ChallengeFriendsButtonClick always leave one active, and SetOnlineFriend reads
    /// manage_button.activeSelf as "challenge mode".
    /// </summary>
    [SerializeField]
    private GameObject manage_button;
    [SerializeField]
    private GameObject challenge_button;
    /// <summary>
    /// Badge with the pending request count, deactivated when the count is zero.
    /// </summary>
    [SerializeField]
    private GameObject request_notice_num;
    [SerializeField]
    private GameObject friend_empty_text;

    /// <summary>
    /// Rows currently shown; RefreshList destroys these objects before rebuilding, because the
    /// Set*List methods only clear the lists.
    /// </summary>
    private List<GameObject> friendslist_object = new List<GameObject>();
    private List<GameObject> requestlist_object = new List<GameObject>();
    /// <summary>
    /// Last fetched payload, read for "user_data", "friend_list" and "request_list"; being static
    /// it is shared by every instance of this class.
    /// </summary>
    private static JSONObject friends_json;
    private string challenge_friend_id = string.Empty;
    private static Dictionary<string, int> matchingPlayers;

    private static System.Action onLoadSucceessAction;

    /// <summary>
    /// Server query words sent by RequestResponseSent, indexed by QUERY_TYPE.
    /// </summary>
    public string[] QUERY_TYPE_VALUE = new string[] { "add", "remove", "accept", "ignore" };

    // Use this for initialization
    void Start()
    {
        // Initialises the Facebook SDK only when it is not yet initialised; LoadFriendJSON and
        // AddByFacebook read FB.IsLoggedIn afterwards.
        if (!FB.IsInitialized)
        {
            FB.Init();
        }

        ChessBGM.PlaySearch(GameBGM.Instance);

        challenge_popup.SetActive(false);

        // The player's own row uses the same SetUserData as friend rows; any fetch failure shows a
        // generic "Error" alert and builds nothing.
        LoadFriendJSON((JSONObject json) =>
        {
            friends_json = json;
            SetUserData(friends_json["user_data"], user, LIST_TYPE.FRIEND);
            SetFriendList(friends_json["friend_list"], FRIENDS_MANAGE_MODE.CHALLENGE);
            SetRequestList(friends_json["request_list"]);
        }, () =>
        {
            ShowAlert(string.Empty, "Error", ALERT_BUTTON_TYPE.OK);
        });
    }

    // Update is called once per frame
    void Update()
    {
        // The lambda given to BackManager is what leaves the screen, through Back.
        BackManager.sharedInstance.BackInUpdate(() =>
        {
            Back();
        });
    }

    public void Back()
    {
        GameBGM.SoundEffect().PlayCancel();
        SceneManager.Instance.LoadOldScene();
    }

    /// <summary>
    /// Calls successCallback with the "data" object only when the response has a "result" field
    /// that is true; a missing or false "result" both call failedCallback. The URL depends on
    /// whether the player is logged in to Facebook.
    /// </summary>
    private void LoadFriendJSON(System.Action<JSONObject> successCallback, System.Action failedCallback)
    {
        new HTTPWWW().SimpleJSONGetURL(WebServerEnvironment.API.GetFriendJSON(FB.IsLoggedIn), (JSONObject json) =>
        {
            if (json.HasField("result"))
            {
                if (json["result"].b)
                {
                    successCallback(json["data"]);
                }
                else
                {
                    failedCallback();
                }
            }
            else
            {
                failedCallback();
            }
        });
    }

    /// <summary>
    /// Builds one row. Listeners are added, not replaced, which holds up because every build works
    /// on a freshly instantiated clone. Each button lookup assumes the template has children with
    /// these names.
    /// </summary>
    private void SetUserData(JSONObject json, GameObject go, LIST_TYPE list_type = LIST_TYPE.FRIEND)
    {
        go.transform.Find("ID").GetComponent<Text>().text = "#" + json["user_id"].str;
        go.transform.Find("Name").GetComponent<Text>().text = json["name"].str;
        go.transform.Find("RatingNum").GetComponent<Text>().text = ((int)json["rating"].n).ToString();

        // The avatar arrives later; UpdateAvatar checks the row still exists, since a refresh may
        // destroy it first.
        StartCoroutine(UpdateAvatar(json["user_id"].str, go));

        Button avatar_button = go.transform.Find("Avatar").GetComponent<Button>();
        if (avatar_button != null)
        {
            avatar_button.onClick.AddListener(delegate
            {
                GameBGM.SoundEffect().PlayOK();
                SceneManager.Instance.LoadNewScene(ChessSceneID.MyPageSceneID(SceneManager.Instance), "user_id", json["user_id"].str);
            });
        }

        Button challenge_button = go.transform.Find("ChallengingButton").GetComponent<Button>();
        if (challenge_button != null)
        {
            challenge_button.onClick.AddListener(delegate
            {
                ChallengePopupShow(json["user_id"].str);
            });
        }

        Button chat_button = go.transform.Find("ChatButton").GetComponent<Button>();
        if (chat_button != null)
        {
            chat_button.onClick.AddListener(delegate
            {
                // The chat popup receives an action bound to this row's user id, so it can open
                // the challenge popup for the same person.
                System.Action challengeAction = () =>
                {
                    ChallengePopupShow(json["user_id"].str);
                };
                SetUpChatUser(go, challengeAction);
                ChatPopupShow();
            });
        }

        // The unread badge stays active and is hidden by alpha 0; RefreshNoticeChat applies the
        // same rule later.
        int friend_messages = ChatManager.Instance.GetFriendMessageCount(json["user_id"].str);
        chat_button.transform.Find("ChatNoticeNum/Text").GetComponent<Text>().text = friend_messages.ToString();
        if (friend_messages == 0)
        {
            chat_button.transform.Find("ChatNoticeNum").GetComponent<CanvasGroup>().alpha = 0;
        }
        else
        {
            chat_button.transform.Find("ChatNoticeNum").GetComponent<CanvasGroup>().alpha = 1;
        }

        Button matching_button = go.transform.Find("MatchingButton").GetComponent<Button>();
        Button offline_button = go.transform.Find("OfflineButton").GetComponent<Button>();
        // Defaults before the state switch: transparent ID text, grey row, white name. Only the
        // "null" state turns the row white and shows the ID. E.g. state "game" keeps the grey row
        // and shows Status and the matching button while hiding challenge.
        Transform ID_text = go.transform.Find("ID");
        ID_text.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 0);
        go.GetComponent<Image>().color = new Color(140.0f / 255.0f, 140.0f / 255.0f, 140.0f / 255.0f, 1.0f);
        go.transform.Find("Name").GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        // The "null" case leaves button visibility as the template has it and sets the chat
        // popup's owner name from this row.
        switch (json["state"].str)
        {
            case ("null"):
                go.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                ID_text.GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                chat_box_popup.GetComponent<ChatComponent>().SetOwnerName(json["name"].str);
                break;
            case ("game"):
                go.transform.Find("Status").gameObject.SetActive(true);
                challenge_button.gameObject.SetActive(false);
                chat_button.gameObject.SetActive(true);
                matching_button.gameObject.SetActive(true);
                offline_button.gameObject.SetActive(false);
                break;
            case ("logoff"):
                go.transform.Find("Status").gameObject.SetActive(false);
                challenge_button.gameObject.SetActive(false);
                chat_button.gameObject.SetActive(true);
                matching_button.gameObject.SetActive(false);
                offline_button.gameObject.SetActive(true);
                break;
            // Any state other than "null", "game" or "logoff" counts as available: status and
            // challenge button shown.
            default:
                go.transform.Find("Status").gameObject.SetActive(true);
                challenge_button.gameObject.SetActive(true);
                chat_button.gameObject.SetActive(true);
                matching_button.gameObject.SetActive(false);
                offline_button.gameObject.SetActive(false);
                break;
        }

        // Each confirm clears the shared OK button first, so a target bound by an earlier prompt
        // does not fire too.
        Button remove_button = go.transform.Find("RemoveButton").GetComponent<Button>();
        if (remove_button != null)
        {
            remove_button.onClick.AddListener(delegate
            {
                Button okButton = alert_box_popup.transform.Find("Wrapper/ButtonSet2/OKButton").GetComponent<Button>();
                okButton.onClick.RemoveAllListeners();
                okButton.onClick.AddListener(delegate
                {
                    RequestResponseSent(QUERY_TYPE.REMOVE, json["user_id"].str);
                });
                ShowAlert(string.Empty, "Do you want to remove " + json["name"].str + " from list?", ALERT_BUTTON_TYPE.OKCANCEL);
            });
        }

        // Request rows override whatever the state switch enabled and offer only accept and
        // ignore; accept runs at once, ignore asks for confirmation.
        if (list_type == LIST_TYPE.REQUEST)
        {
            go.transform.Find("Status").gameObject.SetActive(false);
            challenge_button.gameObject.SetActive(false);
            matching_button.gameObject.SetActive(false);
            offline_button.gameObject.SetActive(false);
            chat_button.gameObject.SetActive(false);

            Button accept_button = go.transform.Find("AcceptButton").GetComponent<Button>();
            if (accept_button != null)
            {
                accept_button.onClick.AddListener(delegate
                {
                    RequestResponseSent(QUERY_TYPE.ACCEPT, json["user_id"].str);
                });
                accept_button.gameObject.SetActive(true);
            }

            Button ignore_button = go.transform.Find("IgnoreButton").GetComponent<Button>();
            if (ignore_button != null)
            {
                ignore_button.onClick.AddListener(delegate
                {
                    Button okButton = alert_box_popup.transform.Find("Wrapper/ButtonSet2/OKButton").GetComponent<Button>();
                    okButton.onClick.RemoveAllListeners();
                    okButton.onClick.AddListener(delegate
                    {
                        RequestResponseSent(QUERY_TYPE.IGNORE, json["user_id"].str);
                    });
                    ShowAlert(string.Empty, "Do you want to ignore friend's request?", ALERT_BUTTON_TYPE.OKCANCEL);
                });
                ignore_button.gameObject.SetActive(true);
            }
        }

        // Each new row fades in over 0.3 seconds.
        StartCoroutine(FadeCanvasGroupEffect(go.GetComponent<CanvasGroup>(), 0.3f, true));
    }

    /// <summary>
    /// Entries without "user_id" are skipped. With no rows the manage button is disabled and the
    /// empty text shown.
    /// </summary>
    private void SetFriendList(JSONObject json, FRIENDS_MANAGE_MODE manage_mode = FRIENDS_MANAGE_MODE.CHALLENGE)
    {
        friendslist_object.Clear();
        foreach (JSONObject sub in json.list)
        {
            if (sub.HasField("user_id"))
            {
                GameObject go = Instantiate(user);
                go.transform.SetParent(friendlist.transform);
                go.transform.localScale = user.transform.localScale;
                SetUserData(sub, go);
                friendslist_object.Add(go);
            }
        }

        if (friendslist_object.Count > 0)
        {
            manage_button.GetComponent<Button>().interactable = true;
            friend_empty_text.SetActive(false);
        }
        else
        {
            manage_button.GetComponent<Button>().interactable = false;
            friend_empty_text.SetActive(true);
        }

        // After a removal, RefreshList passes MANAGE so rebuilt rows come back with their remove
        // buttons visible.
        if (manage_mode == FRIENDS_MANAGE_MODE.MANAGE)
        {
            ManageFriendsButtonClick();
        }
    }

    /// <summary>
    /// Counts only entries with "user_id"; e.g. three entries of which one lacks it give a badge of
    /// 2.
    /// </summary>
    private void SetRequestList(JSONObject json)
    {
        int request_count = 0;
        requestlist_object.Clear();
        foreach (JSONObject sub in json.list)
        {
            if (sub.HasField("user_id"))
            {
                GameObject go = Instantiate(user);
                go.transform.SetParent(requestlist.transform);
                go.transform.localScale = user.transform.localScale;
                SetUserData(sub, go, LIST_TYPE.REQUEST);
                requestlist_object.Add(go);
                request_count++;
            }
        }

        if (request_count > 0)
        {
            request_notice_num.gameObject.SetActive(true);
            request_notice_num.GetComponentInChildren<Text>().text = request_count.ToString();
        }
        else
        {
            request_notice_num.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Downloads the icon for user_id and turns the whole texture into a sprite with a centred
    /// pivot at 128 pixels per unit; the opaque white colour makes it visible.
    /// </summary>
    public IEnumerator UpdateAvatar(string user_id, GameObject go)
    {
        string icon_url = WebServerEnvironment.API.UserIcon(user_id);
        WWW www = new WWW(icon_url);
        yield return www;
        if (go != null)
        {
            Image avatar = go.transform.Find("Avatar").GetComponent<Image>();
            avatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 128);
            avatar.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// MANAGE rebuilds only the friend list; otherwise both lists are destroyed and rebuilt,
    /// requests first. friends_json is replaced by the new payload either way.
    /// </summary>
    public void RefreshList(FRIENDS_MANAGE_MODE manage_mode = FRIENDS_MANAGE_MODE.CHALLENGE)
    {
        LoadFriendJSON((JSONObject json) =>
        {
            friends_json = json;
            if (manage_mode == FRIENDS_MANAGE_MODE.MANAGE)
            {
                foreach (GameObject go in friendslist_object)
                {
                    Destroy(go);
                }
                friendslist_object.Clear();
                SetFriendList(friends_json["friend_list"], manage_mode);
            }
            else
            {
                foreach (GameObject go in requestlist_object)
                {
                    Destroy(go);
                }
                requestlist_object.Clear();
                SetRequestList(friends_json["request_list"]);

                foreach (GameObject go in friendslist_object)
                {
                    Destroy(go);
                }
                friendslist_object.Clear();
                SetFriendList(friends_json["friend_list"]);
            }

        }, () =>
        {
            ShowAlert(string.Empty, "Error", ALERT_BUTTON_TYPE.OK);
        });
    }

    public void InviteFriendsButtonClick()
    {
        GameBGM.SoundEffect().PlayOK();
        InvitePopupShow();
    }

    /// <summary>
    /// Enters remove mode: every friend row shows its remove button and the header swaps to the
    /// challenge button.
    /// </summary>
    public void ManageFriendsButtonClick()
    {
        GameBGM.SoundEffect().PlayOK();
        foreach (GameObject go in friendslist_object)
        {
            if (go != null)
            {
                go.transform.Find("RemoveButton").gameObject.SetActive(true);
            }
        }
        manage_button.SetActive(false);
        challenge_button.SetActive(true);
    }

    /// <summary>
    /// Leaves remove mode, the reverse of ManageFriendsButtonClick.
    /// </summary>
    public void ChallengeFriendsButtonClick()
    {
        GameBGM.SoundEffect().PlayOK();
        foreach (GameObject go in friendslist_object)
        {
            if (go != null)
            {
                go.transform.Find("RemoveButton").gameObject.SetActive(false);
            }
        }
        manage_button.SetActive(true);
        challenge_button.SetActive(false);
    }

    public void FriendsRequestButtonClick()
    {
        GameBGM.SoundEffect().PlayOK();
        RequestPopupShow();
    }

    /// <summary>
    /// On success, REMOVE refreshes in MANAGE mode so the player stays in remove mode; other
    /// queries do a full refresh. ADD also shows a sent notice. On failure the server's "errors"
    /// text is shown in upper case.
    /// </summary>
    public void RequestResponseSent(QUERY_TYPE friend_query, string friend_id)
    {
        System.Action success = () =>
        {
            if (friend_query == QUERY_TYPE.REMOVE)
            {
                RefreshList(FRIENDS_MANAGE_MODE.MANAGE);
            }
            else
            {
                RefreshList();
            }
        };

        // E.g. ACCEPT is 2, so QUERY_TYPE_VALUE[2] gives "accept".
        new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.FriendQuerySent(QUERY_TYPE_VALUE[(int)friend_query], friend_id), (www) =>
        {
            JSONObject response = new JSONObject(www.text);
            if (response["result"].b == true)
            {
                if (friend_query == QUERY_TYPE.ADD)
                {
                    ShowAlert(string.Empty, "Invitation has been sent!!", ALERT_BUTTON_TYPE.OK);
                }
                success();
            }
            else
            {
                ShowAlert("Error", response["errors"].str.ToUpper(), ALERT_BUTTON_TYPE.OK);
            }
        });
    }

    /// <summary>
    /// Finds the friend row whose ID text, minus "#", equals user_id, and stops at the first match.
    /// Chat stays available offline.
    /// </summary>
    public void SetOfflineFriend(string user_id)
    {
        foreach (GameObject sub_object in friendslist_object)
        {
            string id = sub_object.transform.Find("ID").GetComponent<Text>().text.Replace("#", string.Empty);
            if (id == user_id)
            {
                // ChatComponentのoffline処理を流す
                if (chat_box_popup.activeSelf && chat_box_popup.GetComponent<ChatComponent>().friend_id == user_id)
                {
                    ChatComponent chatCtr = chat_box_popup.GetComponent<ChatComponent>();
                    chatCtr.ChangeToOffline();
                }

                sub_object.transform.Find("Status").gameObject.SetActive(false);
                sub_object.transform.Find("OfflineButton").gameObject.SetActive(true);
                sub_object.transform.Find("MatchingButton").gameObject.SetActive(false);
                sub_object.transform.Find("ChallengingButton").gameObject.SetActive(false);
                break;
            }
        }
    }

    public void SetOnlineFriend(string user_id)
    {
        foreach (GameObject sub_object in friendslist_object)
        {
            string id = sub_object.transform.Find("ID").GetComponent<Text>().text.Replace("#", string.Empty);
            if (id == user_id)
            {
                // ChatComponentのonline処理を流す
                if (chat_box_popup.activeSelf && chat_box_popup.GetComponent<ChatComponent>().friend_id == user_id)
                {
                    ChatComponent chatCtr = chat_box_popup.GetComponent<ChatComponent>();
                    chatCtr.ChangeToOnline();
                }

                sub_object.transform.Find("Status").gameObject.SetActive(true);
                sub_object.transform.Find("OfflineButton").gameObject.SetActive(false);
                // The challenge button comes back only outside remove mode. The matching button is
                // left as it was.
                if (manage_button.activeSelf)
                {
                    sub_object.transform.Find("ChallengingButton").gameObject.SetActive(true);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The target id is stored in the popup's ChallengeID text, and ChallengeUser reads it back
    /// from there.
    /// </summary>
    public void ChallengePopupShow(string user_id)
    {
        GameBGM.SoundEffect().PlayOK();
        challenge_popup.transform.Find("Wrapper/ChallengeID").GetComponent<Text>().text = user_id;
        challenge_popup.SetActive(true);
    }

    public void ChallengePopupHide()
    {
        challenge_popup.transform.Find("Wrapper/ChallengeID").GetComponent<Text>().text = string.Empty;
        challenge_popup.SetActive(false);
    }

    public void SetChallengeUserID(string user_id)
    {
        challenge_popup.transform.Find("Wrapper/ChallengeID").GetComponent<Text>().text = user_id;
    }

    /// <summary>
    /// ChallengeBlitz and ChallengeRapid differ only in the fixed mode string passed to
    /// ChallengeUser.
    /// </summary>
    public void ChallengeBlitz()
    {
        ChallengeUser("ch_f180:2");
    }

    public void ChallengeRapid()
    {
        ChallengeUser("ch_t600:0");
    }

    /// <summary>
    /// Reads the target from the popup, sends the challenge through NoticeManager, then hides the
    /// popup, which clears the stored id.
    /// </summary>
    private void ChallengeUser(string game_mode_name)
    {
        GameBGM.SoundEffect().PlayOK();
        string id = challenge_popup.transform.Find("Wrapper/ChallengeID").GetComponent<Text>().text;

        var instance = VelteVia.SingletonMonoBehaviour<NoticeManager>.Instance;
        instance.Challenge(id, game_mode_name);
        ChallengePopupHide();
    }

    /// <summary>
    /// The add-by-ID panel is hidden each time the popup opens; AddByIdShow reveals it.
    /// </summary>
    public void InvitePopupShow()
    {
        GameBGM.SoundEffect().PlayOK();
        invite_popup.SetActive(true);
        StartCoroutine(FadeCanvasGroupEffect(invite_popup.transform.Find("Wrapper").GetComponent<CanvasGroup>(), 0.3f, true));
        invite_popup.transform.Find("Wrapper/AddByIDPanel").gameObject.SetActive(false);
    }

    public void InvitePopupHide()
    {
        invite_popup.SetActive(false);
    }

    public void AddByIdShow()
    {
        GameBGM.SoundEffect().PlayOK();
        invite_popup.transform.Find("Wrapper/AddByIDPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// If not logged in, first logs in with read permissions and sends the invite only when login
    /// returns no error and reports logged in. The request targets app non-users with at most 20
    /// recipients, and only errors are reported back.
    /// </summary>
    public void AddByFacebook()
    {
        string _facebook_invite_object_id = "YOUR_FACEBOOK_APP_ID";

        GameBGM.SoundEffect().PlayOK();
        InvitePopupHide();

        if (!FB.IsLoggedIn)
        {
            List<string> perms = new List<string>() { "public_profile", "user_friends", "user_posts" };
            FB.LogInWithReadPermissions(perms, (result) =>
            {
                if (string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn)
                {
                    FB.AppRequest("Lets play CHESS IXVORIO together", OGActionType.SEND, _facebook_invite_object_id,
                        new List<object>() { "app_non_users" },
                        null,
                        20,
                        string.Empty,
                        "Invite friends",
                        (callback) =>
                        {
                            if (!string.IsNullOrEmpty(callback.Error))
                            {
                                ShowAlert("Error", callback.Error, ALERT_BUTTON_TYPE.OK);
                            }
                        });
                }
            });
        }
        else
        {
            FB.AppRequest("Lets play CHESS IXVORIO together", OGActionType.SEND, _facebook_invite_object_id,
                new List<object>() { "app_non_users" },
                null,
                20,
                string.Empty,
                "Invite friends",
                (callback) =>
                {
                    if (!string.IsNullOrEmpty(callback.Error))
                    {
                        ShowAlert("Error", callback.Error, ALERT_BUTTON_TYPE.OK);
                    }
                });
        }
    }

    /// <summary>
    /// Strips "#" so "#1234" and "1234" send the same id, then clears the field and closes the
    /// popup.
    /// </summary>
    public void FriendRequestParamSent()
    {
        GameBGM.SoundEffect().PlayOK();
        InputField input = invite_popup.transform.Find("Wrapper/AddByIDPanel").gameObject.GetComponentInChildren<InputField>();
        if (input != null && input.text != null)
        {
            RequestResponseSent(QUERY_TYPE.ADD, input.text.Replace("#", string.Empty));
        }
        input.text = string.Empty;
        InvitePopupHide();
    }

    /// <summary>
    /// The txtEmpty label shows when no request rows exist.
    /// </summary>
    public void RequestPopupShow()
    {
        GameBGM.SoundEffect().PlayOK();
        request_box_popup.SetActive(true);
        StartCoroutine(FadeCanvasGroupEffect(request_box_popup.transform.Find("Wrapper").GetComponent<CanvasGroup>(), 0.3f, true));
        if (requestlist_object.Count > 0)
        {
            request_box_popup.transform.Find("Wrapper/txtEmpty").gameObject.SetActive(false);
        }
        else
        {
            request_box_popup.transform.Find("Wrapper/txtEmpty").gameObject.SetActive(true);
        }
    }

    public void RequestPopupHide()
    {
        GameBGM.SoundEffect().PlayCancel();
        request_box_popup.SetActive(false);
    }

    public void ChatPopupShow()
    {
        GameBGM.SoundEffect().PlayOK();
        chat_box_popup.SetActive(true);
        StartCoroutine(FadeCanvasGroupEffect(chat_box_popup.transform.Find("Wrapper").GetComponent<CanvasGroup>(), 0.3f, true));
    }

    /// <summary>
    /// Recomputes unread badges before closing, so rows reflect counts after the chat.
    /// </summary>
    public void ChatPopupHide()
    {
        GameBGM.SoundEffect().PlayCancel();
        RefreshNoticeChat();
        chat_box_popup.SetActive(false);
    }

    /// <summary>
    /// Hands the row and its challenge action to the chat component.
    /// </summary>
    public void SetUpChatUser(GameObject user_details, System.Action challengeAction)
    {
        ChatComponent chatCtr = chat_box_popup.GetComponent<ChatComponent>();
        chatCtr.SetChatUserData(user_details, challengeAction);
    }

    /// <summary>
    /// Rebuilds each friend row's unread badge from ChatManager, using the id read back from the
    /// row's ID text.
    /// </summary>
    public void RefreshNoticeChat()
    {
        foreach (GameObject userFrame in friendslist_object)
        {
            Transform idTransform = userFrame.transform.Find("ID");
            if (idTransform != null)
            {
                string user_id = idTransform.GetComponent<Text>().text.Replace("#", string.Empty);
                int friend_messages = ChatManager.Instance.GetFriendMessageCount(user_id);
                userFrame.transform.Find("ChatButton/ChatNoticeNum/Text").GetComponent<Text>().text = friend_messages.ToString();
                if (friend_messages == 0)
                {
                    userFrame.transform.Find("ChatButton/ChatNoticeNum").GetComponent<CanvasGroup>().alpha = 0;
                }
                else
                {
                    userFrame.transform.Find("ChatButton/ChatNoticeNum").GetComponent<CanvasGroup>().alpha = 1;
                }
            }
        }
    }

    /// <summary>
    /// An incoming message goes to the open chat only if it belongs to that friend; badges are
    /// refreshed either way.
    /// </summary>
    public void RefreshFriendChat(string user_id)
    {
        if (chat_box_popup.activeSelf)
        {
            ChatComponent chatCtr = chat_box_popup.GetComponent<ChatComponent>();
            if (user_id == chatCtr.friend_id)
            {
                chatCtr.AddIncomingChat();
            }
        }
        RefreshNoticeChat();
    }

    /// <summary>
    /// Steps alpha by Time.deltaTime / time each frame until it passes the target. E.g. time 0.3 at
    /// 60 fps adds about 0.056 per frame, finishing in about 18 frames.
    /// </summary>
    private IEnumerator FadeCanvasGroupEffect(CanvasGroup canvas_group, float time, bool fade_in)
    {
        if (fade_in)
        {
            canvas_group.alpha = 0;
            while (canvas_group.alpha < 1.0f)
            {
                canvas_group.alpha += Time.deltaTime / time;
                yield return 0;
            }
        }
        else
        {
            canvas_group.alpha = 1.0f;
            while (canvas_group.alpha > 0)
            {
                canvas_group.alpha -= Time.deltaTime / time;
                yield return 0;
            }
        }
    }

    public void ShowManual()
    {
        GameBGM.SoundEffect().PlayOK();
        manual_box_popup.SetActive(true);
        StartCoroutine(FadeCanvasGroupEffect(manual_box_popup.transform.Find("Wrapper").GetComponent<CanvasGroup>(), 0.3f, true));
    }

    public void HideManual()
    {
        GameBGM.SoundEffect().PlayCancel();
        manual_box_popup.SetActive(false);
    }

    /// <summary>
    /// Both button sets are hidden first, then the one for button_type is shown. Callers bind OK
    /// listeners before calling.
    /// </summary>
    public void ShowAlert(string title, string text, ALERT_BUTTON_TYPE button_type)
    {
        alert_box_popup.SetActive(true);
        alert_box_popup.transform.Find("Wrapper/Title").GetComponent<Text>().text = title;
        alert_box_popup.transform.Find("Wrapper/Message").GetComponent<Text>().text = text;
        alert_box_popup.transform.Find("Wrapper/ButtonSet1").gameObject.SetActive(false);
        alert_box_popup.transform.Find("Wrapper/ButtonSet2").gameObject.SetActive(false);
        switch (button_type)
        {
            case ALERT_BUTTON_TYPE.OK:
                alert_box_popup.transform.Find("Wrapper/ButtonSet1").gameObject.SetActive(true);
                break;
            case ALERT_BUTTON_TYPE.OKCANCEL:
                alert_box_popup.transform.Find("Wrapper/ButtonSet2").gameObject.SetActive(true);
                break;
        }
        StartCoroutine(FadeCanvasGroupEffect(alert_box_popup.transform.Find("Wrapper").GetComponent<CanvasGroup>(), 0.3f, true));
    }

    /// <summary>
    /// Only deactivates the popup; OK listeners stay bound until the next confirm replaces them.
    /// </summary>
    public void HideAlert()
    {
        alert_box_popup.SetActive(false);
    }
}
