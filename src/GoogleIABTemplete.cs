/*
 * Plain field holders for one store product's listing details and one completed purchase's
 * identifiers.
 */
using UnityEngine;

public class GoogleProductTemplate {
	public string SKU;
	public string price;
	public string title;
	public string description;
}

public class GooglePurchaseTemplate {
	public string orderId;
	public string packageName;
	public string SKU;
	public string developerPayload;
}
