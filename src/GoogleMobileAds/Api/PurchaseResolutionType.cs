namespace GoogleMobileAds.Api
{
/// <summary>
/// Enum representing the possible outcomes after processing a purchase.
/// </summary>
	public enum PurchaseResolutionType
	{
		/// <summary>
		/// The user was not granted the product they requested.
		/// </summary>
		Failure = 0,

		/// <summary>
		/// The user was granted the product they requested.
		/// </summary>
		Success = 1,

		/// <summary>
		/// The user canceled the purchase.
		/// </summary>
		Cancelled = 2,

		/// <summary>
		/// The app attempted to process the product that is unknown to the store.
		/// </summary>
		InvalidProduct = 3
	}
}
