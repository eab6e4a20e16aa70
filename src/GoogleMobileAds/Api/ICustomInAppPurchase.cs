namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Implementations expose the product id and take the outcome as a PurchaseResolutionType.
	/// </summary>
	public interface ICustomInAppPurchase
	{
		/// Product Id of the In-App Purchase
		string ProductId { get; }

		/// Resolve the pending In App Purchases
		void RecordResolution(PurchaseResolutionType resolution);
	}
}
