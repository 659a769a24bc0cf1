/*
 * Renders one shop product from a merged product JSON object. SetData sets the price label and
 * button state from product_status, along with the description, up to three remote images, the
 * background and button sprites, and a chain of up to three title labels. Purchase passes the
 * stored product_id to whatever purchaseAction the owner assigned.
 */
using VelteVia;
using System;
using UnityEngine;
using WebServerEnvironment;

public class ShopCell : JSONCell
{
	[SerializeField]
	private UITexture IconTexture;
	[SerializeField]
	private UITexture CurtainTexture;
	[SerializeField]
	private UITexture BonusTexture;
	[SerializeField]
	private UILabel TitleLabel0;
	[SerializeField]
	private UILabel TitleLabel1;
	[SerializeField]
	private UILabel TitleLabel2;
	[SerializeField]
	private UILabel PriceLabel;
	[SerializeField]
	private UILabel DescriptionLabel;
	[SerializeField]
	private UISprite BGSprite;
	[SerializeField]
	private UISprite ButtonSprite;
	[SerializeField]
	private UIButton Button;
	/// <summary>
	/// Set by the owner after SetData; Purchase does nothing while it is null.
	/// </summary>
	public Action<string> purchaseAction;
	private JSONObject json;
	public void Purchase()
	{
		GameBGM.SoundEffect().PlayOK();
		if (this.purchaseAction != null)
		{
			this.purchaseAction(this.json["product_id"].str);
		}
	}
	/// <summary>
	/// A missing texture slot is skipped and an empty url hides the slot. Otherwise the image is
	/// downloaded through a secure path with caching and applied only if the download had no error.
	/// </summary>
	private void SetTexture(string url, UITexture texture)
	{
		if (texture == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(url))
		{
			texture.gameObject.SetActive(false);
		}
		else
		{
			texture.gameObject.SetActive(true);
			url = WebServerEnvironment.Host.MakeSecurePath(url);
			new HTTPWWW().SemafoTag("cell").Cache(true).GetURL(url, delegate(WWW www)
			{
				if (string.IsNullOrEmpty(www.error))
				{
					texture.mainTexture = www.texture;
					texture.MakePixelPerfect();
				}
			});
		}
	}
	/// <summary>
	/// Shows rightLabel only when the key exists, then places it just after leftLabel with a gap of
	/// 9; titles chain, so TitleLabel2 follows TitleLabel1.
	/// </summary>
	private static void SetTextAndJustifyLeft(UILabel leftLabel, UILabel rightLabel, JSONObject json, string key)
	{
		bool hasField = json.HasField(key);
		rightLabel.gameObject.SetActive(hasField);
		if (hasField)
		{
			rightLabel.text = json[key].str;
			NGUIUtility.JustifyLeft(leftLabel, rightLabel, 9f);
		}
	}
	public override void SetData(JSONObject json)
	{
		this.json = json;
		string formatPrice = json["formatPrice"].str;
		string curtainUrl = ChessJSONObject.GetString(json, "curtain_img_url");
		string iconUrl = ChessJSONObject.GetString(json, "icon_img_url");
		string bonusUrl = ChessJSONObject.GetString(json, "bonus_img_url");
		// Status 1 shows the formatted price and leaves the button as it is. Statuses 0, 8 and 9
		// show Unavailable, Premium or Error with a dimmed, disabled button. Any other value
		// leaves the price label unchanged.
		int status = (int)json["product_status"].n;
		if (status != 0)
		{
			if (status != 1)
			{
				if (status != 8)
				{
					if (status == 9)
					{
						this.PriceLabel.text = "Error";
						this.ButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
						this.Button.enabled = false;
					}
				}
				else
				{
					this.PriceLabel.text = "Premium";
					this.ButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
					this.Button.enabled = false;
				}
			}
			else
			{
				this.PriceLabel.text = formatPrice;
			}
		}
		else
		{
			this.PriceLabel.text = "Unavailable";
			this.ButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
			this.Button.enabled = false;
		}
		this.DescriptionLabel.text = ChessJSONObject.GetString(json, "description");
		this.SetTexture(curtainUrl, this.CurtainTexture);
		this.SetTexture(iconUrl, this.IconTexture);
		this.SetTexture(bonusUrl, this.BonusTexture);
		if (json.HasField("bg_sprite_name"))
		{
			this.BGSprite.spriteName = json["bg_sprite_name"].str;
		}
		this.TitleLabel0.text = json["title"].str;
		ShopCell.SetTextAndJustifyLeft(this.TitleLabel0, this.TitleLabel1, json, "extra_title0");
		ShopCell.SetTextAndJustifyLeft(this.TitleLabel1, this.TitleLabel2, json, "extra_title1");
		if (json.HasField("button_sprite_name"))
		{
			this.ButtonSprite.spriteName = json["button_sprite_name"].str;
			this.Button.normalSprite = json["button_sprite_name"].str;
		}
	}
}
