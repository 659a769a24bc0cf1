/*
 * Fixed identifiers read by the analytics and ad hub: tracker event tokens, category and event
 * names, app IDs and named ad zones. AdjustData picks each token through UseTokenA(), and AdColonyData
 * pairs an ordered list of zone keys with a key-to-zone map.
 */
using UnityEngine;
using System.Collections.Generic;
using TapjoyUnity;
using VelteVia;

public static class AdjustData {
	/// <summary>
	/// Chooses the first string of every pair below; as written it always returns true, so each
	/// AdjustData method returns its first token.
	/// </summary>
	public static bool UseTokenA ()
	{
		return true;
	}
	public static string AppToken(){
		return UseTokenA () ? "ADJUST_APP_TOKEN_A" : "ADJUST_APP_TOKEN_B";
	}
	public static string GameEnd(){
		return UseTokenA () ? "ADJUST_GAME_END_TOKEN_A" : "ADJUST_GAME_END_TOKEN_B";
	}
	public static string GameNext(){
		return UseTokenA () ? "ADJUST_GAME_NEXT_TOKEN_A" : "ADJUST_GAME_NEXT_TOKEN_B";
	}
	public static string ShopShow(){
		return UseTokenA () ? "ADJUST_SHOP_SHOW_TOKEN_A" : "ADJUST_SHOP_SHOW_TOKEN_B";
	}
	public static string LoginComplete(){
		return UseTokenA () ? "ADJUST_LOGIN_COMPLETE_TOKEN_A" : "ADJUST_LOGIN_COMPLETE_TOKEN_B";
	}
	public static string SignupComplete(){
		return UseTokenA () ? "ADJUST_SIGNUP_COMPLETE_TOKEN_A" : "ADJUST_SIGNUP_COMPLETE_TOKEN_B";
	}
	public static string SignupShow(){
		return UseTokenA () ? "ADJUST_SIGNUP_SHOW_TOKEN_A" : "ADJUST_SIGNUP_SHOW_TOKEN_B";
	}
	public static string SignupAlready(){
		return UseTokenA () ? "ADJUST_SIGNUP_ALREADY_TOKEN_A" : "ADJUST_SIGNUP_ALREADY_TOKEN_B";
	}
	public static string PlayGame(){
		return UseTokenA () ? "ADJUST_PLAY_GAME_TOKEN_A" : "ADJUST_PLAY_GAME_TOKEN_B";
	}
	public static string Practice(){
		return UseTokenA () ? "ADJUST_PRACTICE_TOKEN_A" : "ADJUST_PRACTICE_TOKEN_B";
	}
}

public static class MetapsData {
	/// <summary>
	/// Each event name is sent with the category of its group; PlayGame, for example, sends
	/// CATEGORY_GAME with CATEGORY_GAME_PLAY_GAME.
	/// </summary>
	public static string CATEGORY_LOGIN = "signup";
	public static string CATEGORY_LOGIN_SIGNUP_ALREADY = "signup_alreadey";
	public static string CATEGORY_LOGIN_SIGNUP_SHOW = "signup_show";
	public static string CATEGORY_LOGIN_LOGIN_COMPLETE = "login_complete";
	public static string CATEGORY_LOGIN_SIGNUP_COMPLETE = "signup_complete";

	public static string CATEGORY_GAME = "game";
	public static string CATEGORY_GAME_PRACTICE = "practice";
	public static string CATEGORY_GAME_PLAY_GAME = "play_game";
	public static string CATEGORY_GAME_GAME_END= "game_end";
	public static string CATEGORY_GAME_GAME_NEXT = "game_next";

	public static string CATEGORY_SHOP = "shop";
	public static string CATEGORY_SHOP_SHOP_SHOW = "shop_show";

	public static string androidApplicationId(){return "METAPS_ANDROID_APPLICATION_ID";}
	public static string iosApplicationId(){return "METAPS_IOS_APPLICATION_ID";}
}

public static class TapjoyData{
	private static string appID(){return "TAPJOY_APP_ID";}
	private static string secretKey(){return "TAPJOY_SECRET_KEY";}
	private static string OfferWallCurrencyID(){return "TAPJOY_APP_ID";}
	private static string VideoCurrencyID(){ return string.Empty;}
}

public static class AdColonyData{
	public const string FROM_SHOP = "FROM_SHOP";
	public const string CANCEL_PURCHASE = "CANCEL_PURCHASE";
	public const string SHORTAGE_OF_CHIP = "SHORTAGE_OF_CHIP"; 
	public const string MANY_GAME = "MANY_GAME";
	public const string OTHER = "OTHER";

	/// <summary>
	/// This order sets the order in which ShowAdColonyVideo checks zones; the first available zone
	/// is shown, so FROM_SHOP wins when several are ready.
	/// </summary>
	public static string[] services = new string[]{FROM_SHOP, CANCEL_PURCHASE, SHORTAGE_OF_CHIP, MANY_GAME, OTHER};

	/// <summary>
	/// Keyed by the same constants as services, because both the configure and show calls index
	/// this map with those keys and would throw on a missing one.
	/// </summary>
	public static readonly Dictionary<string, string> zoneIDs = new Dictionary<string, string>() {
		{ FROM_SHOP, "ADCOLONY_ZONE_ID_FROM_SHOP" },
		{ CANCEL_PURCHASE, "ADCOLONY_ZONE_ID_CANCEL_PURCHASE" },
		{ SHORTAGE_OF_CHIP, "ADCOLONY_ZONE_ID_SHORTAGE_OF_CHIP" },
		{ MANY_GAME, "ADCOLONY_ZONE_ID_MANY_GAME" },
		{ OTHER, "ADCOLONY_ZONE_ID_OTHER" }
	};

	public static string appID(){return "ADCOLONY_APP_ID";}
}
