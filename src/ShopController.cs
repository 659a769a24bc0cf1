/*
 * Runs the shop screen. Start may first show an age check; then LoadProducts fetches the server
 * product list and hands the store product ids to the navigator. CompleteGetProductData, reached
 * through the navigator override, merges server and platform data into one JSON object per product
 * and builds a ShopCell for each. The offer-wall product bypasses the platform store and is listed
 * first. After a purchase, the navigator shows the result, reports revenue when the reply allows
 * it and reloads the list.
 */
using VelteVia;
using System;
using System.Collections;
using UnityEngine;
using WebServerEnvironment;

public class ShopController : MonoBehaviour
{
	/// <summary>
	/// Connects the store navigator's callbacks to this controller; both the indicator and the mask
	/// view map to fading the indicator's spinner.
	/// </summary>
	private class ShopToUnityURLNavigator : ChessToUnityURLNavigator
	{
		private ShopController shopController;
		public ShopToUnityURLNavigator(ShopController shopController)
		{
			this.shopController = shopController;
		}
		protected override void SetIndicatorVisibility(bool visibility)
		{
			this.shopController.IndicatorObject.GetComponentInChildren<RotateAll>().Fade(visibility);
		}
		protected override void SetMaskViewVisibility(bool visibility)
		{
			this.SetIndicatorVisibility(visibility);
		}
		protected override void CompleteGetProductData(string callback_url, string productsJson)
		{
			this.shopController.CompleteGetProductData(callback_url, productsJson);
		}
		protected override void CompleteProductPurchase(string jsonString)
		{
			JSONObject response = new JSONObject(jsonString);
			string content = "Success";
			if (response.HasField("message"))
			{
				content = response["message"].str;
			}
            new Alert().Show("ProductPurchase", content, new string[] { "OK" }, null, string.Empty);
            // Revenue is reported only when the reply carries both yen and product_id.
            if (response.HasField("yen") && response.HasField("product_id"))
			{
				SingletonMonoBehaviour<Adverse>.Instance.Revenue(response["product_id"].str, response["yen"].n);
			}
			this.shopController.LoadProducts(string.Empty);
		}
	}
	[SerializeField]
	private UIPanel AgeCheckPanel;
	[SerializeField]
	private UIPanel ShopFramePanel;
	[SerializeField]
	private GameObject ShopContentsObject;
	[SerializeField]
	private UIGrid Grid;
	[SerializeField]
	private UISprite BGSprite;
	public GameObject IndicatorObject;
	/// <summary>
	/// Server product list from the last successful LoadProducts; CompleteGetProductData reads it,
	/// so it must be set before that callback runs.
	/// </summary>
	private System.Collections.ArrayList productJSONs;
	public UIScrollView scrollView;
	public GameObject cellPrefab;
	/// <summary>
	/// Offer-wall product from the last load, given an empty formatPrice; it keeps its value across
	/// later loads.
	/// </summary>
	private VelteVia.JSONObject tapjoyJson;
	private ShopToUnityURLNavigator navigator;
	/// <summary>
	/// Creates the navigator on first use and reuses it afterwards.
	/// </summary>
	private ShopToUnityURLNavigator Navigator()
	{
		if (this.navigator == null)
		{
			this.navigator = new ShopToUnityURLNavigator(this);
		}
		return this.navigator;
	}
	public void LoadProducts(string type)
	{
		// Existing cells are destroyed before the request, so the grid stays empty if the request
		// fails.
		NGUIUtility.DestroyAllChildren(this.Grid.gameObject);
		new HTTPWWW().SetIndicator(this.IndicatorObject).SimpleGetURL(WebServerEnvironment.API.ProductInfos(type), delegate(WWW www)
		{
			if (string.IsNullOrEmpty(www.error))
			{
				System.Collections.ArrayList list = new JSONObject(www.text).list;
				this.productJSONs = list;
				System.Collections.ArrayList storeProducts = new System.Collections.ArrayList();
				foreach (VelteVia.JSONObject product in list)
				{
					if (product["product_id"].str == "jp.co.ixvorio.chess.tapjoy")
					{
						this.tapjoyJson = product;
						this.tapjoyJson.AddField("formatPrice", string.Empty);
					}
					else
					{
						// Each other product becomes a small JSON string, e.g. id a, type
						// consumable and status 1 give
						// {"product_id":"a","product_type":"consumable","product_status":1}.
						string jsonString = string.Concat(new object[]
						{
							"{\"product_id\":\"",
							product["product_id"].str,
							"\",\"product_type\":\"",
							product["product_type"].str,
							"\",\"product_status\":",
							product["product_status"].n,
							"}"
						});
						storeProducts.Add(jsonString);
					}
				}
				this.Navigator().OpenStore(string.Empty, storeProducts);
			}
			else
			{
                new Alert().Show("Error", "Network Error", new string[] { "OK" }, null, string.Empty);
			}
		});
	}
	public void CompleteGetProductData(string callback_url, string _platformJSONStrings)
	{
		VelteVia.JSONObject platformJSON = new VelteVia.JSONObject(_platformJSONStrings);
		System.Collections.ArrayList jsons = new System.Collections.ArrayList();
		if (this.tapjoyJson != null)
		{
			jsons.Add(this.tapjoyJson);
		}
		// Only server products with a matching platform entry get a cell; the offer-wall product
		// was already added above.
		foreach (VelteVia.JSONObject product in this.productJSONs)
		{
			string product_id = product["product_id"].str;
			VelteVia.JSONObject platformProduct = null;
			foreach (VelteVia.JSONObject candidate in platformJSON.list)
			{
				// A platform entry's id is the first field present among productId,
				// productIdentifier and product_id; the loop does not stop at a match, so the last
				// matching entry wins.
				string candidate_id = null;
				string[] idKeys = new string[]
				{
					"productId",
					"productIdentifier",
					"product_id"
				};
				for (int i = 0; i < idKeys.Length; i++)
				{
					string key = idKeys[i];
					if (candidate.HasField(key))
					{
						candidate_id = candidate[key].str;
						break;
					}
				}
				if (product_id == candidate_id)
				{
					platformProduct = candidate;
				}
			}
			if (!(platformProduct == null))
			{
				// Server fields are added first and platform fields after them; if neither has
				// formatPrice, the platform price string is used.
				VelteVia.JSONObject merged = VelteVia.JSONObject.obj;
				foreach (string productKey in product.keys)
				{
					merged.AddField(productKey, product[productKey]);
				}
				foreach (string platformKey in platformProduct.keys)
				{
					merged.AddField(platformKey, platformProduct[platformKey]);
				}
				if (!merged.HasField("formatPrice") && platformProduct.HasField("price"))
				{
					merged.AddField("formatPrice", platformProduct["price"].str);
				}
				jsons.Add(merged);
			}
		}
		NGUIUtility.ResetScrollView(this.scrollView, this.Grid, jsons.Count, delegate(int i)
		{
			GameObject gameObject = NGUIUtility.InstantiateSameHierarychy(this.cellPrefab);
			gameObject.GetComponent<ShopCell>().SetData((VelteVia.JSONObject)jsons[i]);
			// The offer-wall product opens the offer wall with the spinner shown. The spinner
			// fades out on either callback, and the first callback also shows the earned currency
			// alert. Other products are bought through the navigator.
			gameObject.GetComponent<ShopCell>().purchaseAction = ((((VelteVia.JSONObject)jsons[i])["product_id"].str == "jp.co.ixvorio.chess.tapjoy") ? delegate(string pid)
            {
                this.IndicatorObject.GetComponentInChildren<RotateAll>().Fade(true);
                SingletonMonoBehaviour<Adverse>.Instance.ShowOfferWall(delegate
                {
                    TapjoyUnity.Tapjoy.ShowDefaultEarnedCurrencyAlert();
                    this.IndicatorObject.GetComponentInChildren<RotateAll>().Fade(false);
                }, delegate
                {
                    this.IndicatorObject.GetComponentInChildren<RotateAll>().Fade(false);
                });
            } : new Action<string>(delegate(string pid)
			{
				this.Navigator().Purchase(pid, false);
			}));
			// A subs product type replaces the action chosen above with a purchase flagged true.
			if (((VelteVia.JSONObject)jsons[i])["product_type"].str == "subs")
			{
				gameObject.GetComponent<ShopCell>().purchaseAction = delegate(string pid)
				{
					this.Navigator().Purchase(pid, true);
				};
			}
			return gameObject;
		});
	}
	/// <summary>
	/// Returns to the opening scene rather than the previous one.
	/// </summary>
	public void Back()
	{
		GameBGM.SoundEffect().PlayCancel();
		SingletonMonoBehaviour<SceneManager>.Instance.LoadNewScene(VelteVia.ChessSceneID.OpeningSceneID(SingletonMonoBehaviour<SceneManager>.Instance));
	}
	public void AgeAbove20()
	{
		GameBGM.SoundEffect().PlayOK();
		this.AgeOK();
	}
	public void Age16to19()
	{
		GameBGM.SoundEffect().PlayOK();
		this.AgeOK();
	}
	public void AgeUnder16()
	{
        new Alert().Show("For users underage", "Users underage must get guardian’s consent before purchase.\nHave you received permission from your guardian?", new string[] { "YES", "No" }, delegate (int index)
        {
            // YES (index 0) opens the shop; any other answer leaves for the opening scene.
            if (index == 0)
            {
                GameBGM.SoundEffect().PlayOK();
                this.AgeOK();
            }
            else
            {
                GameBGM.SoundEffect().PlayCancel();
                this.Back();
            }
        }, string.Empty);
	}
	/// <summary>
	/// Hides the age check, shows the shop and loads the products.
	/// </summary>
	public void AgeOK()
	{
		this.AgeCheckPanel.gameObject.SetActive(false);
		this.ShopFramePanel.gameObject.SetActive(true);
		this.ShopContentsObject.gameObject.SetActive(true);
		this.SetLayout(this.ShopContentsObject.gameObject.activeSelf);
		this.LoadProducts(string.Empty);
	}
	private void Start()
	{
		SingletonMonoBehaviour<NoticeManager>.Instance.SetState("shop");
		this.IndicatorObject.SetActive(false);
		ChessBGM.PlayShop(SingletonMonoBehaviour<GameBGM>.Instance);
		bool needsAgeCheck = false;
		// The age check is needed only when the country code is JP or JPN; until it is passed, no
		// products are loaded.
		needsAgeCheck = (SingletonMonoBehaviour<SystemDataPlugin>.Instance.CountryCode() == "JP" || SingletonMonoBehaviour<SystemDataPlugin>.Instance.CountryCode() == "JPN");
		this.AgeCheckPanel.gameObject.SetActive(needsAgeCheck);
		this.ShopFramePanel.gameObject.SetActive(!needsAgeCheck);
		this.ShopContentsObject.gameObject.SetActive(!needsAgeCheck);
		this.SetLayout(this.ShopContentsObject.gameObject.activeSelf);
		if (!needsAgeCheck)
		{
			this.LoadProducts(string.Empty);
		}
		SingletonMonoBehaviour<Adverse>.Instance.ShopShow();
		GoogleAnalyticsV3.getInstance().LogScreen("shop");
	}
	private void SetLayout(bool shop)
	{
		if (shop)
		{
		}
	}
	private void Update()
	{
		BackManager.sharedInstance.BackInUpdate(delegate
		{
			this.Back();
		}, null);
	}
}
