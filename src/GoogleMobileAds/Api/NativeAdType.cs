using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	/// Represents type of the custom native template ad.
	public enum NativeAdType
	{
		/// Custom template ads format.
		CustomTemplate
	}
}
