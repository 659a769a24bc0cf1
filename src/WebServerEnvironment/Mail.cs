// Opens the mail composer with a subject and a body (message, then the link).
using System;
using UnityEngine;

namespace WebServerEnvironment
{
	public static class Mail
	{
		public static void SetMessage(string subject, string message, string url = "")
		{
			string body = string.IsNullOrEmpty(url) ? message : message + "\n" + url;
			Application.OpenURL("mailto:?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
		}
	}
}
