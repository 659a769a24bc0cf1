/*
 * Runs a two-step login: authorization first, then an account query whose result picks exactly one
 * of the success, failure or cancel callbacks.
 */
using UnityEngine;
using System;

public class SNSPluginUtility {
	public static void Login(SNSAccountSystemPlugin sns, Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback) {
		sns.Authorize((string authorize)=>{			
			var json = new VelteVia.JSONObject (authorize);
			// Only the string "true" counts as granted; anything else fails with its own code.
			if (json ["granted"].str == "true") {
				sns.Account ((string account)=>{
					var accountJson = new VelteVia.JSONObject (account);
					if (accountJson.HasField ("cancel")) {
						cancelCallback.Invoke (string.Empty);
					} else if(accountJson.HasField("error")) {
						failureCallback.Invoke ("sns0:");
					} else {
            sns.SetAccountID(accountJson ["id"].str);
						successCallback.Invoke (string.Empty);
					}
				});
			} else {
				failureCallback.Invoke ("sns1:");
			}
		});
	}
}
