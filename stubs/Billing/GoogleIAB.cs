// Stand-in for the Google Play in-app billing plugin: the host fills the store's prices; every purchase
// is answered unpaid.
public class GoogleIAB
{
	static GoogleIAB instance;
	public static Dictionary<string, string> Prices = new Dictionary<string, string>(); // price per sku

	static void Reset() => Prices = new Dictionary<string, string>();

	public static GoogleIAB Instance() => instance ??= new GoogleIAB();
	public string GetPrice(string sku) => Prices.GetValueOrDefault(sku, "");
	public void PurchaseProduct(string sku) => GoogleIABAgent.PurchaseFailed(sku, "The payment was not made.");
}

public static class GoogleIABAgent
{
	public static event Action<GoogleIABReceipt> OnPurchaseCompleted;
	public static event Action<string, string> OnPurchaseFailed; // productId, error
	public static event Action<string> OnPurchaseCancelled; // productId

	internal static void PurchaseFailed(string sku, string error) => OnPurchaseFailed?.Invoke(sku, error);
}

public class GoogleIABReceipt
{
	public string sku;
}
