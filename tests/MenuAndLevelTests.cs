/*
 * Drives the game end to end through the Play base's text commands (click, key, tilt, touch, wait,
 * show). Each test checks the view text that Run returns, mainly its screens, labels and log
 * lines, together with the singletons' state and the save file on disk. Start(false) leaves the
 * consent screen up, as the first test shows, while Start() leaves the menu up, as the overlay
 * theory shows. Restart relaunches on the same SaveFolder, so a test can change or save state,
 * relaunch and check what was loaded. The tests before the rules comment follow whole user flows;
 * those after it pin single behaviours, four of them as theories.
 */
using Example;
using UnityEngine;
using static ScreenManager.ScreenType;

/// <summary>
/// Launch, consent, controls, starting and ending levels, pause and back screen, level select,
/// links, saves, the cheat and ads; then the rules under them.
/// </summary>
public class MenuAndLevelTests : Play
{
	static SaveDataManager Save => SaveDataManager.Instance;
	static GameManager Manager => GameManager.Instance;
	static AdMob_Manager Ads => AdMob_Manager.Instance;
	/// <summary>
	/// Reads the mixer's exposed MasterVolume; if GetFloat finds no such parameter the value is 0.
	/// The asserts treat -80 as muted and 0 as full volume: pausing reads -80 and unpausing reads
	/// 0.
	/// </summary>
	static float Volume => Manager.MainAudioMixer.GetFloat("MasterVolume", out float V) ? V : 0;
	/// <summary>
	/// The save is matched as raw JSON text, so asserts such as "ControlMethod":1 depend on fields
	/// written without spaces and on enums written as numbers. Choosing tilt saves 1 and choosing
	/// joystick saves 0.
	/// </summary>
	string Saved => File.ReadAllText(Path.Combine(SaveFolder, "save.json"));

	/// <summary>Launches again on the same save folder.</summary>
	string Restart()
	{
		// A new Commands on the same SaveFolder acts as a relaunch: whatever the last run saved is
		// what it loads. The view from its first show is returned.
		Game = new Commands(SaveFolder);
		return Run("show");
	}

	[Fact]
	public void LaunchShowsConsentFirstThenTheMenuWithMusicPricesAndSavedControls()
	{
		Assert.Contains("screens: DataProtection\n", Start(false));
		Assert.True(SoundManager.Instance.Sounds[(int)SoundManager.SoundList.MenuMusic].isPlaying);
		Assert.Contains("BuySmallCashPrice: £0.99", Run("click GDPRAccept", "click GoShop"));
		// The tilt choice is written straight into the save and the game relaunched, so the assert
		// on SelectedControlMethod and the hidden joystick checks that saved controls are applied
		// at launch. Consent was accepted, so the relaunch opens on the menu.
		Save.PlayerSettings.ControlMethod = GameManager.ControlMethods.Tilt;
		Save.SaveData();
		Assert.Contains("screens: Menu\n", Restart());
		Assert.Equal(GameManager.ControlMethods.Tilt, Manager.SelectedControlMethod);
		Assert.False(Manager.JoystickObj.activeSelf);
	}

	[Fact]
	public void ConsentSwapsTextsShowsPreferencesAndSavesAgreement()
	{
		Start(false);
		Assert.Contains("ManageLabel: CLOSE / PREFERENCES", Run("click GDPRManage"));
		// With preferences open, unticking the check swaps the accept label to decline, shows a
		// preference message, hides the tick and turns the background dark red (132, 0, 0).
		// Ticking again and closing restores the labels and the tick.
		string View = Run("click GDPRChangeCheck");
		Assert.Contains("AcceptLabel: DECLINE & CONTINUE / UNPERSONALISED", View);
		Assert.Contains("PrefLabel: Oh no!", View);
		Assert.False(GDPRManager.Instance.Check.activeSelf);
		Assert.Equal(new Color32(132, 0, 0, 255), GDPRManager.Instance.PrefBackground.color);
		View = Run("click GDPRChangeCheck", "click GDPRManage");
		Assert.Contains("AcceptLabel: AGREE & CONTINUE / PERSONALISED", View);
		Assert.Contains("ManageLabel: MANAGE / PREFERENCES", View);
		Assert.DoesNotContain("PrefLabel", View);
		Assert.True(GDPRManager.Instance.Check.activeSelf);
		Assert.Contains("screens: Menu\n", Run("click GDPRAccept"));
		Assert.Contains("\"HasAgreeGDPR\":true", Saved);
	}

	[Fact]
	public void FirstPlayAsksForControlsAndPauseChangesThem()
	{
		Start();
		// A first play asks for controls before loading. Later plays in the same session skip this
		// screen, as the map test shows.
		Assert.Contains("screens: ControlSelect\n", Run("click PlayRace"));
		Assert.Contains("screens: Loading\n", Run("click SelectTiltControls"));
		Assert.Contains("\"ControlMethod\":1", Saved);
		Assert.True(Manager.BreakTilt.activeSelf);
		Assert.False(Manager.JoystickObj.activeSelf);
		Assert.Contains("screens: Ingame\n", Run("wait 2"));
		Assert.Contains("screens: ControlSelect\n", Run("tilt 0.4 0.3 0", "click PauseGame", "click ChangeControls"));
		Assert.Contains("screens: Pause\n", Run("click SelectJoystickControls"));
		Assert.Contains("\"ControlMethod\":0", Saved);
		Assert.True(Manager.JoystickObj.activeSelf);
		Assert.False(Manager.BreakTilt.activeSelf);
		// The stick shows centred: the tilt of before no longer steers.
		Run("click UnPauseGame", "tilt 0 0 0", "wait 1");
		Assert.Equal(0, InputManager.Instance.GetAxis("Horizontal"));
		Assert.Equal(0, InputManager.Instance.GetAxis("Vertical"));
	}

	[Fact]
	public void FreeFlightLoadsTheCityWithTrafficThenTheGameScreen()
	{
		Start();
		// Spawn point 0 of map 0 is moved before loading, and the view then reports the player at
		// exactly that point.
		LevelManager.Instance.LevelData2[0].PlayerSpawnTransform[0].position = new Vector3(10, 0, 20);
		string View = Run("click PlayFreeFlight", "click SelectJoystickControls");
		Assert.Contains("screens: Loading\n", View);
		Assert.Contains("traffic 150", View);
		View = Run("wait 2");
		Assert.Contains("screens: Ingame\n", View);
		Assert.Contains("player at (10.00, 0.00, 20.00)", View);
		Assert.Contains("camera Ingame", View);
		Assert.Contains("MissileAmmo: ∞", View);
		Assert.Contains("Speed: Speed: 0 mph", View);
		Assert.Contains("Altitude: Altitude: 0 ft", View);
		Assert.True(LevelManager.Instance.Maps[0].activeSelf);
		// The traffic drives along its lanes (they run along x), a retry keeps it and the menu clears it.
		GameObject Car = Host.Objects.First(Go => Go.GetComponent<AICarHandler>() != null && Go.activeSelf);
		Vector3 Before = Car.transform.position;
		Run("wait 1");
		// One second of play must carry the car more than 10 units along x, while z holds to 2
		// decimal places.
		Assert.True(Car.transform.position.x - Before.x > 10);
		Assert.Equal(Before.z, Car.transform.position.z, 2);
		Assert.Contains("traffic 150", Run("click PauseGame", "click RetryMission", "wait 2"));
		// Assert.True(Car) uses the object's bool conversion, which in Unity turns false once the
		// object is destroyed. So the retry keeps the same car, and the main menu removes it, as
		// traffic 0 also shows.
		Assert.True(Car);
		Assert.Contains("traffic 0", Run("click PauseGame", "click GoMainMenu"));
		Assert.False(Car);
	}

	[Fact]
	public void NewEnvironmentLetsEachModeChooseItsMap()
	{
		Start();
		Save.PlayerProgress.IsUnlockedNewEnv = true;
		// With the new environment unlocked, choosing a mode goes to MapSelect before the control
		// screen.
		Assert.Contains("screens: MapSelect\n", Run("click PlayRace"));
		Run("click PlayBigCity", "click SelectJoystickControls", "wait 2");
		Assert.True(LevelManager.Instance.Maps[0].activeSelf);
		Assert.Contains("screens: MapSelect\n", Run("click PauseGame", "click GoMainMenu", "click PlayTimedRace"));
		// Controls were chosen above in this session, so the map pick alone loads the level, and
		// Maps[1] replaces Maps[0].
		Run("click PlayUrbanIsland", "wait 2");
		Assert.True(LevelManager.Instance.Maps[1].activeSelf);
		Assert.False(LevelManager.Instance.Maps[0].activeSelf);
		Assert.Contains("screens: MapSelect\n", Run("click PauseGame", "click GoMainMenu", "click PlayFreeFlight"));
		// Free flight on the island spawns 50 cars, against 150 on the big city.
		Assert.Contains("traffic 50", Run("click PlayUrbanIsland"));
	}

	[Fact]
	public void PauseStopsTimeAndSoundAndEscapeOpensTheBackScreenOutsideLevels()
	{
		Start();
		Level("PlayFreeFlight");
		Assert.Contains("screens: Pause\n", Run("click PauseGame"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(-80, Volume);
		Assert.Contains("screens: Ingame\n", Run("click UnPauseGame"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Volume);
		// PauseLevel toggles the time scale only: two clicks bring it back to 1, and no screen
		// change is asserted.
		Run("click PauseLevel");
		Assert.Equal(0, Time.timeScale);
		Run("click PauseLevel");
		Assert.Equal(1, Time.timeScale);
		// Inside a level Escape opens Pause; on the menu it opens the back screen over the menu
		// and stops time.
		Assert.Contains("screens: Pause\n", Run("key Escape"));
		Assert.Contains("screens: Menu, Backscreen\n", Run("click GoMainMenu", "key Escape"));
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("screens: Menu\n", Run("click BackscreenResume"));
		Assert.Equal(1, Time.timeScale);
		Assert.Contains("log: Quit", Run("key Escape", "click BackscreenQuit"));
		Assert.True(Game.Quit);
	}

	[Fact]
	public void LevelEndsAreShownCountedAndSaved()
	{
		Start();
		Level("PlayFreeFlight");
		// The retry counts one retry; touching Water0 then fails the level with the drowning
		// title.
		Assert.Contains("screens: Loading\n", Run("click PauseGame", "click RetryMission"));
		string View = Run("wait 2", "touch Water0");
		Assert.Contains("screens: Fail\n", View);
		Assert.Contains("FailTitle: You drowned", View);
		Assert.Contains("screens: LevelSelect\n", Run("click SkipLevel"));
		Assert.Contains("screens: Menu\n", Run("click GoMainMenu"));
		Level("PlayFreeFlight");
		// No level of the example's modes shows the end button; it is shown as a mission would.
		LevelManager.Instance.MissionEndButton.SetActive(true);
		Assert.Contains("screens: Pass\n", Run("click EndMission"));
		View = Run("click NextLevel");
		Assert.Contains("screens: LevelSelect\n", View);
		Assert.Contains("player not in the world", View);
		// Retry, fail, skip and pass each happened once above. The fragment also fixes the order
		// in which the four counters are written.
		Assert.Contains("\"TotalSkipped\":1,\"TotalRetries\":1,\"TotalCompleted\":1,\"TotalFailed\":1", Saved);
	}

	[Fact]
	public void LevelSelectShowsBriefAndMessagesAndPopupsAnswerYesOrNo()
	{
		Start();
		Run("click GoLevelSelect");
		// A locked level gives the one-button popup: only Yes is shown, labelled Ok, and clicking
		// it closes the popup.
		string View = Run("click LevelLocked");
		Assert.Contains("PopupTitle: Mission locked!", View);
		Assert.Contains("YesLabel: Ok", View);
		Assert.DoesNotContain("PopupMessageNoButton", View);
		Assert.DoesNotContain("PopupTitle", Run("click PopupMessageYesButton"));
		Assert.Contains("PopupTitle: Coming soon!", Run("click LevelComingSoon"));
		Assert.Contains("screens: Brief\n", Run("click PopupMessageYesButton", "click GoBrief"));
		// The brief stops time until the mission is accepted.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("screens: Ingame\n", Run("click DebugMissionAccept"));
		Assert.Equal(1, Time.timeScale);
		// The two-button form: No only closes, Yes closes and runs its action.
		View = Run("click GoGarage", "click BuyVehicle2");
		Assert.Contains("NoLabel: Ok", View);
		Assert.Contains("YesLabel: Buy more coins", View);
		View = Run("click PopupMessageNoButton");
		Assert.DoesNotContain("PopupMessage", View);
		Assert.True(Shown(Garage));
		// BuyVehicle2 opens the same popup again, and this time its Yes leads to the shop.
		Assert.Contains("screens: Shop\n", Run("click BuyVehicle2", "click PopupMessageYesButton"));
	}

	[Fact]
	public void LinksOpenTheStorePages()
	{
		Start();
		// Application.OpenURL is reported to the host as an OpenURL log line, which is how both
		// links are read from the view.
		Assert.Contains("log: OpenURL https://play.google.com/store/apps/developer?id=Example+Studio", Run("click MoreGames"));
		Assert.Contains("log: OpenURL https://play.google.com/store/apps/details?id=com.example.flyingpolicecar", Run("key Escape", "click BackscreenRate"));
	}

	[Fact]
	public void ProgressAnalyticsAndSettingsOutliveARestart()
	{
		Start();
		// Choosing tilt and retrying once leaves one retry and the tilt setting to be saved. The
		// LargeCoins receipt then adds coins before the relaunch.
		Run("click PlayFreeFlight", "click SelectTiltControls", "wait 2", "click PauseGame", "click RetryMission");
		Manager.OnPurchaseCompleted(new GoogleIABReceipt { sku = IABSKU.LargeCoins });
		Assert.Contains("screens: Menu\n", Restart());
		// After the relaunch the joystick stays hidden because tilt was kept, and the garage shows
		// 100000 coins. Playing again goes straight to Loading because the control choice
		// survived, and the retry count is still 1 after that new start.
		Assert.False(Manager.JoystickObj.activeSelf);
		Assert.Contains("GarageCoins: Coins: 100000", Run("click GoGarage"));
		Assert.Contains("screens: Loading\n", Run("click CloseGarage", "click PlayFreeFlight"));
		Assert.Equal(1, Save.PlayerAnalytics.TotalRetries);
	}

	[Fact]
	public void KeyUUnlocksAllLevels()
	{
		Start();
		Assert.False(LevelManager.Instance.AllLevelsCheatActive);
		Run("key U");
		Assert.True(LevelManager.Instance.AllLevelsCheatActive);
	}

	[Fact]
	public void AdsWaitForTheInterstitialHideTheBannerInLevelsAndTurnOffOnPurchase()
	{
		// These lines are expected whenever ads have been turned off: the banner is hidden and
		// destroyed, then the interstitial is cancelled and destroyed, in this order.
		const string AdsOff = "log: AdMob HideBanner(False)\nlog: AdMob DestroyBanner\nlog: AdMob CancelInterstitial\nlog: AdMob DestroyInterstitial\n";
		Start();
		// With ads on, the first view after a relaunch logs no AdMob call.
		Assert.DoesNotContain("AdMob", Restart());
		// A slow network: the loader waits for the ad up to its limit.
		Ads.IntIsLoading = true;
		Run("click PlayFreeFlight", "click SelectJoystickControls");
		// At 2 s the interstitial load has started and the loader still shows. By 5 s the level is
		// in, the interstitial was cancelled and a fresh load begun, so the wait ends between the
		// two.
		Assert.Contains("log: AdMob LoadInterstitial(True, False)", Run("wait 2"));
		Assert.True(Shown(Loading));
		string View = Run("wait 3");
		Assert.True(Shown(Ingame));
		Assert.Contains("log: AdMob CancelInterstitial\nlog: AdMob HideBanner(False)\nlog: AdMob LoadInterstitial(False, False)\n", View);
		Assert.False(Ads.IntWantedVisible);
		// After the RemoveAdverts receipt AdMob is off at once, and the next view logs the
		// shutdown lines. A relaunch repeats them and keeps ads off.
		Manager.OnPurchaseCompleted(new GoogleIABReceipt { sku = IABSKU.RemoveAdverts });
		Assert.False(Ads.EnableAdMob);
		Assert.Contains(AdsOff, Run("show"));
		Assert.Contains(AdsOff, Restart());
		Assert.False(Ads.EnableAdMob);
	}

	// The rules these rest on.

	[Fact]
	public void DeclinedConsentIsNotSavedSoItIsAskedAgain()
	{
		// Manage followed by the check switches Accept to declining (see the consent test), so
		// this declines, and the relaunch asks again.
		Start(false);
		Run("click GDPRManage", "click GDPRChangeCheck", "click GDPRAccept");
		Assert.Contains("screens: DataProtection\n", Restart());
	}

	[Theory]
	[InlineData("click GoGarage", "click CloseGarage", Garage)]
	[InlineData("click PurchaseMethod", "click ClosePurchaseMethod", PurchaseMethod)]
	[InlineData("key Escape", "click BackscreenResume", Backscreen)]
	public void OverlaysKeepTheScreenBelowAndClosingTakesOnlyTheOverlay(string Open, string Close, ScreenManager.ScreenType Overlay)
	{
		Start();
		// The expected text uses the enum's name, e.g. "screens: Menu, Garage\n" for the garage,
		// with Menu still listed first.
		Assert.Contains("screens: Menu, " + Overlay + "\n", Run(Open));
		Assert.Contains("screens: Menu\n", Run(Close));
	}

	[Fact]
	public void SaveFileRoundTripsAllThreeParts()
	{
		Start(false);
		var Progress = new ProgressData { TotalCoins = 7, IsUnlockedNewEnv = true, IsAdsDisabled = true, IsUnlimFuel = true, IsUnlockedCar = new[] { false, true } };
		var Analytics = new AnalyticsData { HasSelectedControls = true, HasAgreeGDPR = true, TotalSkipped = 1, TotalRetries = 2, TotalCompleted = 3, TotalFailed = 4 };
		var Settings = new SettingsData { ControlMethod = GameManager.ControlMethods.Tilt };
		(Save.PlayerProgress, Save.PlayerAnalytics, Save.PlayerSettings) = (Progress, Analytics, Settings);
		Save.SaveData();
		Restart();
		// NotSame shows the relaunch built new objects rather than keeping the assigned ones.
		// Equivalent in strict mode then compares each part member by member with what was saved.
		Assert.NotSame(Progress, Save.PlayerProgress);
		Assert.Equivalent(Progress, Save.PlayerProgress, true);
		Assert.Equivalent(Analytics, Save.PlayerAnalytics, true);
		Assert.Equivalent(Settings, Save.PlayerSettings, true);
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(1, true)]
	[InlineData(2, false)]
	public void EverySecondRetryAsksForAnInterstitial(int RetriesBefore, bool Asked)
	{
		Start();
		Level("PlayFreeFlight");
		// The retry counts itself before the check, so the counts after it are 1, 2 and 3 for the
		// three cases, and only 2 asks for the interstitial.
		Save.PlayerAnalytics.TotalRetries = RetriesBefore;
		Run("click PauseGame", "click RetryMission", "wait 0.7");
		Assert.Equal(Asked, Ads.IntWantedVisible);
	}

	[Fact]
	public void FailingInThePassOnlyStateCompletesTheLevel()
	{
		Start();
		Level("PlayFreeFlight");
		// In the pass-only state drowning still ends the level, but as a pass counted under
		// TotalCompleted.
		LevelManager.Instance.IsLevelInPassOnlyState = true;
		Assert.Contains("screens: Pass\n", Run("touch Water0"));
		Assert.Equal(1, Save.PlayerAnalytics.TotalCompleted);
		Assert.Equal(0, Save.PlayerAnalytics.TotalFailed);
	}

	[Theory]
	[InlineData(0.5f, true)]
	[InlineData(2f, false)]
	public void UnpausingRestoresTheTimeScaleAndMuteOfBefore(float Scale, bool Muted)
	{
		Start();
		Level("PlayFreeFlight");
		// Scale and mute are set before pausing, so unpausing must restore these values rather
		// than 1 and unmuted. Pause itself shows 0 and -80 in both cases.
		Time.timeScale = Scale;
		Manager.SetMutedState(Muted);
		Run("click PauseGame");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(-80, Volume);
		Run("click UnPauseGame");
		Assert.Equal(Scale, Time.timeScale);
		Assert.Equal(Muted ? -80 : 0, Volume);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ClosingTheBackScreenRestoresThePausedStateOfBefore(bool Paused)
	{
		Start();
		if (Paused)
			Run("click PlayFreeFlight", "click SelectJoystickControls", "wait 2", "click PauseGame");
		// In the paused case Escape is pressed on the Pause screen and opens the back screen on
		// top. A second Escape closes it and must leave the earlier pause and its zero time scale
		// as they were; in the other case the menu resumes at 1.
		Run("key Escape");
		Assert.True(Shown(Backscreen));
		Assert.Equal(0, Time.timeScale);
		Run("key Escape");
		Assert.False(Shown(Backscreen));
		Assert.Equal(Paused, Shown(Pause));
		Assert.Equal(Paused ? 0 : 1, Time.timeScale);
	}
}
