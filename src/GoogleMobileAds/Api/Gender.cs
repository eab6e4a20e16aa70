using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Unknown is 0, so an unset Gender field defaults to Unknown.
	/// </summary>
	public enum Gender
	{
		/// Unknown gender.
		Unknown = 0,

		/// Male gender.
		Male = 1,

		/// Female gender.
		Female = 2
	}
}
