/*
 * Runs a play session from choosing mode and map, through building the level and tracking time and
 * results, to tearing it down. SetupMode and SetupMap record the choices. SetupLevel copies the
 * mode into CurrentLevel and prepares that mode's HUD and traffic, then SetupLevelCoroutine swaps
 * maps behind a loading screen, places the player and starts the mode's manager. LevelComplete,
 * LevelFail and LevelQuit end play. CleanupLevel resets the player, input, siren and mode
 * managers, either fully or keeping traffic for a restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Links a spawned vehicle to its cached components. AddVehicle must run before RepositionVehicle,
/// which reads SelfGameObject.
/// </summary>
[System.Serializable]
public class SuspectDataStorage
{
 public int VehicleID = 0;
 public Transform CarPositionTemplate;
 public GameObject SelfGameObject {get; set;}
 public Transform SelfTransform {get; set;}
 public EVP.VehicleDamage SelfVehicleDamage {get; set;}
 public FlightHandler SelfFlightHandler {get; set;}
 public AIController SelfAIController {get; set;}
 public int CurrentMinimapID {get; set;}
 
 public void AddVehicle(GameObject InGameObject)
 {
  SelfGameObject = InGameObject;
  SelfTransform = InGameObject.transform;
  SelfVehicleDamage = InGameObject.GetComponent<EVP.VehicleDamage>();
  SelfFlightHandler = InGameObject.GetComponent<FlightHandler>();
  SelfAIController = InGameObject.GetComponent<AIController>();
 }
 
 public void RepositionVehicle(Transform WantedTransform)
 {
  SelfGameObject.transform.position = WantedTransform.position;
  SelfGameObject.transform.rotation = WantedTransform.rotation;
  SelfTransform = SelfGameObject.transform;
 }
}

/// <summary>
/// Per-mode data indexed by mode number. PlayerSpawnTransform is indexed by map ID, so it needs an
/// entry for every map used with that mode.
/// </summary>
[System.Serializable]
public class LevelDataStorage
{
 public string ModeTitle = string.Empty;
 [TextArea(3, 10)]
 public string ModeDescription = string.Empty;
 public GameObject Container;
 public GameObject Map;
 public List<Transform> PlayerSpawnTransform = new List<Transform>();
}

public class LevelManager : MonoBehaviour
{
 public enum LevelTypes {AnySuspect, AllSuspects, CertainSuspect}
 public enum SirenTypes {None, Stinger, Wail, Yelp}
 public enum CompleteReasons {SuspectCrashedWater, SuspectDestroyed}
 public enum FailureReasons {SuspectEscaped, Hydrolock, LoseRace}
 
 public static LevelManager Instance;
 public bool IsInLevel {get; set;}
 public int CurrentLevel {get; set;}
 public float TimeInLevel {get; set;}
 public int CurrentTotalSuspectsDestroyed {get; set;}
 public int CurrentTotalSuspectsEscaped {get; set;}
 public int PlayerCarID {get; set;}
 public int CurrentMapID {get; set;}
 public List<GameObject> Maps = new List<GameObject>();
 public int CurrentMode {get; set;}
 public FlightHandler PlayerFlightHandler;
 public SirenHandler PlayerSirenHandler;
 public UILabel BriefTitle;
 public UILabel BriefDescription;
 public UILabel CompleteLabel;
 public UILabel CompleteTitle;
 public UILabel FailLabel;
 public UILabel FailTitle;
 public GPSHandler Suspect1GPSHandler;
 public GPSHandler Suspect2GPSHandler;
 /// <summary>
 /// The public field is what Unity serializes, and LevelData2 only wraps it.
 /// </summary>
 public List<LevelDataStorage> _LevelData2 = new List<LevelDataStorage>();
 public List<LevelDataStorage> LevelData2 { get {return _LevelData2;} set {_LevelData2 = value;} }
 public bool SirenState {get; set;}
 public List<GameObject> AICarTemplate = new List<GameObject>();
 public SirenTypes SirenActiveType { get; set; }
 public UILabel SirenStateLabel;
 public bool AllLevelsCheatActive {get; set;}
 public int PlayerMarkerID {get; set;}
 public bool IsLevelInPassOnlyState {get; set;}
 public GameObject MissionEndButton;

 void Awake()
 {
  Instance = (Instance == null) ? this : Instance;
 }
 
 void Start()
 {
  // The player is registered with traffic and the minimap once. CleanupLevel(true) then puts
  // everything in the out-of-level state before any mode is picked.
  TrafficLaneManager.Instance.AddMonitoredTransform(PlayerFlightHandler.transform);
  
  CleanupLevel(true);
  MinimapManager.Instance.PlayerTransform = PlayerFlightHandler.transform;
  PlayerMarkerID = MinimapManager.Instance.CreateMarker(MinimapManager.MarkerType.SelfMarker, PlayerFlightHandler.transform.position, 0.0F, new Vector3(1,1.3f,1), Color.yellow, true, false, false, MinimapManager.MarkerStates.Visible, MinimapManager.MarkerSprites.SelfMarker, MinimapManager.MarkerSprites.SelfMarker);
  CurrentMapID = 1;
 }
 
 void Update()
 {
  if (!IsInLevel)
  {
   return;
  }
  
  // SetupLevel resets this counter to zero.
  TimeInLevel += Time.deltaTime;
 }
 
 /// <summary>
 /// Shifts the player, camera, live engine particles and sky traffic by the same offset, so their
 /// positions relative to each other stay unchanged after the jump.
 /// </summary>
 public void SeamlessTeleport(Vector3 MovementAmount)
 {
  PlayerFlightHandler.transform.position += MovementAmount;
  CameraManager.Instance.SeamlessTeleport(MovementAmount);
  
  MoveParticles(PlayerFlightHandler.WingHandler.JetEngineParticlesLeft, MovementAmount);
  MoveParticles(PlayerFlightHandler.WingHandler.JetEngineParticlesRight, MovementAmount);
  
  SkyTrafficManager.Instance.transform.position += MovementAmount;
 }
 
 public void MoveParticles(ParticleSystem InParticleSystem, Vector3 MovementAmount)
 {
  // Particles are copied out, offset one by one and written back, since editing the copied array
  // alone does not move them.
  ParticleSystem.Particle[] ps = new ParticleSystem.Particle[InParticleSystem.particleCount];
  InParticleSystem.GetParticles(ps);
  
  for (int i=0; i < ps.Length; i++)
  {
   ps[i].position += MovementAmount;
  }
  
  InParticleSystem.SetParticles(ps, ps.Length);
 }
 
 public void OnSuspectDestroyed(int SuspectID)
 {
  CurrentTotalSuspectsDestroyed++;
 }
 
 public void OnSuspectEscaped(int SuspectID)
 {
  CurrentTotalSuspectsEscaped++;
 }
 
 public void MarkSelectedLevel(int LevelID)
 {
  CurrentLevel = LevelID;
  // A negative ID is still stored but skips the task label refresh.
  if (LevelID < 0)
  {
   return;
  }

  IngameLabelManager.Instance.UpdateLabel(IngameLabelManager.LabelType.Task);
 }
 
 public void SetupMode(int ModeID)
 {
  CurrentMode = ModeID;
 }
 
 public void SetupMap(int MapID = 0)
 {
  CurrentMapID = MapID;
 }
 
 public void SetupLevel()
 {
  // CurrentLevel holds the mode number, so it indexes LevelData2 and is compared with the
  // GameModes values below. If controls were never chosen, the control-select screen opens and
  // IsInLevel stays false.
  CurrentLevel = CurrentMode;
  if (!SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls)
  {
   ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ControlSelect);
   return;
  }
  
  IsInLevel = true;
  TimeInLevel = 0.0F;
  LevelDataStorage LData = LevelData2[CurrentLevel];
  BriefTitle.text = LData.ModeTitle;
  BriefDescription.text = LData.ModeDescription;
  
  // Football, race and timed race start in the coroutine. Free flight and timed race fill traffic
  // on the active map.
  switch (CurrentLevel)
  {
   case VehicleManager.GameModes.FreeFlight:
    MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Suspect);
    Suspect1GPSHandler.gameObject.SetActive(false);
    Suspect2GPSHandler.gameObject.SetActive(false);
    SuspectBarManager.Instance.SetupBars(null);
    WeaponManager.Instance.SetLevelAmmoCounts(-1, -1);
    
    TrafficLaneManager.Instance.SetActiveMap(CurrentMapID);
    // Free flight fills traffic to 150 vehicles, or 50 on map 1. The loop relies on each spawn
    // raising TotalAIVehicles.
    int MaxAmount = 150;
    if (CurrentMapID == 1)
    {
     MaxAmount = 50;
    }
    
    while (TrafficLaneManager.Instance.TotalAIVehicles < MaxAmount)
    {
     TrafficLaneManager.Instance.SpawnRandomTrafficVehicle();
    }
   break;

   case VehicleManager.GameModes.Football:
    MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Suspect);
    Suspect1GPSHandler.gameObject.SetActive(false);
    Suspect2GPSHandler.gameObject.SetActive(false);
    SuspectBarManager.Instance.SetupBars(null);
    WeaponManager.Instance.SetLevelAmmoCounts(-1, -1);
    // Football and race clear all traffic instead of filling it.
    TrafficLaneManager.Instance.DespawnAllTraffic();
   break;

   case VehicleManager.GameModes.Race:
    MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Suspect);
    Suspect1GPSHandler.gameObject.SetActive(false);
    Suspect2GPSHandler.gameObject.SetActive(false);
    SuspectBarManager.Instance.SetupBars(null);
    WeaponManager.Instance.SetLevelAmmoCounts(-1, -1);
    TrafficLaneManager.Instance.DespawnAllTraffic();
    break;
    
   case VehicleManager.GameModes.TimedRace:
    MinimapManager.Instance.ClearMarkers(MinimapManager.MarkerType.Suspect);
    Suspect1GPSHandler.gameObject.SetActive(false);
    Suspect2GPSHandler.gameObject.SetActive(false);
    SuspectBarManager.Instance.SetupBars(null);
    WeaponManager.Instance.SetLevelAmmoCounts(-1, -1);
   
    TrafficLaneManager.Instance.SetActiveMap(CurrentMapID);
    // Timed race fills the active map to 70 vehicles whatever the map.
    while (TrafficLaneManager.Instance.TotalAIVehicles < 70)
    {
     TrafficLaneManager.Instance.SpawnRandomTrafficVehicle();
    }
   break;
  }
  
  // After this setup, the coroutine does the rest for every mode.
  StartCoroutine(SetupLevelCoroutine(true));
 }
 
 IEnumerator SetupLevelCoroutine(bool IsFreeFlight)
 {
  ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Loading);
  
  yield return new WaitForSecondsRealtime(0.5F);
  
  if (GameManager.Instance.InterstitialWanted)
  {
   AdMob_Manager.Instance.LoadInterstitial(true);
   
   float TotalWaitTime = 0.0F;
   // Waits frame by frame while the ad is loading and not ready, up to MaxInterstitialWaitTime.
   // The counter adds Time.deltaTime, so it follows scaled time, unlike the realtime waits.
   while(!AdMob_Manager.Instance.IntIsReady && AdMob_Manager.Instance.IntIsLoading && TotalWaitTime <= GameManager.Instance.MaxInterstitialWaitTime)
   {
    TotalWaitTime += Time.deltaTime;
    yield return null;
   }
   
   // The extra half second runs when the ad is ready, not wanted visible, or no longer loading. If
   // the ad is still loading after the timeout, play continues at once.
   if (AdMob_Manager.Instance.IntIsReady || !AdMob_Manager.Instance.IntWantedVisible || !AdMob_Manager.Instance.IntIsLoading)
   {
    yield return new WaitForEndOfFrame();
    yield return new WaitForSecondsRealtime(0.5F);
   }
  }
  else
  {
   yield return new WaitForSecondsRealtime(0.5F);
  }

  for (int i=0; i<10; i++)
  {
   yield return new WaitForEndOfFrame();
  }
  
  // Every map, per-level and shared, is hidden first so that only one map is active afterwards.
  for (int i=0; i<LevelData2.Count; i++)
  {
   if (LevelData2[i].Map != null)
   {
    LevelData2[i].Map.SetActive(false);
   }
  }
  
  for (int i=0; i<Maps.Count; i++)
  {
   if (Maps[i] != null)
   {
    Maps[i].SetActive(false);
   }
  }
  
  // A level's own Map takes priority. Otherwise the shared map at CurrentMapID is used, so
  // CurrentMapID 1 shows Maps[1].
  if (LevelData2[CurrentLevel].Map != null)
  {
   LevelData2[CurrentLevel].Map.SetActive(true);
  }
  else
  {
   Maps[CurrentMapID].SetActive(true);
  }
  
  PlayerFlightHandler.gameObject.transform.position = LevelData2[CurrentLevel].PlayerSpawnTransform[CurrentMapID].position;
  PlayerFlightHandler.gameObject.transform.rotation = LevelData2[CurrentLevel].PlayerSpawnTransform[CurrentMapID].rotation;
  // Velocity is zeroed so the plane keeps no speed from before the reset.
  PlayerFlightHandler.SelfRigidbody.velocity = Vector3.zero;
  PlayerFlightHandler.gameObject.SetActive(true);
  
  AdMob_Manager.Instance.CancelInterstitial();
  AdMob_Manager.Instance.HideBanner(false);
  CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Ingame);
  ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
  
  // The accelerometer is calibrated on every level start, after the in-game screen is shown.
  AccelerometerManager.Instance.SetCalibrationAngle();
  
  if (CurrentLevel == VehicleManager.GameModes.Football)
  {
   FootballManager.Instance.StartGame();
  }
  if (CurrentLevel == VehicleManager.GameModes.Race)
  {
   RaceManager.Instance.StartRace();
  }
  if (CurrentLevel == VehicleManager.GameModes.TimedRace)
  {
   TimedRaceManager.Instance.StartRace();
   // The camera is placed 6 units behind the spawn point along its forward direction, and that
   // position is stored as the camera's last one.
   CameraManager.Instance.MainCamera.transform.position = LevelData2[CurrentLevel].PlayerSpawnTransform[CurrentMapID].position - (6.0F * LevelData2[CurrentLevel].PlayerSpawnTransform[CurrentMapID].forward);
   CameraManager.Instance.SetLastPositionToCurrent();
  }
  
  // A fresh interstitial is loaded for later, and the flag is cleared. The next ad then needs
  // LevelComplete, PlayNextLevel or an even-numbered retry.
  AdMob_Manager.Instance.LoadInterstitial();
  GameManager.Instance.InterstitialWanted = false;
 }
 
 /// <summary>
 /// FullCleanup also resets CurrentLevel to -1 and despawns all traffic. RestartLevel passes false,
 /// which keeps the traffic already on the map.
 /// </summary>
 void CleanupLevel(bool FullCleanup)
 {
  GameManager.Instance.SetPausedState(false);
  CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
  ChangeSirenType(SirenTypes.None);
  IsLevelInPassOnlyState = false;
  
  MissionEndButton.SetActive(false);
  
  CurrentTotalSuspectsDestroyed = 0;
  CurrentTotalSuspectsEscaped = 0;
  
  // Every vehicle in VehicleManager is deactivated, not only suspects.
  foreach (FlightHandler FH in VehicleManager.Instance.Vehicles)
  {
   FH.gameObject.SetActive(false);
  }
  if (PlayerFlightHandler != null)
  {
   PlayerFlightHandler.SelfRigidbody.velocity = Vector3.zero;
   PlayerFlightHandler.SelfRigidbody.angularVelocity = Vector3.zero;
   PlayerFlightHandler.SelfRigidbody.drag = 0.0F;
  }
  if (Joystick_NGUI.Instance != null)
  {
   Joystick_NGUI.Instance.ResetPosition();
  }
  if (InputManager.Instance != null)
  {
   // Code-set axes are zeroed so virtual input from the last session does not carry into the next
   // one.
   InputManager.Instance.SetAxis("Vertical", 0.0F);
   InputManager.Instance.SetAxis("Horizontal", 0.0F);
   InputManager.Instance.SetAxis("Acceleration", 0.0F);
  }
  PlayerFlightHandler.ResetVehicle();
  PlayerFlightHandler.SelfWaterCollisionHandler.VehicleResetWaterState();
  PlayerFlightHandler.SelfVehicleDamage.Repair();
  // The player stays inactive until SetupLevelCoroutine places and re-enables it.
  PlayerFlightHandler.gameObject.SetActive(false);
  IsInLevel = false;
  
  if (FullCleanup)
  {
   CurrentLevel = -1;
  }
  
  GameManager.Instance.SetFlyControls(false);
  FootballManager.Instance.ClearGame(); 
  RaceManager.Instance.ClearGame();
  TimedRaceManager.Instance.ClearGame();
  if (FullCleanup)
  {
   TrafficLaneManager.Instance.DespawnAllTraffic();
  }
 }
 
 public void PlayNextLevel()
 {
  // Flags an interstitial for the next level start and returns to level select.
  GameManager.Instance.InterstitialWanted = true;
  CleanupLevel(true);
  ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.LevelSelect);
 }
 
 public void SkipLevel()
 {
  SaveDataManager.Instance.PlayerAnalytics.TotalSkipped++;
  SaveDataManager.Instance.SaveData();
  PlayNextLevel();
 }
 
 public void RestartLevel()
 {
  CleanupLevel(false);
  SaveDataManager.Instance.PlayerAnalytics.TotalRetries++;
  SaveDataManager.Instance.SaveData();
  // Every second retry asks for an interstitial: retry counts 2, 4 and 6 do, while 1, 3 and 5 do
  // not.
  if (SaveDataManager.Instance.PlayerAnalytics.TotalRetries % 2 == 0 && SaveDataManager.Instance.PlayerAnalytics.TotalRetries > 0)
  {
   GameManager.Instance.InterstitialWanted = true;
  }
  FuelManager.Instance.ResetFuel();
  // SetupLevel reads CurrentMode again, so the same mode restarts.
  SetupLevel();
 }
 
 public void LevelComplete(CompleteReasons Reason)
 {
  // No cleanup runs here. PlayNextLevel, SkipLevel and RestartLevel are the paths in this class
  // that perform it.
  CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
  ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pass);
  IsInLevel = false;
  
  SaveDataManager.Instance.PlayerAnalytics.TotalCompleted++;
  SaveDataManager.Instance.SaveData();
  
  GameManager.Instance.InterstitialWanted = true;
 }
 
 public void LevelFail(FailureReasons FailReason)
 {
  // In pass-only state, any failure counts as a completion instead.
  if (IsLevelInPassOnlyState)
  {
   LevelComplete(CompleteReasons.SuspectDestroyed);
   return;
  }
 
  CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
  ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Fail);
  IsInLevel = false;
  
  switch (FailReason)
  {
   case FailureReasons.Hydrolock:
    FailTitle.text = "You drowned";
    FailLabel.gameObject.SetActive(false);
   break;
   
   // SuspectEscaped leaves the fail title and label as earlier runs set them.
   case FailureReasons.SuspectEscaped:
   break;
   
   case FailureReasons.LoseRace:
    FailTitle.text = "You lose";
    FailLabel.gameObject.SetActive(true);
    FailLabel.text = "Your position: " + RaceManager.Instance.GetPlace();
   break;
  }
  
  SaveDataManager.Instance.PlayerAnalytics.TotalFailed++;
  SaveDataManager.Instance.SaveData();
 }
 
 public void LevelQuit()
 {
  // In pass-only state, a quit also becomes a completion, and no cleanup runs.
  if (IsLevelInPassOnlyState)
  {
   LevelComplete(CompleteReasons.SuspectDestroyed);
   return;
  }
 
  CleanupLevel(true);
 }
 
 public void ChangeSirenType(SirenTypes Type) 
 {
  SirenActiveType = Type;
  
  // SirenStringer is only a starting value. With None, no sound is played.
  SoundManager.SoundList SoundToPlay = SoundManager.SoundList.SirenStringer;

  switch (Type)
  {
   case SirenTypes.Stinger:
    SoundToPlay = SoundManager.SoundList.SirenStringer;
    SirenStateLabel.text = "[b]Siren Mode[/b]\n[FFAA00]Stinger[-]";
   break;
   
   case SirenTypes.Wail:
    SoundToPlay = SoundManager.SoundList.SirenWail;
    SirenStateLabel.text = "[b]Siren Mode[/b]\n[FFAA00]Wail[-]";
   break;
   
   case SirenTypes.Yelp:
    SoundToPlay = SoundManager.SoundList.SirenYelp;
    SirenStateLabel.text = "[b]Siren Mode[/b]\n[FFAA00]Yelp[-]";
   break;
   
   case SirenTypes.None:
    SirenStateLabel.text = "[b]Siren Mode[/b]\n[FF6600]Inactive[-]";
   break;
  }

  // All three siren sounds are stopped before the new one starts, so at most one of them plays.
  SoundManager.Instance.StopSound(SoundManager.SoundList.SirenStringer);
  SoundManager.Instance.StopSound(SoundManager.SoundList.SirenWail);
  SoundManager.Instance.StopSound(SoundManager.SoundList.SirenYelp);
  
  if (Type != SirenTypes.None)
  {
   SoundManager.Instance.PlaySound(SoundToPlay, 1.0F, 1.0F, true);
   SetSirenState(true);
  }
  else
  {
   SetSirenState(false);
  }
 }
 
 public void ToggleSirenState()
 {
  SetSirenState(!SirenState);
 }
 
 public void SetSirenState(bool State)
 {
  // Returns early when the state is unchanged, so PlayerSirenHandler is told only of a real
  // change. ChangeSirenType also goes through here.
  if (SirenState == State)
  {
   return;
  }

  SirenState = State;
  PlayerSirenHandler.SetSirenState(SirenState);
 }
}
