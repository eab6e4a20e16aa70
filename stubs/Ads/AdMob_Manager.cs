// Stand-in for the AdMob manager plugin: no ad network, so an interstitial never fills; each call the game
// makes is logged.
using UnityEngine;

public class AdMob_Manager : MonoBehaviour
{
	public static AdMob_Manager Instance;
	public bool EnableAdMob = true;
	public bool IntIsReady, IntIsLoading, IntWantedVisible; // ready and loading stay false: nothing fills

	void Awake() => Instance = (Instance == null) ? this : Instance;

	public void LoadInterstitial(bool showWhenLoaded = false, bool forceLoad = false)
	{
		IntWantedVisible = showWhenLoaded;
		Debug.Log("AdMob LoadInterstitial(" + showWhenLoaded + ", " + forceLoad + ")");
	}

	public void CancelInterstitial()
	{
		IntWantedVisible = false;
		Debug.Log("AdMob CancelInterstitial");
	}

	public void DestroyInterstitial() => Debug.Log("AdMob DestroyInterstitial");
	public void HideBanner(bool force) => Debug.Log("AdMob HideBanner(" + force + ")");
	public void DestroyBanner() => Debug.Log("AdMob DestroyBanner");
}
