/*
 * Plays levels through Play's commands and checks both the printed view and live objects reached
 * through manager singletons. Areas covered are flight and camera, the siren, weapons, the
 * football, race and timed-race modes, fuel, notices, minimap, GPS and animated scene pieces. The
 * helpers find active objects by name, measure distances, pick sounds by enum index and pull
 * numbers out of the view text. Timed checks treat "wait n" as n seconds of game time, with wide
 * tolerances where physics is involved. The last theories call single methods with tabled inputs
 * and expected outputs.
 */
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The world of a level: driving and flying, siren, weapons, the modes, fuel, notices, minimap, GPS
/// and the scene's moving pieces.
/// </summary>
public class WorldTests : Play
{
	/// <summary>
	/// Only objects active in the hierarchy match, so a disabled object of the same name is
	/// skipped; First throws when none is active.
	/// </summary>
	static GameObject Find(string Name) => Host.Objects.First(Go => Go.name == Name && Go.activeInHierarchy);

	static float Gap(Vector3 A, Vector3 B) => (A - B).magnitude;

	/// <summary>
	/// Indexes Sounds by the enum's numeric value, so the list order must follow
	/// SoundManager.SoundList.
	/// </summary>
	static AudioSource Sound(SoundManager.SoundList Item) => SoundManager.Instance.Sounds[(int)Item];

	/// <summary>
	/// Takes the first run of digits after the label and skips anything between, e.g. "Fuel: 73%"
	/// gives 73. With no digits the group is empty and int.Parse throws.
	/// </summary>
	static int Number(string View, string Label) => int.Parse(Regex.Match(View, Label + @"\D*(\d+)").Groups[1].Value);

	/// <summary>Free flight with the given controls, wings out and full throttle until the car flies.</summary>
	string TakeOff(string Controls = "SelectJoystickControls")
	{
		Start();
		// Unlike Level, this clicks the given controls button without first checking that the
		// control screen is shown.
		Run("click PlayFreeFlight", "click " + Controls, "wait 2", "click ToggleWings", "drive 1 0");
		return Run("wait 3");
	}

	[Fact]
	public void WingsNeedSpaceThenLiftTheCarAndTheJetCameraFlipAndWaterWork()
	{
		Start();
		Level("PlayFreeFlight");
		// Beside the building's wall the wings stay in and a message says why.
		Player.transform.position = new Vector3(21.5f, 0, 150);
		Assert.Contains("Not enough space to deploy the wings!", Run("click ToggleWings", "wait 0.1"));
		// A wing z scale of 0 means folded; after deploying, the test below expects 1.
		Assert.Equal(0, Player.WingHandler.LeftWing.localScale.z);
		// Fast on the road, the car keeps to the ground while its wings are in.
		string View = Run("drive 1 0", "wait 2");
		Assert.DoesNotContain("Not enough space", View);
		Assert.DoesNotContain("flying", View);
		// Exactly 0: with the wings in, speed alone never lifts the car.
		Assert.Equal(0, Player.transform.position.y);
		View = Run("click ToggleWings", "wait 1");
		Assert.Contains("flying", View);
		Assert.Contains("TurnLeft TurnRight", View);
		Assert.True(Number(View, "Altitude:") > 0);
		Assert.Equal(1, Player.WingHandler.LeftWing.localScale.z);
		Camera Main = CameraManager.Instance.MainCamera;
		// Field of view is expected to be 70 in plain flight, 90 with jets and 75 at the in-car
		// angle.
		Assert.Equal(70, Main.fieldOfView, 0.01);
		Run("click ToggleJetEngines", "wait 1");
		Assert.True(Player.WingHandler.JetEngineParticlesRight.isPlaying && Player.NitroLoop.isPlaying);
		Assert.Equal(90, Main.fieldOfView, 0.01);
		// The second camera angle sits in the car, the next one behind it again.
		Run("click NextCameraAngle");
		Assert.True(Gap(Main.transform.position, CameraManager.Instance.PlayerCarFirstPerson.position) < 1);
		Assert.Equal(75, Main.fieldOfView, 0.01);
		Run("click NextCameraAngle");
		// After cycling back to the chase angle, the camera is expected about 6.6 from the car.
		Assert.Equal(6.6f, Gap(Main.transform.position, Player.transform.position), 0.1);
		// Flipping stops the car and keeps only its heading.
		Player.transform.rotation = Quaternion.Euler(30, 100, 170);
		Run("click FlipVehicle");
		// From Euler (30, 100, 170) only the heading of 100 survives; pitch and roll go to 0 and
		// the car nearly stops.
		Assert.Equal(100, Player.transform.eulerAngles.y, 0.5);
		Assert.Equal(0, Player.GetPitchDegrees(), 0.5);
		Assert.Equal(0, Player.GetRollDegrees(), 0.5);
		Assert.True(Player.SelfRigidbody.velocity.magnitude < 3);
		// Touching the Water0 trigger with the main camera shows the underwater label, and leaving
		// it removes the label.
		Assert.Contains("~ Underwater ~", Run("touch MainCamera Water0"));
		Assert.DoesNotContain("Underwater", Run("leave MainCamera Water0"));
	}

	[Theory]
	[InlineData("SelectJoystickControls", "drag 0 100", "release Joystick", "drag 100 0")]
	[InlineData("SelectTiltControls", "tilt 0 0.25 0", "tilt 0 0 0", "tilt 0.5 0 0")]
	public void StickOrTiltPitchAndRollAndTheTurnButtonsTurnInFlight(string Controls, string Pitch, string Neutral, string Roll)
	{
		TakeOff(Controls);
		float Before = Player.GetPitchDegrees();
		Run(Pitch, "wait 0.5");
		// Pitch must rise by over 2 degrees in half a second, measured from whatever angle
		// take-off left.
		Assert.True(Player.GetPitchDegrees() - Before > 2);
		Run(Neutral, "wait 1");
		Before = Player.GetRollDegrees();
		Run(Roll, "wait 0.5");
		Assert.True(Player.GetRollDegrees() - Before < -4);
		Run(Neutral);
		float Heading() => Player.GetFixedDegrees(Player.transform.eulerAngles.y);
		// Held down, TurnLeft lowers the heading, TurnRight raises it; let go, the turn stops.
		foreach ((string Button, int Sign) in new[] {("TurnLeft", -1), ("TurnRight", 1)})
		{
			Before = Heading();
			Run("press " + Button, "wait 1");
			// Wrapping the difference keeps it right across the ±180 seam: from 170 to −170 the
			// raw change is −340, and GetFixedDegrees turns it into 20.
			Assert.True(Sign * Player.GetFixedDegrees(Heading() - Before) > 10);
			Before = Heading();
			Run("release " + Button, "wait 1");
			Assert.True(Mathf.Abs(Player.GetFixedDegrees(Heading() - Before)) < 5);
		}
	}

	[Theory]
	[InlineData("0", true)]
	[InlineData("-1", false)]
	public void InFlightTheWingsLiftOnlyFromASpeedOfTen(string Throttle, bool Flying)
	{
		// Full reverse slows the car below 10, where the wings no longer lift it, and it lands.
		TakeOff();
		// "drive 0 0" lets go of the drive command so only the Acceleration axis sets throttle. At
		// 0 the car keeps flying for 10 s; at −1 PlaneSpeed falls below 10 and the car lands at y
		// 0.
		string View = Run("drive 0 0", "axis Acceleration " + Throttle, "wait 10");
		Assert.Equal(Flying, View.Contains("flying"));
		Assert.Equal(Flying, Player.transform.position.y > 0);
		Assert.Equal(Flying, Player.PlaneSpeed >= 10);
	}

	[Fact]
	public void SirenGoesStingerWailYelpOff()
	{
		Start();
		Level("PlayFreeFlight");
		List<GameObject> Lights = LevelManager.Instance.PlayerSirenHandler.SirenLights;
		// Each tuple pairs a button with its label text and looped sound. Switching mode must stop
		// the previous siren, so exactly one Siren loop plays each time.
		foreach ((string Button, string Mode, SoundManager.SoundList Item) in new[] {("ToggleSirenStinger", "Stinger", SoundManager.SoundList.SirenStringer), ("ToggleSirenWail", "Wail", SoundManager.SoundList.SirenWail), ("ToggleSirenYelp", "Yelp", SoundManager.SoundList.SirenYelp)})
		{
			Assert.Contains("SirenState: Siren Mode / " + Mode, Run("click " + Button));
			Assert.True(Sound(Item).isPlaying && Sound(Item).loop);
			Assert.Equal(1, SoundManager.Instance.Sounds.Count(S => S.isPlaying && S.loop && S.name.StartsWith("Siren")));
			Assert.All(Lights, L => Assert.True(L.activeSelf));
		}
		Assert.Contains("SirenState: Siren Mode / Inactive", Run("click ToggleSirenOff"));
		Assert.DoesNotContain(SoundManager.Instance.Sounds, S => S.isPlaying && S.name.StartsWith("Siren"));
		Assert.All(Lights, L => Assert.False(L.activeSelf));
	}

	[Fact]
	public void BulletsHitTheBuildingAndMissilesExplodeAfterTheirTime()
	{
		Start();
		Level("PlayFreeFlight");
		WeaponManager W = WeaponManager.Instance;
		// The second shot comes within the cooldown and is not fired.
		Run("click FireBullet", "click FireBullet");
		ExplosionData Hit = Assert.Single(W.Explosions, E => E.IsExplosionAwake);
		Assert.Equal(WeaponManager.ExplosionTypes.BulletExplosion, Hit.Type);
		// The single bullet explosion is expected at (0, 1, 145), on the building ahead of the
		// start.
		Assert.Equal(new Vector3(0, 1, 145), Hit.ExplosionObj.transform.position);
		Assert.True(Hit.ExplosionParticleSystem.isPlaying && Sound(SoundManager.SoundList.BulletFire).isPlaying);
		// The button dims to 0.3 alpha during the cooldown and is back to 1 within 0.1 s.
		Assert.Equal(0.3f, W.BulletFireButton.alpha);
		Run("wait 0.1");
		Assert.Equal(1, W.BulletFireButton.alpha);
		// With one bullet and no more: a shot, a click, then a bullet back after 1.5 s.
		W.SetLevelAmmoCounts(-1, 1);
		Assert.Contains("BulletAmmo: 0", Run("click FireBullet", "wait 0.2", "click FireBullet"));
		// Two awake explosions: the earlier one and the one new shot, since the empty click adds
		// none.
		Assert.Equal(2, W.Explosions.Count(E => E.IsExplosionAwake));
		Assert.True(Sound(SoundManager.SoundList.OutOfAmmoClick).isPlaying);
		// After 1.5 s without ammo, one bullet is given back.
		Assert.Contains("BulletAmmo: 1", Run("wait 1.5"));

		Assert.Contains("MissileAmmo: ∞", Run("click FireMissile", "click FireMissile"));
		MissileData Missile = Assert.Single(W.Missiles, M => M.IsMissileAwake);
		// It leaves 3 ahead and 1 up and flies 50 a second.
		Vector3 From = Missile.MissileObj.transform.position - new Vector3(0, 1, 3);
		Assert.True(From.magnitude <= 1.01f);
		Assert.True(Missile.FireParticles.isPlaying);
		Run("wait 1");
		// Launched 3 ahead and flying 50 a second, the missile should be at From.z + 3 + 50 =
		// From.z + 53 after 1 s.
		Assert.Equal(From.z + 53, Missile.MissileObj.transform.position.z, 0.5);
		Run("wait 4");
		Assert.False(Missile.IsMissileAwake || Missile.FireParticles.isPlaying);
		ExplosionData Blast = Assert.Single(W.Explosions, E => E.IsExplosionAwake && E.Type <= WeaponManager.ExplosionTypes.Explosion2);
		// Five seconds in all at 50 a second puts the blast at 3 + 250 = From.z + 253 as the
		// missile goes out.
		Assert.Equal(From.z + 253, Blast.ExplosionObj.transform.position.z, 1.5);
	}

	[Fact]
	public void FootballGoalsScoreAndTimeOverPaysThePoints()
	{
		Start();
		string View = Level("PlayFootballLevel");
		Assert.Contains("Points: Points: 0", View);
		// Only the "02:5" prefix is checked, so anything from 02:50 to 02:59 passes after the
		// loading wait.
		Assert.Contains("FootballTimer: 02:5", View);
		Assert.DoesNotContain("ToggleWings", View);
		Transform AI = Find("FootballAI(Clone)").transform, Ball = FootballManager.Instance.Ball.transform;
		float Distance = Gap(AI.position, Ball.position);
		Run("wait 5");
		// Within 5 s the AI must get at least 10 units closer to the ball.
		Assert.True(Gap(AI.position, Ball.position) < Distance - 10);
		// A ball in the AI's net scores and comes back to the centre.
		Ball.position = new Vector3(0, 2, 80);
		Assert.Contains("Points: Points: 100", Run("touch GoalAI Ball"));
		Assert.True(Gap(FootballManager.Instance.BallStartPosition.position, Ball.position) < 0.01f);
		View = Run("wait 180");
		Assert.True(Shown(ScreenManager.ScreenType.Pass));
		Assert.Contains("CompleteTitle: Time is over", View);
		Assert.Contains("You’ve won 100 coins.", View);
		// The 100 points become 100 coins and are written to save.json in this test's own folder.
		Assert.Contains("\"TotalCoins\":100", File.ReadAllText(Path.Combine(SaveFolder, "save.json")));
	}

	[Theory]
	[InlineData(50, "GoalAI Ball", "GoalPlayer Ball")]
	[InlineData(0, "GoalPlayer Ball")]
	[InlineData(0, "GoalAI")]
	public void FootballPointsAreHundredForAGoalAndFiftyOffWhileThereAreFifty(int Points, params string[] Touches)
	{
		Start();
		Level("PlayFootballLevel");
		// A Ball touching GoalAI gives 100 and one touching GoalPlayer takes 50, never going below
		// 0: 100 − 50 = 50, while a player goal from 0 stays 0. A GoalAI touch without Ball named
		// scores nothing.
		foreach (string Touch in Touches)
			Run("touch " + Touch);
		Assert.Equal(Points, FootballManager.Instance.Points);
	}

	[Fact]
	public void RaceIsWonByReachingTheLastCheckpointWhileTheRacersWait()
	{
		Start();
		Assert.Contains("Checkpoints: 0/3", Level("PlayRace"));
		// Start positions of both racers, compared at the end to show they never moved while the
		// player stood still.
		Vector3[] Starts = Host.Objects.Where(Go => Go.name == "RaceAI(Clone)").Select(Go => Go.transform.position).ToArray();
		Assert.Equal(2, Starts.Length);
		// Only the next checkpoint is active: RaceCheck0_2 appears once RaceCheck0_1 is reached,
		// and RaceCheck0_1 then hides.
		Assert.False(Host.Objects.First(Go => Go.name == "RaceCheck0_2").activeSelf);
		Assert.Contains("Checkpoints: 1/3", Run("wait 3", "touch RaceCheck0_1"));
		Assert.False(Host.Objects.First(Go => Go.name == "RaceCheck0_1").activeSelf);
		Assert.Contains("Checkpoints: 2/3", Run("touch RaceCheck0_2"));
		string View = Run("touch RaceCheck0_3");
		Assert.True(Shown(ScreenManager.ScreenType.Pass));
		Assert.Contains("CompleteTitle: You won", View);
		Assert.Contains("Your position: 1", View);
		// The car still moves on the pass screen, but the race is finished once.
		Run("leave RaceCheck0_3", "touch RaceCheck0_3");
		// Touching the last checkpoint again after leaving it must not add a second completion.
		Assert.Equal(1, SaveDataManager.Instance.PlayerAnalytics.TotalCompleted);
		Assert.Equal(Starts, Host.Objects.Where(Go => Go.name == "RaceAI(Clone)").Select(Go => Go.transform.position));
	}

	[Fact]
	public void RaceIsLostWhenTheRacersFinishFirstAndARetryStartsAfresh()
	{
		Start();
		Level("PlayRace");
		// Once the player moves, both racers drive their course and finish, each counted once.
		Run("drive 1 0", "wait 0.3", "drive 0 0", "wait 20");
		Assert.Equal(3, RaceManager.Instance.GetPlace());
		string View = Run("touch RaceCheck0_1", "touch RaceCheck0_2", "touch RaceCheck0_3");
		Assert.True(Shown(ScreenManager.ScreenType.Fail));
		Assert.Contains("FailTitle: You lose", View);
		Assert.Contains("FailLabel: Your position: 3", View);
		// With no drive after the retry, the player wins first place again.
		Run("click RetryMission", "wait 2");
		Assert.Contains("Your position: 1", Run("touch RaceCheck0_1", "touch RaceCheck0_2", "touch RaceCheck0_3"));
	}

	[Fact]
	public void TimedRaceHoopsTurnCompleteInOrderAndTheLastInTimePasses()
	{
		Start();
		string View = Level("PlayTimedRace");
		Assert.Contains("Rings: 0/3", View);
		Assert.Contains("TimedRaceTimer: 00:5", View);
		Assert.Contains("Rings: 1/3", Run("touch Hoop0_1"));
		// The passed hoop's ring switches to the TorComplete material, compared by reference.
		Assert.Same(TimedRaceManager.Instance.TorComplete, Find("Ring0_1").GetComponent<Renderer>().sharedMaterial);
		Assert.True(Sound(SoundManager.SoundList.TorComplete).isPlaying);
		// The last hoop does not count before the one ahead of it.
		Run("touch Hoop0_3");
		Assert.True(Shown(ScreenManager.ScreenType.Ingame));
		View = Run("wait 5", "touch Hoop0_2", "touch Hoop0_3");
		Assert.True(Shown(ScreenManager.ScreenType.Pass));
		Assert.Contains("CompleteTitle: All rings in time", View);
		// After the extra 5 s wait, the pass screen is expected to show 55 whole seconds left.
		Assert.Contains("CompleteLabel: Time left: 55 s", View);
	}

	[Fact]
	public void TimedRaceFailsWhenTheCountdownEnds()
	{
		Start();
		Level("PlayTimedRace");
		// One ring of three and then a full minute end on the fail screen, which repeats the ring
		// count.
		string View = Run("touch Hoop0_1", "wait 60");
		Assert.True(Shown(ScreenManager.ScreenType.Fail));
		Assert.Contains("FailTitle: Time is over", View);
		Assert.Contains("FailLabel: Rings: 1/3", View);
	}

	[Fact]
	public void FuelDrainsUntilTheTankIsRefilledAndUnlimitedFuelNeverDrains()
	{
		Start();
		Level("PlayFreeFlight");
		// Driving backwards drains it too.
		Assert.True(Number(Run("drive -1 0", "wait 3"), "Fuel:") < 100);
		// A retry from the pause menu refills the tank to 100%.
		Assert.Contains("Fuel: 100%", Run("click PauseGame", "click RetryMission", "wait 2"));
		// 80 s at full throttle empties the tank and brings up the DoRefuel button.
		string View = Run("drive 1 0", "wait 80");
		Assert.Contains("Fuel: 0%", View);
		Assert.Contains("DoRefuel", View);
		View = Run("click DoRefuel");
		Assert.Contains("Fuel: 100%", View);
		Assert.DoesNotContain("DoRefuel", View);
		// Once unlimited fuel is granted, 5 more seconds leave the tank at 100%.
		GameManager.Instance.OnPurchaseCompleted(new GoogleIABReceipt {sku = IABSKU.UnlimitedFuel});
		Assert.Contains("Fuel: 100%", Run("wait 5"));
	}

	[Fact]
	public void NoticesFadeInAndOutOneAfterAnother()
	{
		Start();
		Level("PlayFreeFlight");
		// Second queues behind First. Traced alpha: 0.5 at 0.5 s while fading in, 1 at 1.5 s, 0.5
		// again at 2.5 s while fading out, and at 3.1 s Second has begun below 0.2.
		IngameMessageManager.Instance.ShowMessage("First", 2, 1);
		IngameMessageManager.Instance.ShowMessage("Second", 2, 1);
		UIWidget Box = IngameMessageManager.Instance.MessageContainer;
		Assert.Contains("Message: First", Run("wait 0.5"));
		Assert.Equal(0.5f, Box.alpha, 0.05);
		Run("wait 1");
		Assert.Equal(1, Box.alpha, 0.05);
		Assert.Contains("Message: First", Run("wait 1"));
		Assert.Equal(0.5f, Box.alpha, 0.05);
		Assert.Contains("Message: Second", Run("wait 0.6"));
		Assert.True(Box.alpha < 0.2f);
		Assert.True(Sound(SoundManager.SoundList.NotificationBeep).isPlaying);
	}

	[Fact]
	public void NoticesDropRepeatsInTheQueueForceShowAndWaitOutsideALevel()
	{
		Start();
		IngameMessageManager M = IngameMessageManager.Instance;
		// Outside a level the first notice waits unseen; in the level A shows for 2 s, then B, once.
		M.ShowMessage("A", 1, 1);
		M.ShowMessage("B", 1, 1);
		M.ShowMessage("B", 1, 1);
		Run("wait 3");
		// Alpha stays 0 in the menu, so the queued notice waits for a level.
		Assert.Equal(0, M.MessageContainer.alpha);
		Level("PlayFreeFlight");
		Assert.Contains("Message: B", Run("wait 3"));
		// B's text stays in the label after it has faded out.
		Assert.True(M.MessageContainer.alpha < 0.05f);
		M.ShowMessage("C", 5, 1);
		// The true argument shows D at once, ahead of the queued C.
		M.ShowMessage("D", 5, 1, true);
		Assert.Contains("Message: D", Run("show"));
	}

	[Fact]
	public void MinimapShowsInGameWithThePlayersMarkerAhead()
	{
		Start();
		MinimapManager Map = MinimapManager.Instance;
		Assert.False(Map.MinimapCamera.gameObject.activeSelf);
		Level("PlayFreeFlight");
		Run("drive 1 0.5", "wait 2");
		Transform Car = Player.transform;
		Assert.True(Map.MinimapCamera.gameObject.activeSelf);
		// The minimap camera sits 100 straight above the car, and the first marker child sits 20
		// along the car's forward.
		Assert.Equal(Car.position + Vector3.up * 100, Map.MinimapCamera.transform.position);
		Assert.Equal(Car.position + Car.forward * 20, Map.MarkerRoot.GetChild(0).position);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void GpsDrawsTheRouteStraightOrAlongThePath(bool Direct)
	{
		Start();
		Level("PlayFreeFlight");
		GPSHandler Gps = LevelManager.Instance.Suspect1GPSHandler;
		// The suspect's GPS handler is switched on so it can draw a route.
		Gps.gameObject.SetActive(true);
		Run("drive 1 0", "wait 1");
		// Two trail points are expected, both at height 100: the car's x and z and then the
		// target, 5 wide. Direct picks the flying colour, and false picks the ground colour.
		Gps.SetDestination(new Vector3(300, 0, -200), true, Direct);
		Run("drive 0 0");
		Vector3 From = Player.transform.position;
		LineRenderer Line = Gps.GPSTrail;
		Assert.True(Line.enabled && Gps.HasPathBeenDrawn);
		Assert.Equal(2, Line.positionCount);
		Assert.Equal(new Vector3(300, 100, -200), Line.GetPosition(1));
		Assert.Equal(new Vector3(From.x, 100, From.z), Line.GetPosition(0));
		Assert.Equal(5, Line.startWidth);
		Assert.Equal(Direct ? Gps.SuspectColorFlying : Gps.SuspectColorGround, Gps.GPSMat.GetColor("_Color"));
	}

	[Fact]
	public void ScenePiecesMergeMeshesAnimateSpinAndWatch()
	{
		Start();
		Run("wait 1");
		Transform Block = Find("HouseBlock").transform;
		// The first three children are the source pieces with renderers off; from index 3 on come
		// the merged meshes, one per material.
		Assert.All(Enumerable.Range(0, 3), i => Assert.False(Block.GetChild(i).GetComponent<MeshRenderer>().enabled));
		var Merged = Enumerable.Range(3, Block.childCount - 3).Select(i => Block.GetChild(i)).ToDictionary(T => T.GetComponent<Renderer>().sharedMaterial.name, T => T.GetComponent<MeshFilter>().mesh);
		Assert.Equal(new[] {"Roof", "Wall"}, Merged.Keys.Order());
		// The same index pattern repeats with 4 and 8 added, so three blocks of vertices follow
		// one another; vertex 11, the last of the third block, is at (25, 1, 0).
		Assert.Equal(new[] {0, 1, 2, 4, 5, 6, 8, 9, 10}, Merged["Wall"].triangles);
		Assert.Equal(new[] {2, 1, 3, 6, 5, 7, 10, 9, 11}, Merged["Roof"].triangles);
		Assert.Equal(new Vector3(25, 1, 0), Merged["Wall"].vertices[11]);

		// Every piece has run as long as the first sign, whose offset moves 0.2 a second.
		Vector2 Offset(string Name) => Find(Name).GetComponent<Renderer>().sharedMaterial.mainTextureOffset;
		// Dividing the offset by 0.2 gives seconds. For example, x 0.24 gives T = 1.2, so the
		// cascade y should read 0.6, the water wheel 12° about z and the billboard 18° about y.
		float T = Offset("TextureAnimatorSign").x / 0.2f;
		Assert.InRange(T, 1, 1.5f);
		Assert.Equal(0.5f * T, Offset("TextureAnimatorCascadeSign").y, 3);
		Assert.Equal(0.1f * Mathf.Cos(T), Offset("TextureAnimatorLacSign").x, 3);
		Assert.Equal(0.05f * Mathf.Cos(2 * T), Offset("TextureAnimatorLacSign").y, 3);
		Vector4 Sea = Find("Sea").GetComponent<Renderer>().sharedMaterial.GetVector("_WaveOffset");
		// Each sea wave component scrolls at 19, 9, −16 or −7 times 0.0025 per second of
		// Time.time. Mathf.Repeat wraps each into 0 to 1, and they are compared within 0.001.
		Assert.Equal(new[] {19, 9, -16, -7f}.Select(V => Mathf.Repeat(V * Time.time * 0.0025f, 1)), new[] {Sea.x, Sea.y, Sea.z, Sea.w}, (A, B) => Mathf.Abs(A - B) < 0.001f);
		Assert.Equal(10 * T, Find("WaterWheel").transform.eulerAngles.z, 1);
		Assert.Equal(15 * T, Find("RotatingBillboard").transform.eulerAngles.y, 1);

		Transform Cctv = Find("CCTV").transform;
		// The camera must face a point 5 above the main camera.
		Vector3 Look = (CameraManager.Instance.MainCamera.transform.position + Vector3.up * 5 - Cctv.position).normalized;
		Assert.True(Gap(Look, Cctv.forward) < 0.001f);
		string CctvTime = Find("CCTVTime").GetComponent<UILabel>().text;
		DateTime Now = DateTime.Now;
		// The label holds the date as dd/MM/yyyy and the long time on a second line. The previous
		// second is also accepted in case the clock ticks between the label update and
		// DateTime.Now.
		Assert.Contains(CctvTime, new[] {Now, Now.AddSeconds(-1)}.Select(D => D.ToString("dd/MM/yyyy") + "\n" + D.ToString("T")));
	}

	[Theory]
	[InlineData(270, -90)]
	[InlineData(-450, -90)]
	[InlineData(540, 180)]
	[InlineData(360, 0)]
	[InlineData(190, -170)]
	public void FixedDegreesLieWithinPlusMinus180(float Angle, float Expected)
	{
		Start();
		// Expected mappings are 270 → −90, −450 → −90, 190 → −170 and 360 → 0, and 540 gives +180
		// rather than −180.
		Assert.Equal(Expected, Player.GetFixedDegrees(Angle));
	}

	[Theory]
	[InlineData(false, 15, 1, 0.5f, true)]
	[InlineData(false, 345, 2, 0.5f, true)]
	[InlineData(false, 345, 1, 0, true)]
	[InlineData(false, 40, 1, 1, false)]
	[InlineData(false, 320, 2, 1, false)]
	[InlineData(true, 90, 1, 0.25f, true)]
	public void RollPercentAndValidRollAreWithinThirtyOrAFullTurn(bool Full, float Angle, int Direction, float Percent, bool Valid)
	{
		Start();
		Player.DoFullRotations = Full;
		// Without full rotations, roll percent runs over 30 degrees: 15 in direction 1 is 15/30 =
		// 0.5, and 345 counts as 15 the other way in direction 2 but as 0 in direction 1. Past 30
		// (40, or 320 in direction 2) reads 1 and is invalid. With DoFullRotations, 90 is a
		// quarter of 360.
		Assert.Equal(Percent, Player.GetRollPercent(Angle, Direction), 4);
		Assert.Equal(Valid, Player.IsValidRoll(Angle, Direction));
	}

	[Theory]
	[InlineData("0", false, 0, 0.5f)]
	[InlineData("-1", false, 0, 0.2f)]
	[InlineData("1", false, 0, 0.7f)]
	[InlineData("0.5", true, 0, 0.8f)]
	[InlineData("0", false, 40, 0.66f)]
	[InlineData("0", false, -60, 0.4f)]
	public void EngineTargetFollowsThrottleJetAndPitchWhileTheWingsAreOut(string Throttle, bool Jet, float Pitch, float Expected)
	{
		Start();
		Level("PlayFreeFlight");
		Player.transform.rotation = Quaternion.Euler(Pitch, 0, 0);
		Run("axis Acceleration 1", "wait 0.1");
		// With the wings in, full throttle still leaves EngineTarget at 0.
		Assert.Equal(0, Player.EngineTarget);
		Run("click ToggleWings", "axis Acceleration " + Throttle);
		if (Jet)
			Run("click ToggleJetEngines");
		// With the wings out, throttle 0, −1 and 1 give 0.5, 0.2 and 0.7, and 0.5 with jets gives
		// 0.8. At throttle 0, a pitch of 40 gives 0.66 and a pitch of −60 gives 0.4.
		Assert.Equal(Expected, Player.EngineTarget, 4);
	}

	[Theory]
	[InlineData(0.8f, 0.5f, 1)]
	[InlineData(-0.8f, -0.5f, -1)]
	[InlineData(0.3f, -0.5f, -0.2f)]
	public void InputAxesAddTheDeviceAndTheScreenWithinOne(float Device, float Screen, float Expected)
	{
		Start();
		// Invariant culture writes the decimal point as "." whatever the machine's locale.
		Run("axis Vertical " + Device.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(Device, InputManager.Instance.GetAxis("Vertical"), 4);
		InputManager.Instance.SetAxis("Vertical", Screen);
		// Device and screen values add and are clamped to ±1: 0.8 + 0.5 = 1.3 becomes 1, and 0.3 −
		// 0.5 = −0.2. The raw axis is expected to follow the same rule.
		Assert.Equal(Expected, InputManager.Instance.GetAxis("Vertical"), 4);
		Assert.Equal(Expected, InputManager.Instance.GetAxisRaw("Vertical"), 4);
	}

	[Theory]
	[InlineData(0, 10, 0, 0, 10)]
	[InlineData(10, 0, 0, 90, 10)]
	[InlineData(-10, 0, 0, -90, 10)]
	[InlineData(0, -10, 0, 180, 10)]
	[InlineData(10, 0, 90, 0, 10)]
	[InlineData(0, 10, 270, 90, 10)]
	[InlineData(0, 0, 45, 0, 0)]
	public void Param2PointGivesTheTurnAndDistanceToAGoal(float X, float Z, float Heading, float Angle, float Distance)
	{
		// No game is started here; Param2Point is built with new and used on its own.
		var P = new Param2Point();
		// The goal is offset by X and Z across and by Distance upward, so the horizontal and
		// vertical distances both equal Distance. angleXZ is the turn from Heading: a goal on +X
		// gives 90 at heading 0 and 0 at heading 90. angleXY is −45 for equal rise and run, and 0
		// when goal and start coincide.
		P.calculParam(new Vector3(1, 2, 3), new Vector3(1 + X, 2 + Distance, 3 + Z), Heading);
		Assert.Equal(Angle, P.angleXZ, 3);
		Assert.Equal(Distance, P.distanceXZ, 3);
		Assert.Equal(Distance, P.distanceY, 3);
		Assert.Equal(Distance == 0 ? 0 : -45, P.angleXY, 3);
	}
}
