using UnityEngine;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Explicit numbers fix each position's value regardless of declaration order.
	/// </summary>
	public enum AdPosition
	{
		Top = 0,
		Bottom = 1,
		TopLeft = 2,
		TopRight = 3,
		BottomLeft = 4,
		BottomRight = 5,

		/// Positions the ad in the center along the screens' vertical axis.
		Center = 6
	}
}
