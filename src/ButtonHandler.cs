/*
 * Turns UI input on a button into one game action chosen in the inspector. The input callbacks
 * OnClick, OnPress and OnDoubleClick, plus Update, each check ButtonEventType and, on a match,
 * call CallEvent. CallEvent switches on ButtonActionType and hands the work to singleton managers
 * for screens, levels, vehicles, purchases and settings, then plays haptic feedback. IsPressDown
 * is shared state: OnPress writes it, and both Update and the turn actions read it. The siren
 * actions rewrite ButtonActionType, so one button steps through several actions on repeated
 * presses.
 */
using UnityEngine;

public class ButtonHandler : MonoBehaviour
{
	/// <summary>
	/// The action CallEvent runs. Unity stores enum fields by their integer value, so inserting or
	/// reordering members here changes what buttons already set up in scenes do.
	/// </summary>
	public enum ButtonType
	{
		GoLevelSelect = 0,
		GoMainMenu,
		MoreGames,
		GoBrief,

		DebugMissionAccept,
		NextCameraAngle,
		ToggleWings,
		ToggleJetEngines,
		RetryMission,
		PauseLevel,
		ToggleSirenStinger,
		PauseGame,
		UnPauseGame,
		NextLevel,
		SkipLevel,
		LevelComingSoon,
		PopupMessageYesButton,
		PopupMessageNoButton,
		FlipVehicle,
		PlayFreeFlight,
		BackscreenQuit,
		BackscreenResume,
		BackscreenRate,
		LevelLocked,
		FireMissile,
		FireBullet,
		ToggleSirenWail,
		ToggleSirenYelp,
		ToggleSirenOff,
		EndMission,
		SelectJoystickControls,
		SelectTiltControls,
		ChangeControls,
		DoRefuel,
		PlayFootballLevel,
		SelectVehicle1,
		SelectVehicle2,
		SelectVehicle3,
		BuyVehicle2,
		BuyVehicle3,
		GoGarage,
		PlayRace,
		PlayTimedRace,
		BuySmallCash,
		BuyMediumCash,
		BuyLargeCash,
		BuyDisAds,
		BuyEnvIAP,
		BuyUnlimFuel,
		GoShop,
		GDPRAccept,
		GDPRManage,
		GDPRChangeCheck,
		CloseGarage,
		TurnLeft,
		TurnRight,
		PlayBigCity,
		PlayUrbanIsland,
		BuyEnvCoins,
		PurchaseMethod,
		ClosePurchaseMethod
	}

	/// <summary>
	/// Selects which input callback is allowed to trigger CallEvent.
	/// </summary>
	public enum EventType
	{
		OnClick = 0,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnUpdateWhilePressed,
	}
	
	public EventType ButtonEventType;
	public ButtonType ButtonActionType;
	/// <summary>
	/// When false, CallEvent still runs its action but skips the haptic pulse.
	/// </summary>
	public bool DoHapticFeedback = true;

	/// <summary>
	/// True between a press and its release; OnUpdateWhilePressed and the TurnLeft/TurnRight
	/// actions depend on it.
	/// </summary>
	private bool IsPressDown;

	private bool isAICarsInstantiated;

	/// <summary>
	/// Update does not run while the object is disabled, and a release may not be delivered then,
	/// so a stale true would keep firing OnUpdateWhilePressed actions once the object is enabled
	/// again.
	/// </summary>
	private void OnDisable()
	{
		// Just to be sure IsPressDown is not lost when the gameobject is deactivated
		IsPressDown = false;
	}

	private void OnClick()
	{
		if (ButtonEventType == EventType.OnClick)
			CallEvent();
	}

	private void OnPress(bool IsDown)
	{
		// The state is stored before dispatch so that CallEvent sees the current value: on release
		// with OnRelease, TurnLeft reads false and sends axis 0.
		IsPressDown = IsDown;
		if (ButtonEventType == EventType.OnPress && IsDown)
			CallEvent();
		else if (ButtonEventType == EventType.OnRelease && !IsDown)
			CallEvent();
	}

	private void OnDoubleClick()
	{
		if (ButtonEventType == EventType.OnDoubleClick)
			CallEvent();
	}

	private void Update()
	{
		// Runs the action on every frame while the button is held, not just once per press.
		if (ButtonEventType == EventType.OnUpdateWhilePressed && IsPressDown)
			CallEvent();
	}

	// Use this to call the action manual
	public void CallEvent()
	{
		bool PlayHapticFeedback = true;

		switch (ButtonActionType)
		{
			// Each case below calls into the managers in the order shown; the ordering of screen
			// changes and pause changes is kept as written.
			case ButtonType.GoLevelSelect:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.LevelSelect);
				break;
			case ButtonType.GoMainMenu:
				LevelManager.Instance.LevelQuit();
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu);
				break;
			case ButtonType.MoreGames:
				GameManager.Instance.OpenMoreGamesLink();
				break;
			case ButtonType.GoBrief:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Brief);
				// The brief only works if a LevelButtonData sits on the same object; otherwise
				// GetComponent returns null and reading LevelID throws.
				LevelButtonData levelData = GetComponent<LevelButtonData>();
				LevelManager.Instance.MarkSelectedLevel(levelData.LevelID);
				GameManager.Instance.InterstitialWanted = true;
				GameManager.Instance.SetPausedState(true);
				break;
			case ButtonType.DebugMissionAccept:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
				GameManager.Instance.SetPausedState(false);
				break;
			case ButtonType.NextCameraAngle:
				CameraManager.Instance.NextCameraAngle();
				break;
			case ButtonType.ToggleWings:
				LevelManager.Instance.PlayerFlightHandler.WingHandler.ToggleWingState();
				break;
			case ButtonType.ToggleJetEngines:
				LevelManager.Instance.PlayerFlightHandler.WingHandler.ToggleJetEngineState(LevelManager.Instance.PlayerFlightHandler.NitroLoop);
				break;
			case ButtonType.RetryMission:
				LevelManager.Instance.RestartLevel();
				break;
			case ButtonType.PauseLevel:
				GameManager.Instance.TogglePausedState();
				break;
			// Each press applies the current siren and then rewrites ButtonActionType, so presses
			// cycle Stinger, Wail, Yelp, None, Stinger. The new value stays on this component
			// between presses.
			case ButtonType.ToggleSirenStinger:
				LevelManager.Instance.ChangeSirenType(LevelManager.SirenTypes.Stinger);
				ButtonActionType = ButtonType.ToggleSirenWail;
				break;
			case ButtonType.ToggleSirenWail:
				LevelManager.Instance.ChangeSirenType(LevelManager.SirenTypes.Wail);
				ButtonActionType = ButtonType.ToggleSirenYelp;
				break;
			case ButtonType.ToggleSirenYelp:
				LevelManager.Instance.ChangeSirenType(LevelManager.SirenTypes.Yelp);
				ButtonActionType = ButtonType.ToggleSirenOff;
				break;
			case ButtonType.ToggleSirenOff:
				LevelManager.Instance.ChangeSirenType(LevelManager.SirenTypes.None);
				ButtonActionType = ButtonType.ToggleSirenStinger;
				break;
			case ButtonType.PauseGame:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause);
				GameManager.Instance.SetPausedState(true);
				break;
			// The accelerometer calibration is reset before the game is unpaused.
			case ButtonType.UnPauseGame:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
				AccelerometerManager.Instance.SetCalibrationAngle();
				GameManager.Instance.SetPausedState(false);
				break;
			case ButtonType.NextLevel:
				LevelManager.Instance.PlayNextLevel();
				break;
			case ButtonType.SkipLevel:
				LevelManager.Instance.SkipLevel();
				break;
			case ButtonType.LevelComingSoon:
				MessagePopupManager.Instance.ShowMessage("Coming soon!", "These levels aren't available yet! Check back for future updates including more levels!\n\n[b][FF4444]Have level ideas?[-][/b] Leave us feedback on Google Play and we'll consider them in future updates!");
				break;
			case ButtonType.LevelLocked:
				MessagePopupManager.Instance.ShowMessage("Mission locked!", "Need to complete all the previous missions!\n\n[b][FF4444]Stuck on a mission?[-][/b] Keep trying and you'll eventually be asked if you want to skip it!");
				break;
			case ButtonType.PopupMessageYesButton:
				MessagePopupManager.Instance.OnYesClick();
				break;
			case ButtonType.PopupMessageNoButton:
				MessagePopupManager.Instance.OnNoClick();
				break;
			case ButtonType.FlipVehicle:
				LevelManager.Instance.PlayerFlightHandler.FlipVehicle();
				LevelManager.Instance.PlayerFlightHandler.SelfVehicleDamage.Repair();
				break;
			// The mode is set first; a player without the new environment goes straight into map
			// 0, and anyone else is sent to MapSelect, where PlayBigCity or PlayUrbanIsland picks
			// the map for this mode.
			case ButtonType.PlayFreeFlight:
				{
					GameManager.Instance.InterstitialWanted = true;
					LevelManager.Instance.SetupMode(VehicleManager.GameModes.FreeFlight);

					if (!SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv) {
						LevelManager.Instance.SetupMap(0);
						LevelManager.Instance.SetupLevel ();
					} 
					else {
						ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.MapSelect);
					}
					

				}
				break;
			// Football always uses map 0, whether or not the new environment is unlocked.
			case ButtonType.PlayFootballLevel:
				{
					GameManager.Instance.InterstitialWanted = true;
					LevelManager.Instance.SetupMode(VehicleManager.GameModes.Football);
					LevelManager.Instance.SetupMap(0);
					LevelManager.Instance.SetupLevel();
				}
				break;
			case ButtonType.PlayRace:
				LevelManager.Instance.SetupMode(VehicleManager.GameModes.Race);

				GameManager.Instance.InterstitialWanted = true;
				if (!SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv)
				{
					LevelManager.Instance.SetupMap(0);
					LevelManager.Instance.SetupLevel();
				}
				else
				{
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.MapSelect);
				}
				
				break;
			case ButtonType.PlayTimedRace:
				{
					GameManager.Instance.InterstitialWanted = true;
					LevelManager.Instance.SetupMode(VehicleManager.GameModes.TimedRace);
					if (!SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv) {
						LevelManager.Instance.SetupMap(0);
						LevelManager.Instance.SetupLevel ();
					} 
					else {
						ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.MapSelect);
					}
				}
				break;
			// No mode is set here; the mode chosen earlier by a Play button on the way to
			// MapSelect is used. BigCity is map 0 and UrbanIsland is map 1.
			case ButtonType.PlayBigCity:
				{
					LevelManager.Instance.SetupMap(0);
					LevelManager.Instance.SetupLevel();
				}
				break;
			case ButtonType.PlayUrbanIsland:
				{
					LevelManager.Instance.SetupMap(1);
					LevelManager.Instance.SetupLevel();
				}
				break;
			case ButtonType.BackscreenQuit:
				Application.Quit();
				break;
			case ButtonType.BackscreenResume:
				{
					GameManager.Instance.SetBackscreenState(false);
				}
				break;
			case ButtonType.BackscreenRate:
				{
					GameManager.Instance.OpenRateLink();
				}
				break;
			case ButtonType.FireMissile:
				WeaponManager.Instance.FireMissile();
				break;
			case ButtonType.FireBullet:
				WeaponManager.Instance.FireBullet();
				break;
			case ButtonType.DoRefuel:
				RefuelingButton.Instance.RefuelButtonClick();
				break;
			case ButtonType.EndMission:
				LevelManager.Instance.LevelComplete(LevelManager.CompleteReasons.SuspectDestroyed);
				break;
			case ButtonType.SelectVehicle1:
				VehicleManager.Instance.ChangeVehicle(0);
				break;
			case ButtonType.SelectVehicle2:
				VehicleManager.Instance.ChangeVehicle(1);
				break;
			case ButtonType.SelectVehicle3:
				VehicleManager.Instance.ChangeVehicle(2);
				break;
			case ButtonType.BuyVehicle2:
				VehicleManager.Instance.BuyVehicle(1);
				break;
			case ButtonType.BuyVehicle3:
				VehicleManager.Instance.BuyVehicle(2);
				break;
			// If the environment is already owned, only a message is shown. Otherwise the coin
			// label is refreshed and the overlay is shown when coins are short, e.g. 49999 coins
			// shows it and 50000 hides it.
			case ButtonType.PurchaseMethod:
				if(SaveDataManager.Instance.PlayerProgress.IsUnlockedNewEnv)
				{
					//Already have unlocked maps
					MessagePopupManager.Instance.ShowMessage(string.Empty, "It has already been bought.");
				}
				else
				{
					VehicleManager.Instance.UpdateCoinsLabel();
					if(SaveDataManager.Instance.PlayerProgress.TotalCoins >= 50000)
					{
						GameManager.Instance.InGameCashOverlap.SetActive(false);
					}
					else
					{
						GameManager.Instance.InGameCashOverlap.SetActive(true);
					}
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.PurchaseMethod, false);
				}
				break;
			// The choice is applied, marked as made and saved right away. Outside a level this
			// starts the level, and inside one it returns to the pause screen.
			case ButtonType.SelectJoystickControls:
				{
					GameManager.Instance.SetControlMethod(GameManager.ControlMethods.Joystick);

					SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls = true;

					SaveDataManager.Instance.PlayerSettings.ControlMethod = GameManager.ControlMethods.Joystick;
					SaveDataManager.Instance.SaveData();

					if (!LevelManager.Instance.IsInLevel)
					{
						LevelManager.Instance.SetupLevel();
					}
					else
					{
						ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause);
					}
				}
				break;
			case ButtonType.SelectTiltControls:
				{
					GameManager.Instance.SetControlMethod(GameManager.ControlMethods.Tilt);

					SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls = true;

					SaveDataManager.Instance.PlayerSettings.ControlMethod = GameManager.ControlMethods.Tilt;
					SaveDataManager.Instance.SaveData();

					if (!LevelManager.Instance.IsInLevel)
					{
						LevelManager.Instance.SetupLevel();
					}
					else
					{
						ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause);
					}
				}
				break;
			case ButtonType.ChangeControls:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ControlSelect);
				break;
			// The game is paused only while inside a level; CloseGarage unpauses under the same
			// check, so the two stay paired.
			case ButtonType.GoGarage:
				VehicleManager.Instance.UpdateCoinsLabel();
				if (LevelManager.Instance.IsInLevel)
				{
					GameManager.Instance.SetPausedState(true);
				}
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Garage, false);
				break;
			case ButtonType.CloseGarage:
				// Are we in the level instance?
				if (LevelManager.Instance.IsInLevel)
				{
					GameManager.Instance.SetPausedState(false);
				}
				ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.Garage);
				break;
			case ButtonType.ClosePurchaseMethod:
				ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.PurchaseMethod);
				break;
			case ButtonType.GoShop:
				VehicleManager.Instance.UpdateCoinsLabel();
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Shop);
				break;
			// The cash, ads, environment and fuel purchases use fixed ItemList positions 0 to 5,
			// so the order of IAB_Manager's ItemList must match these cases.
			case ButtonType.BuySmallCash:
				IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[0].ProductID);
				break;
			case ButtonType.BuyMediumCash:
				IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[1].ProductID);
				break;
			case ButtonType.BuyLargeCash:
				IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[2].ProductID);
				break;
			case ButtonType.BuyDisAds:
				// Disabling ads is bought only once; after that the button just shows a message.
				if(!SaveDataManager.Instance.PlayerProgress.IsAdsDisabled)
				{
					IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[3].ProductID);
				}
				else
				{
					//Already have remove ads
					MessagePopupManager.Instance.ShowMessage(string.Empty, "It has already been bought.");
				}
				break;
			// The purchase-method screen is hidden before the store purchase starts; BuyEnvCoins
			// hides it the same way before unlocking with coins.
			case ButtonType.BuyEnvIAP:
				ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.PurchaseMethod);
				IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[4].ProductID);
				break;
			case ButtonType.BuyEnvCoins:
				ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.PurchaseMethod);
				GameManager.Instance.UnlockNewEnv();
				break;
			case ButtonType.BuyUnlimFuel:
				// Unlimited fuel is bought only once, using the same guard as the ads purchase.
				if(!SaveDataManager.Instance.PlayerProgress.IsUnlimFuel)
				{
					IAB_Manager.Instance.PurchaseItem(IAB_Manager.Instance.ItemList[5].ProductID);
				}
				else
				{
					//Already have unlimit fuel
					MessagePopupManager.Instance.ShowMessage(string.Empty, "It has already been bought.");
				}
				break;
			case ButtonType.GDPRAccept:
				{
					// Agreement is saved only when the GDPR toggle is set, but the menu opens in
					// either case.
					if (GDPRManager.Instance.Agree)
					{
						SaveDataManager.Instance.PlayerAnalytics.HasAgreeGDPR = true;
						SaveDataManager.Instance.SaveData();
					}

					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu);
				}
				break;
			case ButtonType.GDPRManage:
				GDPRManager.Instance.ShowPreferenses();
				break;
			case ButtonType.GDPRChangeCheck:
				GDPRManager.Instance.ChangeCheck();
				break;
			case ButtonType.TurnLeft:
				// Held down it turns the car, let go (OnRelease) it stops; a positive axis lowers the heading.
				LevelManager.Instance.PlayerFlightHandler.SetRotareAxis(IsPressDown ? 1 : 0);
				break;
			// Mirrors TurnLeft with the opposite sign: -1 while held, 0 once released.
			case ButtonType.TurnRight:
				LevelManager.Instance.PlayerFlightHandler.SetRotareAxis(IsPressDown ? -1 : 0);
				break;
			default:
				// An unmatched action plays no haptics and only logs.
				PlayHapticFeedback = false;
				Debug.Log("Unknown button action!");
				break;
		}

		// Haptics need both a matched action and DoHapticFeedback.
		if (PlayHapticFeedback && DoHapticFeedback)
			JarLoader.DoHapticFeedback(1);
	}
}
