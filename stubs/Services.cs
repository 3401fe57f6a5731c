// Stand-ins for the outside services that the game calls: the video ad service
// (UnityEngine.Advertisements), the interstitial ad service (GoogleMobileAds.Api), the backend's
// datastore (NCMB), the phone's share sheet (SocialConnector), the tamper-proof clock plugin
// (UnbiasedTime) and the app store's billing (UnityEngine.Purchasing). None reaches a network.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityEngine {
	internal static class ServiceState {
		internal static void reset() {
			Advertisements.Advertisement.initialized = false;
			Purchasing.UnityPurchasing.paid = false;
			Device.load();
		}
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	// Ready once initialised; a video "plays" at once and is reported finished.
	public static class Advertisement {
		internal static bool initialized;
		public static bool isSupported { get { return true; } }
		public static void Initialize(string gameId) { initialized = true; }
		public static bool IsReady() { return initialized; }
		public static void Show(string zoneId, ShowOptions options) {
			Console.WriteLine("[ads] video");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd {
		bool loaded;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() { Console.WriteLine("[admob] interstitial"); }
		public void Destroy() { loaded = false; }
	}
}

namespace NCMB {
	public class NCMBException : Exception {
		public NCMBException(string message) : base(message) { }
	}

	public delegate void NCMBCallback(NCMBException error);

	// Reads ncmb/<class>/<objectId> in the data folder, one key=value a line.
	public class NCMBObject {
		readonly string className;
		readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		public string ObjectId { get; set; }

		public NCMBObject(string className) { this.className = className; }

		public object this[string key] { get { return fields[key]; } }

		public void FetchAsync(NCMBCallback callback) {
			string file = Path.Combine(Host.dataFolder, "ncmb", className, ObjectId ?? "");
			if (!File.Exists(file)) {
				callback(new NCMBException("no " + className + " object " + ObjectId));
				return;
			}
			foreach (string line in File.ReadAllLines(file)) {
				int eq = line.IndexOf('=');
				if (eq > 0) fields[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			callback(null);
		}
	}
}

public static class SocialConnector {
	public static void Share(string text, string url) { Console.WriteLine("[share] " + text + " " + url); }
}

public class UnbiasedTime {
	public static readonly UnbiasedTime Instance = new UnbiasedTime();
	public DateTime Now() { return Host.deviceClock; }
}

namespace UnityEngine.Purchasing {
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }

	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ProductDefinition {
		public string id;
		public ProductType type;
	}

	public class Product {
		public ProductDefinition definition;
	}

	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; internal set; }
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			definitions.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	// The store answers every purchase as unpaid; only a test's own call to AnswerPaid changes that.
	public static class UnityPurchasing {
		internal static bool paid;

		public static void AnswerPaid() { paid = true; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store { listener = listener };
			foreach (ProductDefinition d in builder.definitions) store.products.all.Add(new Product { definition = d });
			listener.OnInitialized(store, null);
		}

		class Store : IStoreController {
			internal IStoreListener listener;
			readonly ProductCollection collection = new ProductCollection();
			public ProductCollection products { get { return collection; } }
			public void InitiatePurchase(Product product) {
				if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}
	}
}
