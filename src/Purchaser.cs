/*
 * Sets up Unity IAP in Start with one non-consumable product and buys it on request. Initialize
 * answers through OnInitialized, which keeps the controller; until then BuyNonConsumable only logs
 * and returns. A purchase of that product is saved as CHARGELESS = 1 in PlayerPrefs and passed to
 * the title script, whose field has to be set beforehand.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// On the object tagged "purchaser": the ad-free purchase, one non-consumable product.
public class Purchaser : MonoBehaviour, IStoreListener {
	public static string kProductIDNonConsumable = "CHARGELESS_PRODUCT_ID";
	public titleScript title;

	private IStoreController storeController;

	void Start() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyNonConsumable() {
		if (storeController == null) {
			Debug.Log("BuyNonConsumable: the store is not initialized");
			return;
		}
		storeController.InitiatePurchase(storeController.products.WithID(kProductIDNonConsumable));
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("OnInitializeFailed: " + error);
	}

	/// <summary>
	/// Every purchase is reported Complete, even one with another id, which changes nothing here.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (args.purchasedProduct.definition.id == kProductIDNonConsumable) {
			PlayerPrefs.SetInt("CHARGELESS", 1);
			PlayerPrefs.Save();
			title.chargeless = true;
			title.itemSetup(false);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + reason);
	}
}
