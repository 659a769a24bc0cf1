// The text and link of a game to share: kept for Twitter, handed to FacebookButton (with a screenshot) and MailButton.
using System.Collections.Generic;

namespace WebServerEnvironment
{
	public static class TwitterFacebook
	{
		public static string message = string.Empty;
		public static string url = string.Empty;

		public static void SetMessage(string game_id, GameUser white, GameUser black)
		{
			var info = new Dictionary<string, string> { { "game_id", game_id } };
			message = white.name + " vs " + black.name;
			url = Page.SharedLink(info);
			FacebookButton.SetMessageWithDefaultURL(message, info, true);
			MailButton.msg = message;
			MailButton.url = url;
		}
	}
}
