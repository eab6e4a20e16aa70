/*
 * Loads one JSON file into the progress, analytics and settings objects when the component wakes,
 * and SaveData writes all three back together. The private SaveFile wrapper gives the file its
 * shape, and LoadIsComplete turns true once Awake has assigned the data.
 */
using UnityEngine;
using System.IO;
using System.Text.Json;

[System.Serializable]
public class ProgressData
{
	public int TotalCoins;
	public bool IsUnlockedNewEnv;
	public bool IsAdsDisabled;
	public bool IsUnlimFuel;
	// One flag per buyable vehicle (vehicles 1 and 2).
	public bool[] IsUnlockedCar = new bool[2];
}

[System.Serializable]
public class AnalyticsData
{
	public bool HasSelectedControls;
	public bool HasAgreeGDPR;
	public int TotalSkipped;
	public int TotalRetries;
	public int TotalCompleted;
	public int TotalFailed;
}

[System.Serializable]
public class SettingsData
{
	public GameManager.ControlMethods ControlMethod;
}

/// <summary>
/// Keeps progress, analytics and settings in one JSON file under Application.persistentDataPath.
/// </summary>
public class SaveDataManager : MonoBehaviour
{
	public static SaveDataManager Instance;

	public ProgressData PlayerProgress = new ProgressData();
	public AnalyticsData PlayerAnalytics = new AnalyticsData();
	public SettingsData PlayerSettings = new SettingsData();

	public string FileName = "save.json";

	public bool LoadIsComplete { get; set; }

	class SaveFile
	{
		public ProgressData PlayerProgress = new ProgressData();
		public AnalyticsData PlayerAnalytics = new AnalyticsData();
		public SettingsData PlayerSettings = new SettingsData();
	}

	/// <summary>
	/// IncludeFields is needed because these classes hold public fields, which System.Text.Json
	/// skips by default.
	/// </summary>
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// The path is built on each use, so a FileName set before Awake or before a save applies to
	/// both loading and saving.
	/// </summary>
	string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;

		// No file yet means a first launch: fresh data.
		SaveFile Data = File.Exists(FilePath) ? JsonSerializer.Deserialize<SaveFile>(File.ReadAllText(FilePath), Options) : new SaveFile();
		// Replaces the inspector's default objects, so any references taken before this point
		// still hold the old ones.
		PlayerProgress = Data.PlayerProgress;
		PlayerAnalytics = Data.PlayerAnalytics;
		PlayerSettings = Data.PlayerSettings;
		LoadIsComplete = true;
	}

	public void SaveData()
	{
		// The wrapper holds the live objects, so the file records their state at the moment of
		// this call.
		SaveFile Data = new SaveFile { PlayerProgress = PlayerProgress, PlayerAnalytics = PlayerAnalytics, PlayerSettings = PlayerSettings };
		File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, Options));
	}
}
