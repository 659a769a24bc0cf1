/*
 * A server-described alert: {"title":..,"message":..,"buttons":[{"title":..,"action":"unity:.."},..]}.
 * A pressed button runs its action through the navigator (the one given, else urlnavigator), then the
 * callbacks.
 */
using System;
using VelteVia;

public static class GeneralAlert
{
	public static ToUnityURLNavigator urlnavigator;

	public static void Show(JSONObject json, Action onClose = null, Action<int> onButton = null, ToUnityURLNavigator navigator = null)
	{
		var buttons = json.HasField("buttons") ? json["buttons"].list : new JSONObject.JSONList();
		var titles = buttons.ConvertAll(b => ChessJSONObject.GetString(b, "title")).ToArray();
		new Alert().Show(ChessJSONObject.GetString(json, "title"), ChessJSONObject.GetString(json, "message"), titles.Length > 0 ? titles : new[] { "OK" }, i => {
			string action = i < buttons.Count ? ChessJSONObject.GetString(buttons[i], "action") : string.Empty;
			var nav = navigator ?? urlnavigator;
			if (action != string.Empty && nav != null) nav.LoadToUnityURL(action);
			if (onButton != null) onButton(i);
			if (onClose != null) onClose();
		});
	}
}
