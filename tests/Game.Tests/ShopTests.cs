// Job (issue 13): the shop, through the example's scene builders with the server and billing stand-ins in-process.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TapjoyUnity;
using UnityEngine;
using VelteVia;
using Xunit;

public class ShopTests
{
	static string Label(Transform cell, string path)
	{
		return cell.Find(path).GetComponent<UILabel>().text;
	}

	// Presses the last dialog's button and returns its message.
	static string Press(int button)
	{
		Assert.True(EngineHost.RunUntil(() => Alert.shown.Count > 0, 5));
		var alert = Alert.shown.Last();
		alert.Press(button);
		return alert.message;
	}

	[Fact]
	public void AgeQuestionInJapan_ListFromServerAndStore_PurchasesEndUnpaid()
	{
		var server = GameServer.Server.Start();
		string offerWall = null;
		Action<TJPlacement> shown = p => offerWall = p.GetName();
		TextWriter err = Console.Error, log = new StringWriter();
		TJPlacement.OnContentShow += shown;
		try {
			NewUser.SignUp("dave");

			// Japan: the age question first; under 16 without the guardian's consent goes back.
			Commands.Run("send SystemDataPlugin SetCountryCode JP");
			Commands.Run("go shop");
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("AgeUnder16")));
			EngineHost.RunFor(1);
			Assert.Null(GameObject.Find("ShopCell(Clone)"));
			Commands.Run("tap AgeUnder16");
			Assert.StartsWith("Users underage must get guardian", Press(1));
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));

			// Elsewhere the list loads at once: the server's products that the store lists with its prices, the offer wall first.
			Commands.Run("send SystemDataPlugin SetCountryCode USA");
			Commands.Run("go shop");
			Assert.True(EngineHost.RunUntil(() => GameObject.Find("Grid")?.transform.childCount == 4));
			var grid = GameObject.Find("Grid").transform;
			var cells = Enumerable.Range(0, 4).Select(i => grid.GetChild(i)).ToArray();
			Assert.Equal(new[] { "Free Passport", "Premium", "Caissa", "Caissa" }, cells.Select(c => Label(c, "Title")));
			Assert.Equal(new[] { true, true, true, false }, cells.Select(c => c.Find("Buy").GetComponent<UIButton>().isEnabled));
			Assert.Equal(new[] { "", "$4.99", "$0.99", "Unavailable" }, cells.Select(c => Label(c, "Buy/Price")));

			// A subscription and a one-off product: the billing stand-in answers unpaid, nothing is granted.
			Commands.Run("buy 1");
			Assert.Contains("premium.month", Press(0));
			Commands.Run("buy 2");
			Assert.Contains("caissa.pack10", Press(0));
			Commands.Run("buy 3");
			EngineHost.RunFor(0.5f);
			Assert.Empty(Alert.shown);

			// Set paid from here: the receipt goes to api/android_receipt, which verifies none, so it fails too.
			var purchase = new OnePF.Purchase();
			typeof(OnePF.Purchase).GetProperty("OriginalJson").SetValue(purchase, "{\"productId\":\"caissa.pack10\"}");
			var paid = (MulticastDelegate)typeof(OpenIABEventManager).GetField("purchaseSucceededEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			paid.DynamicInvoke(purchase);
			Assert.Equal("Server Error", Press(0));

			// The wall's video ends: the shop is told (the earned currency alert), and the music stopped for the video plays again.
			Console.SetError(log);
			Commands.Run("buy 0");
			Assert.True(EngineHost.RunUntil(() => offerWall != null, 5));
			EngineHost.RunFor(1);
			Assert.Contains("Tapjoy: no currency earned", log.ToString());
			Assert.True(GameBGM.GetComponent().IsPlaying());
			Commands.Run("back");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
		} finally {
			TJPlacement.OnContentShow -= shown;
			Console.SetError(err);
			server.Stop();
		}
	}
}
