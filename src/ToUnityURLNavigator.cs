/*
 * Routes links that begin with a callback scheme ("unity:" by default) to in-game actions. The
 * text after the scheme is split into an action path and a query table, and a subclass may claim
 * the action through OverrideToUnityActionAndQuery. Otherwise a fixed dispatch handles store,
 * purchase, sign-in, SNS user info, sound, alert, scene and logout actions. Asynchronous work ends
 * in protected virtual hooks that subclasses override to update UI. Web requests run as coroutines
 * on the TwitterPlugin singleton, because this class is not a MonoBehaviour. The static helpers
 * parse and read "key=value&..." query strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VelteVia;

public abstract class ToUnityURLNavigator {

  /// <summary>
  /// Set by StorePluginSetup; stays null when no StorePlugin object exists and the user is not
  /// logged in.
  /// </summary>
  private StorePlugin storePlugin;

  /// <summary>
  /// Action names compared against the path part of a callback URL in
  /// LoadToUnityActionAndQuery(string, Hashtable).
  /// </summary>
  public static string UNITY_ACTION_NO_ACTION = "no_action";
  public static string UNITY_ACTION_SIGNUP_SUCCESS = "signup_success";
  public static string UNITY_ACTION_STORE = "store";
  public static string UNITY_ACTION_PURCHASE = "purchase";
  public static string UNITY_ACTION_SIMPLE_SIGNIN = "simple_signin";
  public static string UNITY_ACTION_FACEBOOK_SIGNIN = "facebook_signin";
  public static string UNITY_ACTION_TWITTER_SIGNIN = "twitter_signin";
  public static string UNITY_ACTION_GOOGLE_PLUS_SIGNIN = "google_plus_signin";
  public static string UNITY_ACTION_FACEBOOK_USER_INFO = "facebook_user_info";
  public static string UNITY_ACTION_TWITTER_USER_INFO = "twitter_user_info";
  public static string UNITY_ACTION_CLOSE = "close";
  public static string UNITY_ACTION_LOGOUT = "logout";
  public static string UNITY_ACTION_SOUND = "sound";
  public static string UNITY_ACTION_ALERT = "alert";
  public static string UNITY_ACTION_OPEN_EXTERN_URL = "extern";
  public static string UNITY_ACTION_BACK = "back";
  public static string UNITY_ACTION_LIVE = "live";

  public ToUnityURLNavigator() {
    StorePluginSetup();
  }

  protected virtual void CompleteSignUp(bool create_user, string id, string password, string session_id, Hashtable query) {
  }

  protected virtual void ReinputNameInSignUp(bool sns, string[] suggested_names) {
  }

  protected virtual void CompleteSNSUserInfo(SNSPlugin plugin, bool success, string message) {
  }
  protected virtual void CompleteLogout() {
  }

  protected virtual void CompleteGetProductData(string callback_url, string productsJson) {
  }

  protected virtual void CompleteProductPurchase(string jsonString) {
  }

  protected virtual void Alert(string msg) {

  }

  protected virtual void CloseThisScene(Hashtable query) {
  }

  protected virtual void SetIndicatorVisibility(bool visibility) {
  }

  protected virtual void SetMaskViewVisibility(bool visibility) {
  }

  /// <summary>
  /// Called before the built-in dispatch for every parsed action; returning true skips the built-in
  /// handling for that action.
  /// </summary>
  protected virtual bool OverrideToUnityActionAndQuery(string action, Hashtable q) {
    return false;
  }

  /// <summary>
  /// StartCoroutine needs a MonoBehaviour, so the TwitterPlugin singleton hosts this class's
  /// coroutines.
  /// </summary>
  private MonoBehaviour AliveMonobehavior() {
    return SingletonMonoBehaviour<TwitterPlugin>.Instance;
  }
    
  private TwitterPlugin tp {
    get {
      return SingletonMonoBehaviour<TwitterPlugin>.Instance;
    }
  }
    private FacebookPlugin fb {
    get {
      return SingletonMonoBehaviour<FacebookPlugin>.Instance;
    }
    }
    private GPGSPlugin gp
    {
        get
        {
            return SingletonMonoBehaviour<GPGSPlugin>.Instance;
        }
    }
    protected virtual string UnityCallbackScheme() {
    return "unity:";
  }

  /// <summary>
  /// Reuses a GameObject named StorePlugin when one exists; otherwise creates and initializes one
  /// only while logged in, with the login session and the purchase callback URL. The store and
  /// purchase actions call this again so a plugin can be created after a login made since
  /// construction.
  /// </summary>
  private void StorePluginSetup() {
    GameObject store_plugin = GameObject.Find("StorePlugin");
    if (store_plugin != null) {
      storePlugin = store_plugin.GetComponent<StorePlugin>();
    }
    if (storePlugin == null && LoginInfo.Instance.IsLogin()) {
      storePlugin = (new GameObject("StorePlugin")).AddComponent<StorePlugin>();
      storePlugin.Initialize(LoginInfo.Instance.session, WebServerEnvironment.API.PurchaseCallbackURL());
    }
  }

  /// <summary>
  /// Adapts the signup reply to the public hook: session_id is required in the query, so a missing
  /// one throws, which SignupEndProcess turns into a "Server error" alert.
  /// </summary>
  private void CompleteSignUp(string id, string password, bool create_user, Hashtable query) {
    var session_id = GetQueryValue(query, required:true, key:"session_id");
    CompleteSignUp(create_user, id, password, session_id, query);
  }

  //外部コールバック

  public bool IsToUnityURL(string url) {
    return url.StartsWith(UnityCallbackScheme());
  }

  /// <summary>
  /// Only strips as many leading characters as the scheme has, e.g. "unity:alert?message=hi" gives
  /// "alert?message=hi", so callers check IsToUnityURL first.
  /// </summary>
  public string GetUnityActionAndQuery(string url) {
    return url.Substring(UnityCallbackScheme().Length);
  }

  /// <summary>
  /// Returns false and does nothing for URLs outside the scheme, leaving them to the caller.
  /// </summary>
  public bool LoadToUnityURL(string url) {
    if (IsToUnityURL(url)) {
      LoadToUnityActionAndQuery(GetUnityActionAndQuery(url));
      return true;
    }
    return false;
  }

  /// <summary>
  /// Shows the mask before the store call and hides it in the callback whatever the result,
  /// including Cancel; Failure alerts with the store's response text and Deferred with a fixed
  /// message.
  /// </summary>
  public void Purchase(string pid, bool subscribe = false) {
    SetMaskViewVisibility(true);
    storePlugin.Purchase(pid, subscribe, (result, response) => {
      if (result == StorePlugin.PurchaseCallbackResult.Success) {
        this.CompleteProductPurchase(response);
      } else if (result == StorePlugin.PurchaseCallbackResult.Cancel) {
        //何もしない
      } else if (result == StorePlugin.PurchaseCallbackResult.Failure) {
        this.Alert(response);
      } else if (result == StorePlugin.PurchaseCallbackResult.Deferred) {
        this.Alert("Item will updated once you get permission from your parent.");
      }
      SetMaskViewVisibility(false);
    });
    
  }

  /// <summary>
  /// Joins each element's string form with commas inside brackets: elements A and B give "[A,B]",
  /// an empty list gives "[]". On failure the hook gets an empty callback URL and the text "error";
  /// the indicator is hidden either way.
  /// </summary>
  public void OpenStore(string callback_url, ArrayList product_ids) {
    
      string purchase_ids = "[";

    for (int i = 0; i < product_ids.Count; ++i) {
      purchase_ids += product_ids[i];
      if (i != product_ids.Count - 1) {
          purchase_ids += ",";
      }
    }

    purchase_ids += "]";

    SetIndicatorVisibility(true);

    storePlugin.GetProduct(purchase_ids, (success,products) => {
      if (success)
      {
        this.CompleteGetProductData(callback_url, products);
      }
      else
      {
        // 取得失敗
        this.CompleteGetProductData(string.Empty, "error");
      }
      SetIndicatorVisibility(false);
    });
  }

  public void LoadToUnityActionAndQuery(string action, Hashtable q) {

      // An explicit no-op so no_action does not fall through to the ArgumentException at the end.
      if (action == UNITY_ACTION_NO_ACTION)
      {
      }

      else if (action == UNITY_ACTION_BACK) {
          SingletonMonoBehaviour<SceneManager>.Instance.LoadOldScene();
      } 

      else if (action == UNITY_ACTION_OPEN_EXTERN_URL) {
          var url = GetQueryValue(q, required:true, key:"url");
          Application.OpenURL(url);
      } 

      else if (action == UNITY_ACTION_SOUND) {
          // loop defaults to true when absent; name may be null.
          var loop = GetQueryBoolValue(q, key:"loop", default_value:true);
          var name = GetQueryValue(q, required:false, key:"name");
          GameBGM.GetComponent().PlayMusic(name, loop);

      } else if (action == UNITY_ACTION_SIGNUP_SUCCESS) {
          // id and password are optional here, but CompleteSignUp still requires session_id in the
          // same query.
          var id = GetQueryValue(q, required:false, key:"id");
          var password = GetQueryValue(q, required:false, key:"password");
          var create_user = GetQueryBoolValue(q, key:"create_user", default_value:false);
          CompleteSignUp(id, password, create_user, q);
      } else if (action == UNITY_ACTION_STORE) {
          this.StorePluginSetup ();

          // product_info holds JSON with a product_ids list and an optional callback_url; a
          // missing callback_url becomes an empty string.
          JSONObject store_json = new JSONObject (WWW.UnEscapeURL (q["product_info"] as string));
          ArrayList purchases = store_json ["product_ids"].list;
          string callback = store_json ["callback_url"] ? store_json ["callback_url"].str : string.Empty;

          this.OpenStore (callback, purchases);

      } else if (action == UNITY_ACTION_PURCHASE) {
          this.StorePluginSetup ();

          string purchase_id = GetQueryValue (q, required: false, key: "product_id");

        this.SetMaskViewVisibility(true);
          this.Purchase (purchase_id);
      } else if (action == UNITY_ACTION_SIMPLE_SIGNIN) {
          Signin(
            callback:GetQueryValue(q, required:true,key:"callback_url"),
            name:GetQueryValue(q, required:true, key:"name"),
            uuid:GetQueryValue(q,required:true,key:"uuid"),
            password:GetQueryValue(q,required:true,key:"password"));
      } else if (action == UNITY_ACTION_FACEBOOK_SIGNIN) {
          SigninWithSNS(callback:GetQueryValue(q, required:true, key:"callback_url"), 
                        sns:fb,
                        uuid:GetQueryValue(q, required:true, key:"uuid"), 
                        password:GetQueryValue(q, required:true, key:"password"));
      } else if (action == UNITY_ACTION_TWITTER_SIGNIN) {
          SigninWithSNS(callback:GetQueryValue(q, required:true, key:"callback_url"), 
                        sns:tp,
                        uuid:GetQueryValue(q, required:true, key:"uuid"), 
                        password:GetQueryValue(q, required:true, key:"password"));
      } else if (action == UNITY_ACTION_GOOGLE_PLUS_SIGNIN)
      {
      } else if (action == UNITY_ACTION_FACEBOOK_USER_INFO) {
          UserInfo(callback:GetQueryValue(q, required:true, key:"callback_url"), 
                   sns:fb);
      } else if (action == UNITY_ACTION_TWITTER_USER_INFO) {
          UserInfo(callback:GetQueryValue(q, required:true, key:"callback_url"), 
                   sns:tp);
      } else if (action == UNITY_ACTION_ALERT) {
          Alert( GetQueryValue(q, required:true, key:"message")) ;
      } else if (action == UNITY_ACTION_CLOSE) {
          CloseThisScene(q);
      } else if (action == UNITY_ACTION_LOGOUT) {
          LoginInfo.Instance.DeleteLoginInfo();
          CompleteLogout();
      } else if (action == UNITY_ACTION_LIVE) {
          GameModeSwitcher.LoadReplay(GetQueryValue(q, required:true, key:"game_id"));
      } else {
          // Any action name not matched above throws.
          throw new System.ArgumentException();
      }
  }

  /// <summary>
  /// Only the first '?' segment is the path, and a query is read only when there is exactly one
  /// '?': "store?product_info=x" gives path "store" and {product_info: "x"}, while "a?b?c" gives
  /// path "a" and an empty query.
  /// </summary>
  public void LoadToUnityActionAndQuery(string path_and_query) {
    var path_and_query_splits = path_and_query.Split('?');
    var path = path_and_query_splits.Length > 1 ? path_and_query_splits[0] : path_and_query;
    var query_string = path_and_query_splits.Length == 2 ? path_and_query_splits[1] : string.Empty;
    var query = QueryToHashTable(query_string);
    if (OverrideToUnityActionAndQuery(path, query) == false) {
      LoadToUnityActionAndQuery(path, query);
    }
  }

  // 必要な情報のみ

  public static Hashtable UrlToQueryHash(string url) {
    var splits = url.Split('?');
    var query_string = splits.Length == 2 ? splits[1] : string.Empty;
    return QueryToHashTable(query_string);
  }

  /// <summary>
  /// Only the exact lowercase strings "true" and "false" are accepted; a missing or empty value
  /// returns default_value, and anything else, such as "True" or "1", throws.
  /// </summary>
  static public bool GetQueryBoolValue(Hashtable query, string key, bool default_value = false) {
    var value_sentence = GetQueryValue(query, key, false);
    if (string.IsNullOrEmpty(value_sentence)) {
      return default_value;
    }
    switch (value_sentence) {
      case "true":
        return true;
      case "false":
        return false;
      default:
        throw new System.Exception();
    }
  }

  static public string GetQueryValue(string query_string, string key) {
    return GetQueryValue(ToUnityURLNavigator.QueryToHashTable(query_string), key, false);
  }

  /// <summary>
  /// A missing required key throws; a missing optional key returns null, while a key present with
  /// no value returns an empty string.
  /// </summary>
  static public string GetQueryValue(Hashtable query_hash, string key, bool required = false) {
    if (query_hash.ContainsKey(key) == false && required) {
      throw new System.Exception(key + "not found");
    }
    return query_hash.ContainsKey(key) ? (string)query_hash[key] : null;
  }

    /// <summary>
    /// Splits on '&amp;', then each pair on its first '=' only; values are URL-unescaped but keys
    /// are not, a key without '=' maps to an empty string, and a repeated key keeps its last value.
    /// For example "a=1&amp;b=x%20y&amp;c" gives {a: "1", b: "x y", c: ""}; an empty string gives
    /// an empty table.
    /// </summary>
    static public Hashtable QueryToHashTable(string query) {
      Hashtable query_hash = new Hashtable();
      if (query.Length > 0) {
        var keyvalues = query.Split('&');
        for (int i = 0; i < keyvalues.Length; ++i) {
          var keyvalue = keyvalues[i].Split(new[] { '=' }, 2);
          query_hash[keyvalue[0]] = keyvalue.Length > 1 ? WWW.UnEscapeURL(keyvalue[1]) : string.Empty;
        }
      }
      return query_hash;
    }

    private void GetSNSUserInfo_error_alert(string tag)
    {
        this.Alert("SNS Sigup Error.(" + tag + ")");
    }

  /// <summary>
  /// On error the SNS tag is alerted and the indicator hidden; on success the data is passed on
  /// unchanged and the caller's callback owns the indicator from then on.
  /// </summary>
  public void GetSNSUserInfo(SNSPlugin sns, System.Action<SNSUserData> successCallback) {
    sns.UserInfo(
      (userData) => {
        successCallback(userData);
        //ユーザー情報処理
      },
      (str) => {
            GetSNSUserInfo_error_alert(tag:str);
        SetIndicatorVisibility(false);
      });

  }

  public void UserInfo(string callback, SNSPlugin sns) {
    GetSNSUserInfo(sns, userData => AliveMonobehavior().StartCoroutine(UserInfoWithSNSData(callback, sns, userData)));
  }

  /// <summary>
  /// A network error leaves success false with an empty message; a reply with success false takes
  /// the first entry of errors as the message. The indicator is hidden before the hook runs.
  /// </summary>
  private IEnumerator UserInfoWithSNSData(string callback_url, SNSPlugin sns, SNSUserData userData) {
    SetIndicatorVisibility(true);
    WWW www = WebServerEnvironment.API.UserInfoWithSNSWWW(callback_url, LoginInfo.Instance.session, new WebServerEnvironment.API.SNSUnit(sns, userData));
    yield return www;
    bool success = false;
    string message = string.Empty;
    if (string.IsNullOrEmpty(www.error)) {
      JSONObject responseJson = new JSONObject(www.text);
      success = responseJson["success"].b;
      if (!success) {
        message = ((JSONObject)responseJson["errors"].list[0]).str;
      }
    } 
    SetIndicatorVisibility(false);
    CompleteSNSUserInfo(sns, success, message);
  }

  public void Signin(string callback, string name, string uuid, string password) {
    SetIndicatorVisibility(true);
    AliveMonobehavior().StartCoroutine(Login(callback, name, uuid, password));
  }

  /// <summary>
  /// The indicator goes on before the SNS lookup; GetSNSUserInfo hides it if the lookup fails,
  /// otherwise SignupEndProcess hides it after the server reply.
  /// </summary>
  public void SigninWithSNS(string callback, SNSPlugin sns, string uuid, string password) {
    SetIndicatorVisibility(true);
    GetSNSUserInfo(sns, userData => AliveMonobehavior().StartCoroutine(LoginWithSNSData(callback, uuid, password, sns, userData)));
  }

  IEnumerator Login(string callback_url, string name, string uuid, string password) {
    WWW www = WebServerEnvironment.API.SignUp(callback_url, name, uuid, password);
    yield return www;
    SignupEndProcess(www);
  }

  private IEnumerator LoginWithSNSData(string callback_url, string uuid, string password, SNSPlugin sns, SNSUserData userData) {
    WWW www = WebServerEnvironment.API.SignUPWithSNSWWW(
      callback: callback_url,
      id: uuid,
      name: userData.GetName(),
      icon: userData.GetIconURL(),
      password: password,
      sns: new WebServerEnvironment.API.SNSUnit(sns, userData));
    yield return www;
    SignupEndProcess(www);    
  }

  /// <summary>
  /// Checks the reply in order: result true completes signup with the server's create_user flag.
  /// Otherwise, reinput_name true asks for a new name, with the suggested names and an sns flag
  /// that defaults to false. Otherwise, reason already_signup completes signup as an existing user,
  /// and any other reason is alerted. Any exception, including missing fields or a missing
  /// session_id, becomes a "Server error" alert, so the indicator is always hidden at the end.
  /// </summary>
  void SignupEndProcess(WWW www) {
      JSONObject res = null;
    try
    {
        if (string.IsNullOrEmpty(www.error))
        {
            res = new JSONObject(www.text);
            var result = res["result"].b;
            if (result)
            {
                var id = res["id"].str;
                var password = res["password"].str;
                var query = QueryToHashTable(WWW.UnEscapeURL(res["query"].str));
                CompleteSignUp(id, password, res["create_user"].b, query);
            }
            else
            {
                string reason = res["reason"].str;
                if (res.HasField("reinput_name") && res["reinput_name"].b)
                {
                    var suggested_names = new List<string>();
                    foreach (JSONObject json in res["suggested_names"].list)
                    {
                        suggested_names.Add(json.str);
                    }
                    ReinputNameInSignUp(res.HasField("sns") ? res["sns"].b : false, suggested_names.ToArray());
                }
                else
                {
                    if (reason == "already_signup")
                    {
                        var id = res["id"].str;
                        var password = res["password"].str;
                        var query = QueryToHashTable(WWW.UnEscapeURL(res["query"].str));
                        CompleteSignUp(id, password, false, query);
                    }
                    else
                    {
                        Alert("error : " + reason);
                    }
                }
            }
        }
        else
        {
            Alert("Network error : " + www.error + www.url);
        }
    }
    catch (System.Exception) {
        Alert ("Server error");
    }

    SetIndicatorVisibility(false);
  }

}
