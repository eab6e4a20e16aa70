using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	/// Defines the ad lifecycle events.
	public interface IBannerClient
	{
		/// Called when an ad request has successfully loaded.
		event EventHandler<EventArgs> OnAdLoaded;

		/// Called when an ad request failed to load.
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		/// Called when the ad is about to cause the user to leave the app.
		event EventHandler<EventArgs> OnAdLeavingApplication;

		/// Called when the ad is displayed full screen.
		event EventHandler<EventArgs> OnAdOpening;

		/// Called when the ad is closed.
		event EventHandler<EventArgs> OnAdClosed;

		/// Creates a banner view.
		void CreateBannerView(string adUnitId, AdSize adSize,
			AdPosition position);

		/// Creates a banner view.
		void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

		/// Loads an ad.
		void LoadAd(AdRequest request);

		/// Shows the ad.
		void ShowBannerView();

		/// Hides the ad.
		void HideBannerView();

		/// Destroys the ad view.
		void DestroyBannerView();
	}
}
