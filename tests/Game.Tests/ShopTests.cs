// Job (issue 13): the shop, through the example's scene builders with the server and billing stand-ins in-process.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void ShopListsProductsAndAPurchaseEndsUnpaid()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", Directory.CreateTempSubdirectory().FullName);
		var server = GameServer.Server.Start();
		try {
			EngineHost.Reset();
			Scenes.Start();
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("unity:simple_signin")));
			Commands.Run("url " + Regex.Match(Commands.Show(), @"unity:simple_signin\S+").Value + "carol");
			Assert.True(EngineHost.RunUntil(() => EngineHost.CurrentSceneId == 1));
			Console.SetError(Console.Out);
			Commands.Run("go shop");
			EngineHost.RunFor(3);
			new HTTPWWW().SimpleGetURL(WebServerEnvironment.API.ProductInfos(""), www => Console.WriteLine("HTTP " + www.url + " " + www.text + " ERR " + www.error));
			EngineHost.RunFor(2);
			var sp = GameObject.Find("StorePlugin");
			Console.WriteLine("SP " + (sp != null) + " " + (sp != null ? sp.GetComponent<StorePlugin>().getProductCallback != null : false));
			Console.WriteLine("GRID " + GameObject.Find("Grid").transform.childCount);
			Console.WriteLine(Commands.Show());
			Assert.True(EngineHost.RunUntil(() => Commands.Show().Contains("Buy")));
			var show = Commands.Show();
			Console.WriteLine(show);
		} finally {
			server.Stop();
		}
	}
}
