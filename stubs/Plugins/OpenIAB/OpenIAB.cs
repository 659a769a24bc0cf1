// Stand-in for OpenIAB (OnePF): billing is supported, the asked products that the store holds are listed with its prices, and every purchase fails unpaid (purchaseFailedEvent) as nothing here can take a payment.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour {
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<OnePF.Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() {
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void InventoryQueried(OnePF.Inventory inventory) {
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
	}

	internal static void PurchaseFailed(int code, string message) {
		if (purchaseFailedEvent != null) purchaseFailedEvent(code, message);
	}

	internal static void PurchaseConsumed(OnePF.Purchase purchase) {
		if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
	}
}

namespace OnePF {
	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public class Options {
		public string[] availableStoreNames;
		public string[] prefferedStoreNames;
		public SearchStrategy storeSearchStrategy;
		public Dictionary<string, string> storeKeys;
	}

	public static class OpenIAB_Android {
		public const string STORE_YANDEX = "com.yandex.store";
	}

	public class SkuDetails {
		public string Sku { get; internal set; }
		public string Price { get; internal set; }
	}

	public class Purchase {
		public string OriginalJson { get; internal set; }
		public string Signature { get; internal set; }
		public string AppstoreName { get; internal set; }
	}

	public class Inventory {
		readonly List<SkuDetails> skus;

		internal Inventory(List<SkuDetails> skus) {
			this.skus = skus;
		}

		public List<SkuDetails> GetAllAvailableSkus() {
			return skus;
		}

		/// <summary>
		/// Always false here, and GetPurchase below always null, since no purchase is ever owned in
		/// this stub.
		/// </summary>
		public bool HasPurchase(string sku) {
			return false;
		}

		public Purchase GetPurchase(string sku) {
			return null;
		}
	}

	public static class OpenIAB {
		// The store's products (those of the server stand-in) and their prices.
		static readonly Dictionary<string, string> prices = new Dictionary<string, string> { { "premium.month", "$4.99" }, { "caissa.pack10", "$0.99" }, { "caissa.pack30", "$2.49" } };

		/// <summary>
		/// The options are ignored and billing is always reported as supported; OpenIAB would
		/// choose a store from them and can raise billingNotSupportedEvent.
		/// </summary>
		public static void init(Options options) {
			EngineHost.RunOnMainThread(OpenIABEventManager.BillingSupported);
		}

		public static void queryInventory(string[] skus) {
			var inventory = new Inventory(skus.Where(prices.ContainsKey).Select(sku => new SkuDetails { Sku = sku, Price = prices[sku] }).ToList());
			EngineHost.RunOnMainThread(() => OpenIABEventManager.InventoryQueried(inventory));
		}

		public static void purchaseProduct(string sku, string developerPayload) {
			EngineHost.RunOnMainThread(() => OpenIABEventManager.PurchaseFailed(3, "billing unavailable on this machine: " + sku));
		}

		public static void consumeProduct(Purchase purchase) {
			// Any purchase, even null, is reported as consumed, with no store asked.
			EngineHost.RunOnMainThread(() => OpenIABEventManager.PurchaseConsumed(purchase));
		}
	}
}
