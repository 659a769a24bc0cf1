// Stand-in for the Metaps analytics SDK: logs each event and purchase, records nothing.
using UnityEngine;

public class MetapsAnalyticsScript : MonoBehaviour {
	public static MetapsAnalyticsScript scriptInstance;
	public string iosApplicationId;
	public string androidApplicationId;

	public void StartSessionImpl() { }
	public static void SetLogEnabled(bool enabled) { }
	public static void TrackEvent(string category, string name) { Debug.Log("Metaps event " + category + "/" + name); }
	public static void TrackPurchase(string productId, double price, string currency) { Debug.Log("Metaps purchase " + productId + " " + price + " " + currency); }
}
