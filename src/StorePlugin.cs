/*
 * Fronts an in-app purchase backend chosen in Initialize: Android uses a Java plugin object, and
 * every other platform uses the OpenIAB wrapper. Each request stores one callback, replacing any
 * earlier one, and hands off to the backend. Results come back through the CallFrom methods,
 * reached by name-based messaging or called directly by the OpenIAB wrapper. The OpenIAB path also
 * sends each purchase to a server at the callback URL for checking before it consumes the
 * purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using VelteVia;

public class StorePlugin : MonoBehaviour {

  public interface StorePluginInterface {
    void Initialize(string gameObjectName, string playerID, string callbackURL);
    void GetProduct(string json);
    void Purchase(string productID);
    void Subscribe(string productID);
  }

  public enum PurchaseCallbackResult {
    Success,
    Failure,
    Cancel,
    Deferred,
  }

  public Action<bool, string> getProductCallback;
  public Action<PurchaseCallbackResult, string> purchaseCallback;
  private StorePluginInterface storePlugin;

  public void Initialize(string playerID, string callbackURL) {
    if (WebServerEnvironment.App.Platform() == "android") {
      this.storePlugin = new StorePluginAndroid();
    } else {
      this.storePlugin = new StorePluginOpenIAB(this);
    }
    // Passes this GameObject's name so a backend can address its replies to these CallFrom
    // methods.
    this.storePlugin.Initialize(name, playerID, callbackURL);

  }
  public void GetProduct(string json, Action<bool, string> callback) {
    this.getProductCallback = callback;
    this.storePlugin.GetProduct(json);
  }

  /// <summary>
  /// The subscribe flag picks Subscribe over Purchase. Only one purchase callback is held, so a
  /// second request before the reply redirects the earlier result.
  /// </summary>
  public void Purchase(string productID, bool subscribe, Action<PurchaseCallbackResult, string> callback) {
    this.purchaseCallback = callback;
    if (!subscribe) {
      this.storePlugin.Purchase(productID);
    } else {
      this.storePlugin.Subscribe(productID);
    }
  }

  /// <summary>
  /// Each CallFrom method calls the stored callback directly, so a reply that arrives before any
  /// request has set it throws NullReferenceException.
  /// </summary>
  void CallFromSKRequestSuccess(string json) {
    getProductCallback(true, json);
  }

  void CallFromSKRequestError(string error) {
    getProductCallback(false, error);
  }

  void CallFromPaymentTransactionSuccess(string response) {
    purchaseCallback(PurchaseCallbackResult.Success, response);
  }

  void CallFromPaymentTransactionFail(string error) {
    purchaseCallback(PurchaseCallbackResult.Failure, error);
  }

  void CallFromPaymentTransactionCancel(string cancel) {
    purchaseCallback(PurchaseCallbackResult.Cancel, cancel);
  }

  void CallFromPaymentTransactionDefered(string defer) {
    purchaseCallback(PurchaseCallbackResult.Deferred, defer);
  }

  /// <summary>
  /// State is static and shared by every instance. The newest constructor call decides which
  /// StorePlugin gets results, and the event handlers reach it through that field.
  /// </summary>
  public class StorePluginOpenIAB : StorePluginInterface {
    private static string callbackURL;
    private static JSONObject purchasedProduct;
    private static StorePlugin storePlugin;

    public StorePluginOpenIAB(StorePlugin _storePlugin) {
      storePlugin = _storePlugin;
    }

    private static bool init = false;
    /// <summary>
    /// callbackURL is refreshed on every call. The static init flag makes the resource, the event
    /// subscriptions and billing init run once per process; repeating them would add duplicate
    /// handlers.
    /// </summary>
    public void Initialize(string _go, string _playerID, string _callbackURL) {
      callbackURL = _callbackURL;
      if (init) return;
      init = true;
      //platform
      GameObject.Instantiate(Resources.Load("OpenIABEventManager"));

      //market events
      OpenIABEventManager.billingSupportedEvent += delegate() {
      };
      OpenIABEventManager.billingNotSupportedEvent += delegate(string reason) {
      };
      OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
      OpenIABEventManager.purchaseSucceededEvent       += delegate(OnePF.Purchase purchase) {
        OnPurchaseSucceded(purchase);
      };
      OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
      // Inventory failures show up as product-request errors; purchase and consume failures show
      // up as transaction failures.
      OpenIABEventManager.queryInventoryFailedEvent +=  delegate(string reason) {
        storePlugin.CallFromSKRequestError(reason);
      };
      OpenIABEventManager.purchaseFailedEvent += delegate(int i, string reason) {
        storePlugin.CallFromPaymentTransactionFail(reason);
      };
      OpenIABEventManager.consumePurchaseFailedEvent += delegate(string reason) {
        storePlugin.CallFromPaymentTransactionFail(reason);
      };

      // One store key, and the same single store as both the available and the preferred list; the
      // installer's store is tried first, then the best fit.
      var options = new Dictionary<string, string>(){ 
        { OnePF.OpenIAB_Android.STORE_YANDEX, "YOUR_YANDEX_STORE_PUBLIC_KEY" }
      };
      //init billing
      OnePF.OpenIAB.init(new OnePF.Options {
        availableStoreNames=new[]{OnePF.OpenIAB_Android.STORE_YANDEX},
        prefferedStoreNames=new[]{OnePF.OpenIAB_Android.STORE_YANDEX},
        storeSearchStrategy =  OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT,
        storeKeys = options
      });
    }

    /// <summary>
    /// Checks a purchase with the server before consuming it. HTTP errors retry with count + 1:
    /// calls with count 0 through 10 each send a request, so after the 11th failed request the next
    /// call reports "timeout".
    /// </summary>
    void OnPurchaseSucceded(OnePF.Purchase purchase, int count = 0) {
      if (count > 10) {
        storePlugin.CallFromPaymentTransactionFail("timeout");
        return;
      }
      WWWForm form = new WWWForm ();
      string base64receipt = Convert.ToBase64String (System.Text.Encoding.UTF8.GetBytes (purchase.OriginalJson));
      form.headers ["Content-type"] = "application/json";
      form.AddField ("session_id", LoginInfo.Instance.session);
      form.AddField ("base64receipt", base64receipt);
      form.AddField ("signature", purchase.Signature);
      form.AddField ("product_data", purchase.OriginalJson);
      form.AddField ("store", purchase.AppstoreName);

      // The reply must be JSON with a boolean result. Its product_data is kept in the static field
      // for the consume handler, and true starts consumption, whose success event completes the
      // purchase.
      new HTTPWWW().GetURL(callbackURL, form, delegate(WWW success_www) {
        var apiResultJson = new JSONObject(success_www.text);
        purchasedProduct = apiResultJson["product_data"];
        if (apiResultJson["result"].b) {
          OnePF.OpenIAB.consumeProduct(purchase);
        } else {
          storePlugin.CallFromPaymentTransactionFail("Server Error");
        }
      }, delegate(WWW error_www) {
        OnPurchaseSucceded(purchase, count+1);
      });

    }

    /// <summary>
    /// Builds {"result":"success"} plus yen and product_id when the server returned product data;
    /// without that data only result is sent.
    /// </summary>
    void consumePurchaseSucceededEvent(OnePF.Purchase purchase) {
      var response = JSONObject.obj;
      response.AddField("result", "success");
      if (purchasedProduct != null) {
        response.AddField("yen", (float)purchasedProduct["yen"].n);
        response.AddField("product_id", purchasedProduct["product_id"].str);
      }
      storePlugin.CallFromPaymentTransactionSuccess(response.ToString());
    }

    /// <summary>
    /// For each available SKU, a purchase still in the inventory is sent again for checking, and
    /// the SKU is listed with its price text and ID. The whole array goes to the product callback
    /// even while those checks are pending.
    /// </summary>
    void queryInventorySucceededEvent(OnePF.Inventory inventory) {
      var responseJSON = JSONObject.arr;
      foreach (OnePF.SkuDetails skuDetail in inventory.GetAllAvailableSkus()) {
        if(inventory.HasPurchase(skuDetail.Sku)) {
          OnPurchaseSucceded(inventory.GetPurchase(skuDetail.Sku));
        }
        var json = JSONObject.obj;
        json.AddField("formatPrice", skuDetail.Price);
        json.AddField("product_id", skuDetail.Sku);
        responseJSON.Add(json);
      }
      storePlugin.CallFromSKRequestSuccess(responseJSON.ToString());
    }

    /// <summary>
    /// Input is a JSON array of plain strings or objects. Each element's string value is used,
    /// falling back to its product_id field when that value is null.
    /// </summary>
    public void GetProduct(string jsonString) {
      var convertJSON = new JSONObject(jsonString);
      var skuList = new List<string>();
      foreach (JSONObject json in convertJSON.list) {
        skuList.Add(json.str ?? json["product_id"].str);
      }
      OnePF.OpenIAB.queryInventory(skuList.ToArray());
    }
    
    /// <summary>
    /// Purchase and Subscribe make the same call with an empty developer payload.
    /// </summary>
    public void Purchase(string productID) {
      OnePF.OpenIAB.purchaseProduct(productID, string.Empty);
    }
    
    public void Subscribe(string productID) {
      OnePF.OpenIAB.purchaseProduct(productID, string.Empty);
    }
  }


  /// <summary>
  /// Calls native functions linked into the app. Subscribe uses the same purchase function, and its
  /// returned int is ignored.
  /// </summary>
  public class StorePluginIOS : StorePluginInterface {
    [System.Runtime.InteropServices.DllImport("__Internal")]
    extern private static void _StorePlugin_Init(string go, string uid, string callbackURL);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    extern private static void _StorePlugin_GetProduct(string json);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    extern private static int _StorePlugin_Purchase(string productID);

    public void Initialize(string go, string playerID, string callbackURL) {
      _StorePlugin_Init(go, playerID, callbackURL);
    }

    public void GetProduct(string json) {
      _StorePlugin_GetProduct(json);
    }

    public void Purchase(string productID) {
      _StorePlugin_Purchase(productID);
    }

    public void Subscribe(string productID) {
      _StorePlugin_Purchase(productID);
    }
  }

  // UnityEditor
  public class StorePluginIOSDummy : StorePluginInterface {
    /// <summary>
    /// Looks the target up by name with GameObject.Find on every access, so replies go to whichever
    /// object has the name given to Initialize.
    /// </summary>
    private string gameObjectName;
    private GameObject gameObject {
      get {
        return GameObject.Find(gameObjectName);
      }
    }

    public void Initialize(string go, string playerID, string callbackURL) {
      gameObjectName = go;
    }

    /// <summary>
    /// Answers at once with a fixed product list keyed by productIdentifier and formatPrice, sent
    /// through the same CallFromSKRequestSuccess path as a real reply.
    /// </summary>
    public void GetProduct(string json) {
      string result = "[{\"localizedTitle\":\"afdsfdaadfssdfasdsfafds\",\"price\":85000,\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"afdsfdaadfssdfasdsfafds\",\"formatPrice\":\"￥85,000\",\"productIdentifier\":\"jp.co.ixvorio.backgammon.ace20000\"},{\"localizedTitle\":\"dsafdfsaafsdassdf\",\"price\":85,\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"dsafdfsaafsdassdf\",\"formatPrice\":\"￥85\",\"productIdentifier\":\"jp.co.ixvorio.backgammon.ace600\"},{\"localizedTitle\":\"afdsfdaadfssdfasdsfafds\",\"price\":85000,\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"afdsfdaadfssdfasdsfafds\",\"formatPrice\":\"￥85,000\",\"productIdentifier\":\"jp.co.ixvorio.backgammon.beginner_pack\"},{\"localizedTitle\":\"afdsfdaadfssdfasdsfafds\",\"price\":85000,\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"afdsfdaadfssdfasdsfafds\",\"formatPrice\":\"￥85,000\",\"productIdentifier\":\"jp.co.ixvorio.chess.caissa1\"}]";
      gameObject.SendMessage("CallFromSKRequestSuccess", result);
    }

    /// <summary>
    /// Every purchase or subscription reports success with {"result":true} and never contacts a
    /// store.
    /// </summary>
    public void Purchase(string productID) {
      gameObject.SendMessage("CallFromPaymentTransactionSuccess", "{\"result\":true}");
    }

    public void Subscribe(string productID) {
      gameObject.SendMessage("CallFromPaymentTransactionSuccess", "{\"result\":true}");
    }
  }

  /// <summary>
  /// Wraps a Java object created by class name; each method calls the Java method of the same name
  /// with the same arguments.
  /// </summary>
  public class StorePluginAndroid : StorePluginInterface {
    private AndroidJavaObject storePlugin;

    public void Initialize(string go, string playerID, string callbackURL) {
      this.storePlugin = new AndroidJavaObject("com.onevcat.uniwebview.StorePluginObject");
      this.storePlugin.Call("Initialize", go, playerID, callbackURL);
    }

    public void GetProduct(string json) {
      this.storePlugin.Call("GetProduct", json);
    }

    public void Purchase(string productID) {
      this.storePlugin.Call("Purchase", productID);
    }

    public void Subscribe(string productID) {
      this.storePlugin.Call("Subscribe", productID);
    }
  }

  // UnityEditor
  public class StorePluginAndroidDummy : StorePluginInterface {
    /// <summary>
    /// Uses the same name-based lookup as the iOS variant; its fixed product list uses title, price
    /// and productId keys instead.
    /// </summary>
    private string gameObjectName;
    private GameObject gameObject {
      get {
        return GameObject.Find(gameObjectName);
      }
    }

    public void Initialize(string go, string playerID, string callbackURL) {
      gameObjectName = go;
    }

    public void GetProduct(string json) {
      string result = "[{\"title\":\"afdsfdaadfssdfasdsfafds\",\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"afdsfdaadfssdfasdsfafds\",\"price\":\"¥85,000\",\"productId\":\"jp.co.ixvorio.backgammon.ace100\"},{\"title\":\"afdsfdaadfssdfasdsfafds\",\"priceLocale\":\"ja_JP@currency=JPY\",\"localizedDescription\":\"afdsfdaadfssdfasdsfafds\",\"price\":\"¥85,0\",\"productId\":\"jp.co.ixvorio.chess.caissa11\"}]";
      gameObject.SendMessage("CallFromSKRequestSuccess", result);
    }

    public void Purchase(string productID) {
      gameObject.SendMessage("CallFromPaymentTransactionSuccess", "{\"result\":true}");
    }

    public void Subscribe(string productID) {
      gameObject.SendMessage("CallFromPaymentTransactionSuccess", "{\"result\":true}");
    }
  }
}
