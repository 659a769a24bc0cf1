using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SharingTests
{
	readonly ITestOutputHelper o;
	public SharingTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void ScratchAdverse()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		var err = new StringWriter(); var old = Console.Error; Console.SetError(err);
		try {
			EngineHost.Reset();
			Scenes.Start();
			EngineHost.RunFor(1);
			var ad = Adverse.Instance;
			var bgm = GameBGM.GetComponent();
			string log = "";
			ad.Practice(); ad.ShopShow(); ad.GameEnd(); ad.Revenue("premium.month", 360);
			bgm.PlayMusic("GameA");
			ad.ShowVideoForHeavyUser(() => log += "heavy ok;", () => log += "heavy ng;");
			EngineHost.RunFor(0.5f);
			log += "music " + (bgm.PlayIndex < 0 ? "none" : bgm.entries[bgm.PlayIndex].name) + " playing " + bgm.IsPlaying() + ";";
			bgm.PlayMusic("Shop");
			ad.ShowOfferWall(() => log += "wall ok;", () => log += "wall ng;");
			EngineHost.RunFor(0.5f);
			bgm.PlayMusic("GameA");
			ad.ShowAdColonyVideo(() => log += "adcolony ok;", () => log += "adcolony ng;");
			EngineHost.RunFor(0.5f);
			log += "music " + bgm.entries[bgm.PlayIndex].name + ";";
			ad.ShowDirectVideoForLightUser(() => log += "light ok;", () => log += "light ng;");
			EngineHost.RunFor(0.5f);
			log += "alerts " + Alert.shown.Count + ";";
			var admob = AndroidAdMobController.instance;
			admob.Init("unit");
			admob.addEventListener("on_interstitial_ad_closed", () => log += "interstitial closed;");
			log += "banner " + (admob.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER) != null) + ";";
			admob.StartInterstitialAd();
			EngineHost.RunFor(0.2f);
			o.WriteLine(log);
		} finally { Console.SetError(old); }
		o.WriteLine(err.ToString());
	}
}
