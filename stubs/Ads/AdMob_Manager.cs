// Stand-in for the AdMob manager plugin: no ad network, so an interstitial never fills; it keeps what the
// game asked for so that it can be seen.
using UnityEngine;

public class AdMob_Manager : MonoBehaviour
{
	public static AdMob_Manager Instance;
	public bool EnableAdMob = true;
	public bool IntIsReady, IntIsLoading, IntWantedVisible; // ready and loading stay false: nothing fills
	public bool BannerHidden, BannerDestroyed, InterstitialDestroyed;

	void Awake() => Instance = this;

	public void LoadInterstitial(bool showWhenLoaded = false, bool forceLoad = false) => IntWantedVisible = showWhenLoaded;
	public void CancelInterstitial() => IntWantedVisible = false;
	public void DestroyInterstitial() => InterstitialDestroyed = true;
	public void HideBanner(bool force) => BannerHidden = true;
	public void DestroyBanner() => BannerDestroyed = true;
}
