using UnityEngine;
using System;

public class SNSPluginUtility {
	public static void Login(SNSAccountSystemPlugin sns, Action<string> successCallback, Action<string> failureCallback, Action<string> cancelCallback) {
		sns.Authorize((string authorize)=>{			
			var json = new VelteVia.JSONObject (authorize);
			if (json ["granted"].str == "true") {
				sns.Account ((string account)=>{
					var j = new VelteVia.JSONObject (account);
					if (j.HasField ("cancel")) {
						cancelCallback.Invoke (string.Empty);
					} else if(j.HasField("error")) {
						failureCallback.Invoke ("sns0:");
					} else {
            sns.SetAccountID(j ["id"].str);
						successCallback.Invoke (string.Empty);
					}
				});
			} else {
				failureCallback.Invoke ("sns1:");
			}
		});
	}
}
