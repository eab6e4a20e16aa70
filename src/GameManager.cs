/*
 * Coordinates app-wide state from a singleton: control scheme, pause, mute and back screen, ads,
 * in-app purchase rewards and coin spending. Pause, mute and back screen stack: the back screen
 * remembers whether the game was paused, pausing remembers the time scale and mute state, and each
 * setter returns early on no change so those saved values stay intact. Start shows the menu,
 * applies the saved control method and launches CheckPrefs, which waits for saved data and the ad
 * manager before deciding on ads and the data protection screen, then creates the billing instance
 * and loads prices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class GameManager : MonoBehaviour
{

	#region Singleton:GameManager

	public static GameManager Instance;

	#endregion

	public UIRoot NGUIUIRoot;
	public Camera NGUIUICamera;
	public AudioMixer MainAudioMixer;

	public enum ControlMethods
	{
		Joystick,
		Tilt,
	}
	public ControlMethods SelectedControlMethod;

	public string MoreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";

	/// <summary>
	/// Is Game Paused?
	/// </summary>
	public bool IsPaused
	{
		get;
		set;
	}
	/// <summary>
	/// Saved by SetPausedState when pausing and restored on resume; MutedStateBeforePause does the
	/// same for IsMuted.
	/// </summary>
	private float TimescaleBeforePause = 0;

	/// <summary>
	/// Is Game Muted?
	/// </summary>
	public bool IsMuted
	{
		get;
		set;
	}
	private bool MutedStateBeforePause = false;

	/// <summary>
	/// Do we want to show an Interstitial at a certain point?
	/// </summary>
	public bool InterstitialWanted
	{
		get;
		set;
	}
	public float MaxInterstitialWaitTime = 3f;

	/// <summary>
	/// Are we in "Back Screen" mode?
	/// </summary>
	public bool WasPausedBeforeBackscreen
	{
		get;
		set;
	}
	public bool IsBackscreenOpen
	{
		get;
		set;
	}


	public GameObject JoystickObj;
	public GameObject BreakTilt;
	public GameObject BreakJoystick;
	public GameObject FlyControl;
	public UILabel NewEnvIAPPrice;
	public GameObject InGameCashOverlap;

	// Use this for initialization
	void Awake()
	{
		//Create Singleton Instance
		Instance = (Instance == null) ? this : Instance;

		//Keep Screen Awake
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = true;

	}

	// Use this for initialization
	void Start()
	{
		//Show Menu Screen
		ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);

		//Set Control Method
		SetControlMethod(SaveDataManager.Instance.PlayerSettings.ControlMethod);

		StartCoroutine(CheckPrefs());
	}

	public void SetControlMethod(ControlMethods InMethod)
	{
		SelectedControlMethod = InMethod;
		switch (SelectedControlMethod)
		{
			case ControlMethods.Joystick:
			// Any value other than Tilt falls through to the joystick layout.
			default:
			{
				// set control
				JoystickObj.SetActive(true);
				BreakTilt.SetActive(false);
				BreakJoystick.SetActive(true);
					
			}
			break;

			case ControlMethods.Tilt:
			{
				// set control
				JoystickObj.SetActive(false);
				BreakTilt.SetActive(true);
				BreakJoystick.SetActive(false);

			}
			break;
		}
	}

	public void SetFlyControls(bool flag) {
		FlyControl.SetActive(flag);
	}

	/// <summary>
	/// React on Application Backgrounding
	/// </summary>
	void OnApplicationFocus(bool InFocus)
	{
	}

	// Update is called once per frame
	void Update()
	{
		//Input Handling based on CurrentScreen
		if (Input.GetKeyDown(KeyCode.Escape) && CameraManager.Instance.CurrentCameraMode != CameraManager.CameraMode.Cutscene)
		{
			// Escape, which Unity also reports for the Android back key, is ignored during
			// cutscenes; in a level that isn't paused it opens the pause screen, and otherwise it
			// opens or closes the back screen.
			JarLoader.DoHapticFeedback(1);

			//Pause or Show Backscreen
			if (LevelManager.Instance.IsInLevel == true && IsPaused == false)
			{
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause, true);
				SetPausedState(true);
			}
			else
			{
				ToggleBackscreen();
			}
		}

		//Cheat Code Activator (activate by pressing "U")
		if(Input.GetKeyDown(KeyCode.U))
		{
			ActivateLevelUnlockCheat();
		}
	}

	public void ActivateLevelUnlockCheat()
	{
		LevelManager.Instance.AllLevelsCheatActive = true;
	}

	public void ToggleBackscreen()
	{
		SetBackscreenState(!IsBackscreenOpen);
	}

	public void SetBackscreenState(bool BackscreenState)
	{
		if (IsBackscreenOpen == BackscreenState)
			return;

		IsBackscreenOpen = BackscreenState;
		if (IsBackscreenOpen == true)
		{
			// From the pause screen, opening and closing the back screen leaves the game paused;
			// from live play it pauses on open and resumes on close.
			WasPausedBeforeBackscreen = IsPaused;
			SetPausedState(true);
			ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Backscreen, false);
		}
		else
		{
			SetPausedState(WasPausedBeforeBackscreen);
			ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.Backscreen);
		}
	}

	/// <summary>
	/// Toggle Game Paused State
	/// </summary>
	public void TogglePausedState()
	{
		SetPausedState(!IsPaused);
	}

	/// <summary>
	/// Set Game Paused State
	/// </summary>
	public void SetPausedState(bool PauseState)
	{
		// Without this guard a second pause would save time scale 0 and mute true as the values to
		// restore, leaving the game frozen and silent after resume.
		if (IsPaused == PauseState)
			return;

		IsPaused = PauseState;
		if (IsPaused == true)
		{
			MutedStateBeforePause = IsMuted;
			TimescaleBeforePause = Time.timeScale;
			SetMutedState(true);
			Time.timeScale = 0;
		}
		else
		{
			SetMutedState(MutedStateBeforePause);
			Time.timeScale = TimescaleBeforePause;
		}
	}

	/// <summary>
	/// Set Game Muted State
	/// </summary>
	public void SetMutedState(bool MutedState)
	{
		if (IsMuted == MutedState)
			return;

		IsMuted = MutedState;
		// Sets the mixer's exposed MasterVolume in decibels: -80 is the mixer's floor, heard as
		// silence, and 0 is the unchanged level.
		MainAudioMixer.SetFloat("MasterVolume", ((MutedState == true) ? (-80) : (0)));
	}

	/// <summary>
	/// Opens the More Games Link
	/// </summary>
	public void OpenMoreGamesLink()
	{
		Application.OpenURL(MoreGamesURL);
	}

	/// <summary>
	/// Opens the Rate Link
	/// </summary>
	public void OpenRateLink()
	{
		// Builds the store page address from this app's package identifier.
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}

	internal void CheckPlayerProgress()
	{
	}

	/// <summary>
	/// Disables Ads
	/// </summary>
	public void DisableAds()
	{
		//DestroyBannerAds
		AdMob_Manager.Instance.HideBanner(false);
		// Hides then destroys the banner, drops any interstitial and turns the ad manager off;
		// EnableAds turns it back on and preloads an interstitial.
		AdMob_Manager.Instance.DestroyBanner();

		//DestroyInterstitial
		AdMob_Manager.Instance.CancelInterstitial();
		AdMob_Manager.Instance.DestroyInterstitial();

		//DisableAdMob
		AdMob_Manager.Instance.EnableAdMob = false;
	}

	/// <summary>
	/// Enables Ads
	/// </summary>
	public void EnableAds()
	{
		//Enable Ads
		AdMob_Manager.Instance.EnableAdMob = true;

		//Load Interstitial
		AdMob_Manager.Instance.LoadInterstitial(false, false);
	}

	#region In-App Billing

	void OnEnable()
	{
		// Subscribed here and removed in OnDisable as a pair, so a disabled manager gets no
		// purchase callbacks and the static events hold no reference to it.
		GoogleIABAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed += OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled += OnPurchaseCancelled;
	}
	void OnDisable()
	{
		GoogleIABAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed -= OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
	}

	public void OnPurchaseCompleted(GoogleIABReceipt Receipt)
	{
		IABInventory Connection = IAB_Manager.Instance.GetItem(Receipt.sku);

		// Each coin pack, the environment and the fuel item also grant unlimited fuel and ad
		// removal; coins are 5000, 35000 or 100000, and progress is saved before ads are shut
		// down.
		switch (Receipt.sku)
		{
			case IABSKU.SmallCoins:
				{
					SaveDataManager.Instance.PlayerProgress.TotalCoins += 5000;
					SaveDataManager.Instance.PlayerProgress.IsUnlimFuel= true;
					SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
					SaveDataManager.Instance.SaveData();
					DisableAds();
				}
			break;

			case IABSKU.MidCoins:
				{
					SaveDataManager.Instance.PlayerProgress.TotalCoins += 35000;
					SaveDataManager.Instance.PlayerProgress.IsUnlimFuel = true;
					SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
					SaveDataManager.Instance.SaveData();
					DisableAds();
				}
			break;

			case IABSKU.LargeCoins:
				{
					SaveDataManager.Instance.PlayerProgress.TotalCoins += 100000;
					SaveDataManager.Instance.PlayerProgress.IsUnlimFuel = true;
					SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
					SaveDataManager.Instance.SaveData();
					DisableAds();
				}
				break;

			case IABSKU.RemoveAdverts:
			{
				SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
				SaveDataManager.Instance.SaveData();
				DisableAds();
			}
			break;

			case IABSKU.NewEnvironment:
				{
					SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv = true;
					SaveDataManager.Instance.PlayerProgress.IsUnlimFuel = true;
					SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
					SaveDataManager.Instance.SaveData();
					DisableAds();
				}
			break;

			case IABSKU.UnlimitedFuel:
				{
					SaveDataManager.Instance.PlayerProgress.IsUnlimFuel = true;
					SaveDataManager.Instance.PlayerProgress.IsAdsDisabled = true;
					SaveDataManager.Instance.SaveData();
					DisableAds();
				}
			break;

			default:
			{

				// Any id not handled above lands here: the player sees an error message and the id
				// is logged as an analytics event.
				MessagePopupManager.Instance.ShowMessage("Invalid Purchase!", "Something went wrong and the item you purchased does not exist! Please request a refund via Google Play!");
				GoogleAnalytics.Instance.LogEvent("Purchases", "Error (user was charged)", Receipt.sku, 0);
			}
			break;
		}
	}

	IEnumerator CheckPrefs()
	{
		// Runs before the wait below, hiding the buy button for each car whose unlocked flag is
		// set; car index i matches BuyButtons[i].
		for (int i=0; i < SaveDataManager.Instance.PlayerProgress.IsUnlockedCar.Length; i++) {
			if (SaveDataManager.Instance.PlayerProgress.IsUnlockedCar [i]) {
				VehicleManager.Instance.BuyButtons [i].SetActive (false);
			}
		}

		//Wait for Prefs to be loaded
		yield return new WaitUntil(() =>
		{
			// Checked every frame until saved data has loaded and the ad manager exists.
			return SaveDataManager.Instance != null && SaveDataManager.Instance.LoadIsComplete == true && AdMob_Manager.Instance != null;
		});

		//Handle GDPR
		if (SaveDataManager.Instance.PlayerProgress.IsAdsDisabled == true)
		{
			//Destroy BannerAds
			DisableAds();
		}
		else if (SaveDataManager.Instance.PlayerAnalytics.HasAgreeGDPR == false)
		{
			//Destroy Banner
			AdMob_Manager.Instance.HideBanner(false);
			// With neither ad removal nor stored consent, the banner is removed and the data
			// protection screen shown; bought ad removal skips this prompt.
			AdMob_Manager.Instance.DestroyBanner();
         
			//Show Data Protection Screen
			ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.DataProtection, true);
		}

		//Force Instance to Create itself
		GoogleIAB.Instance();

		//Load IAB Prices
		IAB_Manager.Instance.UpdateIABPrices();
	}

	public void OnPurchaseFailed(string ProductId, string Error)
	{
		MessagePopupManager.Instance.ShowMessage("Purchase Failed!", Error);
	}

	public void OnPurchaseCancelled(string ProductId)
	{
		MessagePopupManager.Instance.ShowMessage("Purchase Cancelled!", "You cancelled the purchase!");
	}

	#endregion

	public void UpdateTimeLabel(UILabel TimerLabel, float Timer)
	{
		// Example: 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05; the fraction is
		// dropped, not rounded.
		int minutes = Mathf.FloorToInt(Timer / 60);
		int seconds = Mathf.FloorToInt(Timer % 60);
		TimerLabel.text = minutes.ToString("00") + ":" + seconds.ToString("00");
	}



	/// <summary>
	/// Checks Requirements for buying New Environment
	/// </summary>
	public void UnlockNewEnv()
	{
		
		// Spends 50000 coins when the balance covers it, so 60000 becomes 10000 and the flag is
		// saved; below that only the message appears.
		if(SaveDataManager.Instance.PlayerProgress.TotalCoins >= 50000) {
			SaveDataManager.Instance.PlayerProgress.TotalCoins -= 50000;
			SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv = true;
			SaveDataManager.Instance.SaveData ();
			VehicleManager.Instance.UpdateCoinsLabel ();
		}else{
			MessagePopupManager.Instance.ShowMessage(string.Empty, "Not enough coins");
		}

	}

	public void UpdateEnvPrice()
	{
	}
}
