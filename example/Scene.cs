/*
 * Builds in code, on a fresh host play, every object the game's managers expect, wires their
 * fields, then starts the play and runs its first frames. Build makes a Managers root for manager
 * components and a UI root holding one child per ScreenManager screen type. It fills the screens
 * with labels and buttons, then creates the managers and points their fields at those objects. The
 * vehicles, maps, traffic lanes, race courses, hoops, stadium and level entries follow. Small
 * helpers create named objects, trigger boxes, labels, buttons and inactive templates. Every field
 * is set, and each object meant to start hidden is switched off, before Host.StartPlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

namespace Example
{
	/// <summary>
	/// Builds in code what the game's scene file would hold, wires the inspector fields and starts a
	/// play, as Unity does when it loads the scene.
	/// </summary>
	public static class Scene
	{
		/// <summary>The root of the NGUI interface.</summary>
		public static Transform UI { get; private set; }

		/// <summary>
		/// Report receives each line the host reports; Commands uses it to log and to spot "Quit".
		/// </summary>
		public static void Build(string SaveFolder, System.Action<string> Report)
		{
			// A new play is opened on the game's assembly before anything is created, and the
			// report handler is attached right after.
			Host.NewPlay(typeof(LevelManager).Assembly);
			Host.Reported += Report;
			// Saved data goes under the folder given to Build.
			Application.persistentDataPath = SaveFolder;
			Application.identifier = "com.example.flyingpolicecar";
			// The store's price list, as the store console would hold it.
			GoogleIAB.Prices[IABSKU.SmallCoins] = "£0.99";
			GoogleIAB.Prices[IABSKU.MidCoins] = "£2.99";
			GoogleIAB.Prices[IABSKU.LargeCoins] = "£4.99";
			GoogleIAB.Prices[IABSKU.RemoveAdverts] = "£1.99";
			GoogleIAB.Prices[IABSKU.NewEnvironment] = "£2.49";
			GoogleIAB.Prices[IABSKU.UnlimitedFuel] = "£1.49";

			GameObject Managers = Obj("Managers");
			Transform M = Managers.transform;
			// View treats an active object as on screen only when its root is this transform.
			UI = Obj("UI").transform;
			UI.gameObject.AddComponent<UIRoot>();

			// Cameras
			Camera MainCamera = Obj("MainCamera", null, new Vector3(0, 3, -8)).AddComponent<Camera>();
			// A trigger contact in Unity needs a rigidbody on one side; a kinematic body lets the
			// camera's trigger collider take part without physics moving it.
			Rigidbody CamBody = MainCamera.gameObject.AddComponent<Rigidbody>();
			CamBody.isKinematic = true;
			MainCamera.gameObject.AddComponent<WaterDetectionHandler>();
			Collider CamCollider = MainCamera.gameObject.AddComponent<Collider>();
			CamCollider.isTrigger = true;
			Camera SkyboxCamera = Obj("SkyboxCamera").AddComponent<Camera>();
			Camera UICamera = Obj("UICamera").AddComponent<Camera>();
			Camera MinimapCamera = Obj("MinimapCamera").AddComponent<Camera>();

			// Screens
			ScreenManager Screens = Obj("ScreenManager", M).AddComponent<ScreenManager>();
			var S = new Dictionary<ScreenManager.ScreenType, Transform>();
			// One child of UI per screen type, named after the value and added to Screens in
			// declared order; S keeps them by type for the lookups below.
			foreach (ScreenManager.ScreenType Type in System.Enum.GetValues(typeof(ScreenManager.ScreenType)))
			{
				S[Type] = Obj(Type.ToString(), UI).transform;
				Screens.Screens.Add(S[Type].gameObject);
			}
			Transform Menu = S[ScreenManager.ScreenType.Menu];
			Label(Menu, "Title", "Flying Police Car");
			// Names that parse as a ButtonHandler action get a handler; others are only sprites,
			// as the Button helper shows.
			foreach (var B in new[] {"PlayFreeFlight", "PlayFootballLevel", "PlayRace", "PlayTimedRace", "GoLevelSelect", "GoGarage", "GoShop", "PurchaseMethod", "MoreGames"})
				Button(Menu, B);
			Transform LevelSelect = S[ScreenManager.ScreenType.LevelSelect];
			Button(LevelSelect, "GoBrief").AddComponent<LevelButtonData>().LevelID = 0;
			Button(LevelSelect, "LevelLocked");
			Button(LevelSelect, "LevelComingSoon");
			Button(LevelSelect, "GoMainMenu");
			Transform Brief = S[ScreenManager.ScreenType.Brief];
			UILabel BriefTitle = Label(Brief, "BriefTitle");
			UILabel BriefDescription = Label(Brief, "BriefDescription");
			Button(Brief, "DebugMissionAccept");
			Button(S[ScreenManager.ScreenType.ControlSelect], "SelectJoystickControls");
			Button(S[ScreenManager.ScreenType.ControlSelect], "SelectTiltControls");
			Button(S[ScreenManager.ScreenType.MapSelect], "PlayBigCity");
			Button(S[ScreenManager.ScreenType.MapSelect], "PlayUrbanIsland");
			Label(S[ScreenManager.ScreenType.Loading], "Loading", "Loading...");
			Transform Pause = S[ScreenManager.ScreenType.Pause];
			Label(Pause, "Paused", "Paused");
			foreach (var B in new[] {"UnPauseGame", "RetryMission", "ChangeControls", "GoMainMenu"})
				Button(Pause, B);
			Transform Pass = S[ScreenManager.ScreenType.Pass];
			UILabel CompleteTitle = Label(Pass, "CompleteTitle", "Level complete");
			UILabel CompleteLabel = Label(Pass, "CompleteLabel");
			foreach (var B in new[] {"NextLevel", "RetryMission", "GoMainMenu"})
				Button(Pass, B);
			Transform Fail = S[ScreenManager.ScreenType.Fail];
			UILabel FailTitle = Label(Fail, "FailTitle", "Level failed");
			UILabel FailLabel = Label(Fail, "FailLabel");
			foreach (var B in new[] {"SkipLevel", "RetryMission", "GoMainMenu"})
				Button(Fail, B);

			// Garage and vehicles' UI
			Transform Garage = S[ScreenManager.ScreenType.Garage];
			VehicleManager Vehicles = Obj("VehicleManager", M).AddComponent<VehicleManager>();
			Vehicles.GarageCoinLabel = Label(Garage, "GarageCoins");
			for (int i = 0; i < 3; i++)
			{
				Button(Garage, "SelectVehicle" + (i + 1));
				Vehicles.SelectText.Add(Label(Garage, "SelectText" + (i + 1)));
			}
			for (int i = 0; i < 2; i++)
			{
				// Buy buttons are numbered from 2, so BuyButtons[0] is BuyVehicle2 with its
				// BuyText2 label as a child; Prices follows the same order, 10000 for vehicle 2
				// and 25000 for vehicle 3.
				Vehicles.BuyButtons.Add(Button(Garage, "BuyVehicle" + (i + 2)));
				Vehicles.BuyText.Add(Label(Vehicles.BuyButtons[i].transform, "BuyText" + (i + 2)));
			}
			Vehicles.Prices.AddRange(new[] {10000, 25000});
			Button(Garage, "CloseGarage");

			// Shop, purchase method, back screen, data protection, popup
			Transform Shop = S[ScreenManager.ScreenType.Shop];
			Vehicles.ShopCoinLabel = Label(Shop, "ShopCoins");
			IAB_Manager IAB = Obj("IAB_Manager", M).AddComponent<IAB_Manager>();
			// The array index doubles as the store product ID given to each price handler.
			string[] ShopButtons = {"BuySmallCash", "BuyMediumCash", "BuyLargeCash", "BuyDisAds", "BuyEnvIAP", "BuyUnlimFuel"};
			for (int i = 0; i < ShopButtons.Length; i++)
			{
				// Index 4 gets no shop button; its price handler is made on the purchase-method
				// screen below with the same ID, 4.
				GameObject B = (i == 4) ? null : Button(Shop, ShopButtons[i]);
				if (B != null)
					IAB.PriceHandlers.Add(PriceHandler(B.transform, ShopButtons[i] + "Price", i));
			}
			Button(Shop, "GoMainMenu");
			Transform Purchase = S[ScreenManager.ScreenType.PurchaseMethod];
			GameObject EnvIAP = Button(Purchase, "BuyEnvIAP");
			// This handler's label is also given to GameManager as NewEnvIAPPrice.
			IAB_PriceHandler EnvPrice = PriceHandler(EnvIAP.transform, "NewEnvIAPPrice", 4);
			IAB.PriceHandlers.Add(EnvPrice);
			Button(Purchase, "BuyEnvCoins");
			Label(Purchase, "EnvCoinsPrice", "50000 coins");
			GameObject CashOverlap = Label(Purchase, "InGameCashOverlap", "Not enough coins").gameObject;
			Button(Purchase, "ClosePurchaseMethod");
			Transform Back = S[ScreenManager.ScreenType.Backscreen];
			Label(Back, "BackTitle", "Leave the game?");
			foreach (var B in new[] {"BackscreenResume", "BackscreenQuit", "BackscreenRate"})
				Button(Back, B);
			Transform Data = S[ScreenManager.ScreenType.DataProtection];
			GDPRManager GDPR = Obj("GDPRManager", M).AddComponent<GDPRManager>();
			Label(Data, "GDPRText", "We care about your data.");
			// The accept label keeps NGUI colour markup, which View strips when it prints.
			GDPR.AcceptLabel = Label(Button(Data, "GDPRAccept").transform, "AcceptLabel", "[FFFF00]AGREE & CONTINUE[-]\nPERSONALISED");
			GDPR.ManageLabel = Label(Button(Data, "GDPRManage").transform, "ManageLabel", "MANAGE\nPREFERENCES");
			GDPR.Prefs = Obj("Prefs", Data);
			GDPR.PrefBackground = GDPR.Prefs.AddComponent<UISprite>();
			GDPR.PrefBackground.color = new Color32(4, 132, 0, 255);
			GDPR.PrefLabel = Label(GDPR.Prefs.transform, "PrefLabel", "Awesome! Personalisation is currently enabled, this allows us to deliver relavent personalised content and improve the game!");
			GDPR.Check = Obj("Check", Button(GDPR.Prefs.transform, "GDPRChangeCheck").transform);
			// The panel is hidden only after its children are made; they stay in place but are not
			// active in the hierarchy until the panel is shown.
			GDPR.Prefs.SetActive(false);

			MessagePopupManager Popup = Obj("MessagePopupManager", M).AddComponent<MessagePopupManager>();
			// The popup lives directly under UI, outside any screen, and is hidden once its labels
			// and buttons exist.
			Popup.Popup = Obj("Popup", UI);
			Popup.TitleLabel = Label(Popup.Popup.transform, "PopupTitle");
			Popup.MessageLabel = Label(Popup.Popup.transform, "PopupMessage");
			Popup.YesButton = Button(Popup.Popup.transform, "PopupMessageYesButton");
			Popup.YesLabel = Label(Popup.YesButton.transform, "YesLabel");
			Popup.NoButton = Button(Popup.Popup.transform, "PopupMessageNoButton");
			Popup.NoLabel = Label(Popup.NoButton.transform, "NoLabel");
			Popup.Popup.SetActive(false);

			// In-game HUD
			Transform Ingame = S[ScreenManager.ScreenType.Ingame];
			IngameLabelManager Labels = Obj("IngameLabelManager", M).AddComponent<IngameLabelManager>();
			Labels.SpeedLabel = Label(Ingame, "Speed");
			Labels.AltitudeLabel = Label(Ingame, "Altitude");
			Labels.TaskLabel = Label(Ingame, "Task");
			IngameMessageManager Messages = Obj("IngameMessageManager", M).AddComponent<IngameMessageManager>();
			Messages.MessageContainer = Obj("MessageContainer", Ingame).AddComponent<UIWidget>();
			Messages.MessageLabel = Label(Messages.MessageContainer.transform, "Message");
			foreach (var B in new[] {"PauseGame", "PauseLevel", "NextCameraAngle", "ToggleJetEngines", "ToggleSirenStinger", "FlipVehicle", "GoGarage"})
				Button(Ingame, B);
			GameObject FireMissile = Button(Ingame, "FireMissile");
			GameObject FireBullet = Button(Ingame, "FireBullet");
			GameObject FlyButton = Button(Ingame, "ToggleWings");
			// FlyControl holds the turn buttons and is handed to GameManager below.
			GameObject FlyControl = Obj("FlyControl", Ingame);
			foreach (var B in new[] {"TurnLeft", "TurnRight"})
			{
				// NGUI's press turns, the release stops: one handler for each.
				GameObject Turn = Button(FlyControl.transform, B);
				Turn.GetComponent<ButtonHandler>().ButtonEventType = ButtonHandler.EventType.OnPress;
				ButtonHandler Release = Turn.AddComponent<ButtonHandler>();
				// The release handler copies the press handler's action, so both react to the same
				// button.
				Release.ButtonActionType = Turn.GetComponent<ButtonHandler>().ButtonActionType;
				Release.ButtonEventType = ButtonHandler.EventType.OnRelease;
			}
			GameObject MissionEnd = Button(Ingame, "EndMission");
			UILabel SirenLabel = Label(Ingame, "SirenState");
			GameObject NotEnoughSpace = Label(Ingame, "NotEnoughSpace", "Not enough space to deploy the wings!").gameObject;
			// The wing warning and the underwater overlay start hidden; the first goes to each
			// vehicle, the second to CameraManager.
			NotEnoughSpace.SetActive(false);
			GameObject Underwater = Label(Ingame, "UnderwaterOverlay", "~ Underwater ~").gameObject;
			Underwater.SetActive(false);

			GameManager Game = Obj("GameManager", M).AddComponent<GameManager>();
			Game.NGUIUIRoot = UI.GetComponent<UIRoot>();
			Game.NGUIUICamera = UICamera;
			Game.MainAudioMixer = new AudioMixer();
			// The joystick object holds the thumb, which carries Joystick_NGUI; Commands drags it
			// through that component's instance.
			Game.JoystickObj = Obj("Joystick", Ingame);
			Joystick_NGUI Stick = Obj("JoystickThumb", Game.JoystickObj.transform).AddComponent<Joystick_NGUI>();
			Stick.gameObject.AddComponent<UISprite>();
			Game.BreakTilt = Button(Ingame, "BrakeTilt");
			Game.BreakJoystick = Button(Ingame, "BrakeJoystick");
			Game.FlyControl = FlyControl;
			Game.NewEnvIAPPrice = EnvPrice.SelfUILabel;
			Game.InGameCashOverlap = CashOverlap;

			WeaponManager Weapons = Obj("WeaponManager", M).AddComponent<WeaponManager>();
			Weapons.MissileFireButton = FireMissile.GetComponent<UISprite>();
			Weapons.BulletFireButton = FireBullet.GetComponent<UISprite>();
			Weapons.MissileAmmoLabel = Label(Ingame, "MissileAmmo");
			Weapons.BulletAmmoLabel = Label(Ingame, "BulletAmmo");
			// The mask sets every layer bit but Player's: if Player were layer 8, only bit 8 is
			// cleared, leaving out the layer that Vehicle gives the player's cars.
			Weapons.BulletHitLayerMask = ~(1 << LayerMask.NameToLayer("Player"));
			// Missiles and explosions are copied from active objects, whose parts the pools then find.
			Weapons.MissileTemplate = Obj("Missile");
			Weapons.MissileTemplate.AddComponent<Rigidbody>().isKinematic = true;
			Obj("MissileFire", Weapons.MissileTemplate.transform).AddComponent<ParticleSystem>();
			// Four pool sizes, listed in the same order as the templates added below, which follow
			// the enum's declared order.
			Weapons.DefaultPooledExplosions.AddRange(new[] {2, 2, 4, 1});
			foreach (WeaponManager.ExplosionTypes Type in System.Enum.GetValues(typeof(WeaponManager.ExplosionTypes)))
			{
				GameObject Explosion = Obj(Type.ToString());
				Explosion.AddComponent<ParticleSystem>();
				Weapons.ExplosionTemplates.Add(Explosion);
			}

			FuelManager Fuel = Obj("FuelManager", M).AddComponent<FuelManager>();
			Fuel.FuelLabel = Label(Ingame, "Fuel");
			Fuel.RefuelButton = Button(Ingame, "DoRefuel");
			// The refuel button gets its own RefuelingButton component and starts hidden.
			Fuel.RefuelButton.AddComponent<RefuelingButton>();
			Fuel.RefuelButton.SetActive(false);

			SuspectBarManager Bars = Obj("SuspectBarManager", M).AddComponent<SuspectBarManager>();
			Bars.Bars.Add(Label(Ingame, "SuspectBar1", "Suspect 1").gameObject);
			Bars.Bars.Add(Label(Ingame, "SuspectBar2", "Suspect 2").gameObject);

			SoundManager Sound = Obj("SoundManager", M).AddComponent<SoundManager>();
			// One AudioSource per sound value, named after it, parented to the manager and added
			// in declared order.
			foreach (SoundManager.SoundList Item in System.Enum.GetValues(typeof(SoundManager.SoundList)))
				Sound.Sounds.Add(Obj(Item.ToString(), Sound.transform).AddComponent<AudioSource>());

			Obj("InputManager", M).AddComponent<InputManager>();
			Obj("AccelerometerManager", M).AddComponent<AccelerometerManager>();
			Obj("AdMob_Manager", M).AddComponent<AdMob_Manager>();
			// The sky traffic manager sits at the scene root, not under Managers.
			Obj("SkyTrafficManager").AddComponent<SkyTrafficManager>();

			CameraManager Cameras = Obj("CameraManager", M).AddComponent<CameraManager>();
			Cameras.MainCamera = MainCamera;
			Cameras.SkyboxCamera = SkyboxCamera;
			Cameras.UICamera = UICamera;
			Cameras.MinimapCamera = MinimapCamera;
			// The noise and grayscale effects live on the main camera, and the manager holds them.
			Cameras.CameraNoiseEffect = MainCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.NoiseAndScratches>();
			Cameras.CameraGrayscaleEffect = MainCamera.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Grayscale>();
			Cameras.UnderwaterUIOverlay = Underwater;

			MinimapManager Minimap = Obj("MinimapManager", M).AddComponent<MinimapManager>();
			Minimap.MinimapCamera = MinimapCamera;
			Minimap.MarkerRoot = Obj("MinimapMarkers").transform;

			// The player's three vehicles
			SirenHandler Siren = null;
			// The three player vehicles share the wing warning label; only the first gets a siren,
			// and its two lights start off.
			for (int i = 0; i < 3; i++)
			{
				FlightHandler Car = Vehicle("PoliceCar" + (i + 1), NotEnoughSpace);
				Vehicles.Vehicles.Add(Car);
				Vehicles.VehiclesFirstPersonView.Add(Obj("FirstPersonView", Car.transform, new Vector3(-0.4f, 1.2f, 0.2f)).transform);
				if (i == 0)
				{
					Siren = Car.gameObject.AddComponent<SirenHandler>();
					Siren.SirenLights.Add(Obj("SirenLightRed", Car.transform, new Vector3(-0.4f, 1.6f, 0)));
					Siren.SirenLights.Add(Obj("SirenLightBlue", Car.transform, new Vector3(0.4f, 1.6f, 0)));
					foreach (GameObject Light in Siren.SirenLights)
						Light.SetActive(false);
				}
			}

			// Maps, traffic, race courses and hoops
			LevelManager Level = Obj("LevelManager", M).AddComponent<LevelManager>();
			TrafficLaneManager Traffic = Obj("TrafficLaneManager", M).AddComponent<TrafficLaneManager>();
			RaceManager Race = Obj("RaceManager", M).AddComponent<RaceManager>();
			Race.CheckpointLabel = Label(Ingame, "Checkpoints");
			Race.AITemplate = AICar("RaceAI");
			TimedRaceManager Timed = Obj("TimedRaceManager", M).AddComponent<TimedRaceManager>();
			Timed.TimerLabel = Label(Ingame, "TimedRaceTimer");
			Timed.RingLabel = Label(Ingame, "Rings");
			Timed.TorComplete = new Material {name = "TorComplete", color = Color.green};
			Timed.TorUnComplete = new Material {name = "TorUnComplete", color = Color.red};
			string[] MapNames = {"BigCity", "UrbanIsland"};
			// Two maps, each with a building, a water trigger tagged Water, traffic lanes, a race
			// course and a hoop course.
			for (int m = 0; m < 2; m++)
			{
				GameObject Map = Obj(MapNames[m]);
				Level.Maps.Add(Map);
				Box("Building" + m, Map.transform, new Vector3(0, 10, 150), new Vector3(40, 20, 10));
				Box("Water" + m, Map.transform, new Vector3(0, -1, -200), new Vector3(200, 4, 100), true).tag = "Water";

				var Lanes = new TrafficMap {Lanes = new List<TrafficLane>()};
				// The big city gets four lanes and the island two; each lane has eight waypoints
				// from x -350 to 350 in steps of 100, at z 60 plus 40 per lane, so lane 1's third
				// waypoint sits at (-150, 0, 100).
				for (int l = 0; l < (m == 0 ? 4 : 2); l++)
				{
					var Lane = new TrafficLane {Waypoints = new List<Transform>()};
					for (int w = 0; w < 8; w++)
						Lane.Waypoints.Add(Obj("Lane" + m + "_" + l + "_" + w, Traffic.transform, new Vector3(-350 + w * 100, 0, 60 + l * 40)).transform);
					Lanes.Lanes.Add(Lane);
				}
				Traffic.Maps.Add(Lanes);

				var Course = new RaceCourse {Container = Obj("Race" + m, Map.transform), AIStartPositions = new List<Transform>()};
				PlayerCheck Check = null;
				AICheck AICheck = null;
				// Checkpoints are made from 3 down to 1, so each can point at the one made before
				// it. When the loop ends, Check is checkpoint 1 at z 100, chained 1 to 2 to 3, and
				// checkpoint 3's NextCheck is null. The AI checks chain the same way.
				for (int c = 3; c >= 1; c--)
				{
					PlayerCheck Next = Check;
					Check = Box("RaceCheck" + m + "_" + c, Course.Container.transform, new Vector3(0, 2, 100 * c), new Vector3(20, 10, 2), true).gameObject.AddComponent<PlayerCheck>();
					Check.NextCheck = Next;
					AICheck NextAI = AICheck;
					AICheck = Obj("AICheck" + m + "_" + c, Course.Container.transform, new Vector3(0, 0, 100 * c)).AddComponent<AICheck>();
					AICheck.NextCheck = NextAI;
				}
				Course.FirstCheck = Check;
				Course.FirstAICheck = AICheck;
				Course.AIStartPositions.Add(Obj("RaceStart" + m + "_1", Course.Container.transform, new Vector3(-6, 0, -5)).transform);
				Course.AIStartPositions.Add(Obj("RaceStart" + m + "_2", Course.Container.transform, new Vector3(6, 0, -5)).transform);
				// The course starts hidden, as do the hoop groups and the second map below.
				Course.Container.SetActive(false);
				Race.Courses.Add(Course);

				GameObject Hoops = Obj("Hoops" + m, Map.transform);
				PlayerCheck Hoop = null;
				// Hoops chain the same way: they are built from 3 to 1 at height 15 and z 120, 240
				// and 360, which leaves Hoop as the first.
				for (int h = 3; h >= 1; h--)
				{
					GameObject Ring = Obj("Ring" + m + "_" + h, Hoops.transform, new Vector3(0, 15, 120 * h));
					// Rings start with the red not-completed material.
					Ring.AddComponent<MeshRenderer>().sharedMaterial = Timed.TorUnComplete;
					PlayerCheck Next = Hoop;
					// Obj sets the world position after parenting, so passing the ring's position
					// puts the hoop box on the ring.
					Hoop = Box("Hoop" + m + "_" + h, Ring.transform, Ring.transform.position, new Vector3(10, 10, 2), true).gameObject.AddComponent<PlayerCheck>();
					Hoop.NextCheck = Next;
				}
				Hoops.SetActive(false);
				Timed.HoopContainers.Add(Hoops);
				Timed.FirstHoops.Add(Hoop);
				if (m == 1)
					Map.SetActive(false);
			}
			// These are added once after the map loop, not per map.
			Level.AICarTemplate.Add(TrafficCar("TrafficCarA"));
			Level.AICarTemplate.Add(TrafficCar("TrafficCarB"));

			// Scene pieces of the big city
			Transform City = Level.Maps[0].transform;
			// The city's scenery gets the main camera as the CCTV target.
			Scenery(City, MainCamera.transform);

			// The football stadium
			FootballManager Football = Obj("FootballManager", M).AddComponent<FootballManager>();
			GameObject Stadium = Obj("Stadium");
			Football.BallStartPosition = Obj("BallStart", Stadium.transform, new Vector3(0, 0.5f, 0)).transform;
			Football.AiStartPosition = Obj("AIStart", Stadium.transform, new Vector3(0, 0, 40)).transform;
			// The ball is a one-unit trigger box at the start point, tagged Ball and given a
			// rigidbody.
			Football.Ball = Box("Ball", Stadium.transform, Football.BallStartPosition.position, Vector3.one, true).gameObject;
			Football.Ball.tag = "Ball";
			Football.Ball.AddComponent<Rigidbody>();
			// The AI's goal lies at z 80 and the player's at z -80, each a trigger flagged by
			// which side it belongs to.
			Box("GoalAI", Stadium.transform, new Vector3(0, 2, 80), new Vector3(14, 4, 2), true).gameObject.AddComponent<FootballHandler>().isPlayersGoal = false;
			Box("GoalPlayer", Stadium.transform, new Vector3(0, 2, -80), new Vector3(14, 4, 2), true).gameObject.AddComponent<FootballHandler>().isPlayersGoal = true;
			Football.AITemplate = AICar("FootballAI");
			Football.TimerLabel = Label(Ingame, "FootballTimer");
			Football.PointsLabel = Label(Ingame, "Points");
			Football.DefaultTime = 180;
			Football.FlyButton = FlyButton;
			// The stadium starts hidden; level entry 1 names it as its map.
			Stadium.SetActive(false);

			// Levels: one entry per mode, a spawn point per map
			Transform[] Spawns = {Obj("Spawn0", City).transform, Obj("Spawn1", Level.Maps[1].transform).transform};
			Transform StadiumSpawn = Obj("StadiumSpawn", Stadium.transform, new Vector3(0, 0, -40)).transform;
			string[] Titles = {"Free Flight", "Football", "Race", "Timed Race"};
			string[] Descriptions = {"Drive and fly around the city.", "Score in the AI's goal before the time is over.", "Reach the last checkpoint first.", "Fly through every hoop before the time runs out."};
			// Four entries in mode order. Entry 1, football, uses the stadium and spawns at
			// StadiumSpawn twice. The others have no map of their own and one spawn per city map,
			// Spawn0 and Spawn1.
			for (int i = 0; i < 4; i++)
			{
				var Entry = new LevelDataStorage {ModeTitle = Titles[i], ModeDescription = Descriptions[i], Map = (i == 1) ? Stadium : null};
				Entry.PlayerSpawnTransform.AddRange(i == 1 ? new[] {StadiumSpawn, StadiumSpawn} : Spawns);
				Level.LevelData2.Add(Entry);
			}
			// The player begins in the first vehicle, the one that carries the siren.
			Level.PlayerFlightHandler = Vehicles.Vehicles[0];
			Level.PlayerSirenHandler = Siren;
			Level.BriefTitle = BriefTitle;
			Level.BriefDescription = BriefDescription;
			Level.CompleteTitle = CompleteTitle;
			Level.CompleteLabel = CompleteLabel;
			Level.FailTitle = FailTitle;
			Level.FailLabel = FailLabel;
			Level.SirenStateLabel = SirenLabel;
			Level.MissionEndButton = MissionEnd;
			Level.Suspect1GPSHandler = GPS("Suspect1GPS");
			Level.Suspect2GPSHandler = GPS("Suspect2GPS");

			// The save data manager is the last component added before play starts.
			Obj("SaveDataManager", M).AddComponent<SaveDataManager>();
			Host.StartPlay();
			// The first frames run before a player can touch the screen.
			Host.Run(0.1f);
		}

		/// <summary>
		/// Parent is set before position, and position is the world position, so children land
		/// where given rather than offset by their parent.
		/// </summary>
		static GameObject Obj(string Name, Transform Parent = null, Vector3 Position = default)
		{
			GameObject Go = new GameObject(Name);
			if (Parent != null)
				Go.transform.SetParent(Parent);
			Go.transform.position = Position;
			return Go;
		}

		/// <summary>An inactive object that the game copies with Instantiate.</summary>
		static GameObject Template(string Name)
		{
			// The object is switched off right after creation, before any component is added.
			GameObject Go = Obj(Name);
			Go.SetActive(false);
			return Go;
		}

		static Collider Box(string Name, Transform Parent, Vector3 Position, Vector3 Size, bool IsTrigger = false)
		{
			// Colliders take their size directly; IsTrigger defaults to false, which gives a solid
			// box.
			Collider Box = Obj(Name, Parent, Position).AddComponent<Collider>();
			Box.size = Size;
			Box.isTrigger = IsTrigger;
			return Box;
		}

		static UILabel Label(Transform Parent, string Name, string Text = "")
		{
			// Text defaults to empty, and View skips labels with empty text.
			UILabel Label = Obj(Name, Parent).AddComponent<UILabel>();
			Label.text = Text;
			return Label;
		}

		static GameObject Button(Transform Parent, string Action)
		{
			// Every button gets a sprite, but only names that parse as a ButtonType also get a
			// handler, so a name outside that enum makes a sprite that Commands cannot click.
			GameObject Go = Obj(Action, Parent);
			Go.AddComponent<UISprite>();
			if (System.Enum.TryParse(Action, out ButtonHandler.ButtonType Type))
				Go.AddComponent<ButtonHandler>().ButtonActionType = Type;
			return Go;
		}

		static IAB_PriceHandler PriceHandler(Transform Parent, string Name, int ProductID)
		{
			// The label sits on the handler's own object; the "[s]" prefix is NGUI markup that
			// View removes when printing.
			IAB_PriceHandler Handler = Obj(Name, Parent).AddComponent<IAB_PriceHandler>();
			Handler.SelfUILabel = Handler.gameObject.AddComponent<UILabel>();
			Handler.ProductID = ProductID;
			Handler.PrependString = "[s]";
			return Handler;
		}

		/// <summary>
		/// Builds one drivable, flying player car: Player tag and layer, a body of mass 1200, a
		/// collider, the EVP vehicle parts, wings and jets. FlightHandler is added last and pointed
		/// at the wings.
		/// </summary>
		static FlightHandler Vehicle(string Name, GameObject NotEnoughSpace)
		{
			GameObject Car = Obj(Name);
			Car.tag = "Player";
			Car.layer = LayerMask.NameToLayer("Player");
			Car.AddComponent<Rigidbody>().mass = 1200;
			Car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4.5f);
			Car.AddComponent<EVP.VehicleController>();
			Car.AddComponent<EVP.VehicleDamage>();
			Car.AddComponent<EVP.VehicleAudio>();
			Car.AddComponent<WaterCollisionHandler>();
			WingStateHandler Wings = Car.AddComponent<WingStateHandler>();
			Wings.IsPlayerWingHandler = true;
			Wings.NotENoughSpaceMsg = NotEnoughSpace;
			// Both wings point to the car's side along their local z, which the wing scale stretches.
			Wings.LeftWing = Obj("LeftWing", Car.transform, new Vector3(-1, 0.8f, 0)).transform;
			Wings.RightWing = Obj("RightWing", Car.transform, new Vector3(1, 0.8f, 0)).transform;
			Wings.LeftWing.localRotation = Quaternion.Euler(0, -90, 0);
			Wings.RightWing.localRotation = Quaternion.Euler(0, -90, 0);
			Wings.LeftWing.localScale = Wings.RightWing.localScale = new Vector3(1, 1, 0);
			Wings.JetEngineParticlesLeft = Obj("JetLeft", Car.transform, new Vector3(-0.5f, 0.5f, -2.3f)).AddComponent<ParticleSystem>();
			Wings.JetEngineParticlesRight = Obj("JetRight", Car.transform, new Vector3(0.5f, 0.5f, -2.3f)).AddComponent<ParticleSystem>();
			FlightHandler Flight = Car.AddComponent<FlightHandler>();
			Flight.WingHandler = Wings;
			Flight.PlaneForce = 60;
			Flight.WindSource = Obj("Wind", Car.transform).AddComponent<AudioSource>();
			Flight.NitroLoop = Obj("NitroLoop", Car.transform).AddComponent<AudioSource>();
			return Flight;
		}

		/// <summary>
		/// AI cars are inactive templates with the same body as the player's car, plus the AI
		/// movement components.
		/// </summary>
		static GameObject AICar(string Name)
		{
			GameObject Car = Template(Name);
			Car.AddComponent<Rigidbody>().mass = 1200;
			Car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4.5f);
			Car.AddComponent<EVP.VehicleController>();
			Car.AddComponent<AIMoveToPoint>();
			Car.AddComponent<AIMain>();
			return Car;
		}

		/// <summary>
		/// Traffic cars reference their own body and handler through VehicleRefData, with a top
		/// speed of 50 in the handler's config.
		/// </summary>
		static GameObject TrafficCar(string Name)
		{
			GameObject Car = Template(Name);
			Car.AddComponent<Rigidbody>().mass = 1200;
			Car.AddComponent<Collider>().size = new Vector3(2, 1.5f, 4.5f);
			VehicleRefData Ref = Car.AddComponent<VehicleRefData>();
			Ref.Rigidbody = Car.GetComponent<Rigidbody>();
			Ref.CarHandlerScript = Car.AddComponent<AICarHandler>();
			Ref.CarHandlerScript.VehicleConfig.MaxSpeed = 50;
			return Car;
		}

		/// <summary>
		/// Each sign type gets its own object at the same spot, with a material named after the
		/// type, and the added component is returned for setup.
		/// </summary>
		static T Sign<T>(Transform City) where T : Component
		{
			GameObject Sign = Obj(typeof(T).Name + "Sign", City, new Vector3(-60, 8, 60));
			Sign.AddComponent<MeshRenderer>().sharedMaterial = new Material {name = typeof(T).Name};
			return Sign.AddComponent<T>();
		}

		/// <summary>
		/// The GPS handler gets its own agent, trail and material; red marks a suspect on the
		/// ground, yellow one in flight.
		/// </summary>
		static GPSHandler GPS(string Name)
		{
			GameObject Go = Obj(Name);
			Go.AddComponent<NavMeshAgent>();
			GPSHandler Handler = Go.AddComponent<GPSHandler>();
			Handler.NavAgent = Go.GetComponent<NavMeshAgent>();
			Handler.GPSTrail = Go.AddComponent<LineRenderer>();
			Handler.GPSMat = new Material {name = "GPS"};
			Handler.SuspectColorGround = Color.red;
			Handler.SuspectColorFlying = Color.yellow;
			return Handler;
		}

		/// <summary>The city's moving pieces: wind wheel, water, animated signs, CCTV.</summary>
		static void Scenery(Transform City, Transform Target)
		{
			Obj("WaterWheel", City, new Vector3(120, 5, -150)).AddComponent<Muehlenrad>();
			Obj("RotatingBillboard", City, new Vector3(-80, 20, 80)).AddComponent<GRCamRotate>();
			Material Water = new Material {name = "Water"};
			Water.SetVector("WaveSpeed", new Vector4(19, 9, -16, -7));
			Water.SetFloat("_WaveScale", 0.05f);
			GameObject Sea = Obj("Sea", City, new Vector3(0, 0, -200));
			Sea.AddComponent<MeshRenderer>().sharedMaterial = Water;
			Sea.AddComponent<UnityStandardAssets.Water.WaterBasic>();
			// The three animated signs scroll at different speeds, and the last also has an
			// amplitude.
			Sign<TextureAnimator>(City).Speed = new Vector2(0.2f, 0);
			Sign<TextureAnimatorCascade>(City).Speed = new Vector2(0, 0.5f);
			TextureAnimatorLac Lac = Sign<TextureAnimatorLac>(City);
			Lac.Speed = new Vector2(1, 2);
			Lac.Amplitude = new Vector2(0.1f, 0.05f);
			GameObject Camera = Obj("CCTV", City, new Vector3(30, 12, 30));
			Camera.AddComponent<CCTVHandler>().LookAtTransform = Target;
			// The CCTV label is a child object carrying both the UILabel and
			// DisplayCameraTimeInfo.
			Obj("CCTVTime", Camera.transform).AddComponent<UILabel>().gameObject.AddComponent<DisplayCameraTimeInfo>();

			// A block of houses whose meshes are merged per material.
			GameObject Block = Obj("HouseBlock", City, new Vector3(-100, 0, -40));
			Block.AddComponent<CombineChildren>();
			Material Wall = new Material {name = "Wall"}, Roof = new Material {name = "Roof"};
			for (int i = 0; i < 3; i++)
			{
				// Houses step 12 along x; Obj uses world positions, so they sit at (-100, 0, -40),
				// (-88, 0, -40) and (-76, 0, -40).
				GameObject House = Obj("House" + i, Block.transform, new Vector3(-100 + i * 12, 0, -40));
				// Each house mesh is one quad split into two submeshes: triangle 0, 1, 2 for the
				// wall material and 2, 1, 3 for the roof, so CombineChildren has two materials to
				// merge by.
				Mesh Quad = new Mesh {vertices = new[] {Vector3.zero, Vector3.up, Vector3.right, new Vector3(1, 1, 0)}, subMeshCount = 2};
				Quad.SetTriangles(new[] {0, 1, 2}, 0);
				Quad.SetTriangles(new[] {2, 1, 3}, 1);
				House.AddComponent<MeshFilter>().sharedMesh = Quad;
				House.AddComponent<MeshRenderer>().sharedMaterials = new[] {Wall, Roof};
			}
		}
	}
}
