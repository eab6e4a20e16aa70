using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mode 3: the player flies through a chain of hoops before the countdown ends.
/// </summary>
public class TimedRaceManager : MonoBehaviour
{
	public delegate void TimedRaceHandler();
	/// <summary>Raised on each start so every hoop that joined takes the uncompleted material.</summary>
	public event TimedRaceHandler ClearHoops;

	public static TimedRaceManager Instance;
	public Material TorComplete, TorUnComplete;
	public PlayerCheck currentCheck;
	public List<GameObject> HoopContainers = new List<GameObject>();
	public List<PlayerCheck> FirstHoops = new List<PlayerCheck>();
	public float RaceTime = 60;
	public UILabel TimerLabel, RingLabel;

	private bool IsRunning;
	private float TimeLeft;
	private int RingNum;
	private int TotalRings;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	void Update()
	{
		if (!IsRunning || !ScreenManager.Instance.IsIngame())
			return;

		TimeLeft = Mathf.Max(TimeLeft - Time.deltaTime, 0);
		GameManager.Instance.UpdateTimeLabel(TimerLabel, TimeLeft);
		if (TimeLeft <= 0)
		{
			IsRunning = false;
			LevelManager.Instance.FailTitle.text = "Time is over";
			// LevelFail leaves the label as it is for this reason, so it is set here.
			LevelManager.Instance.FailLabel.gameObject.SetActive(true);
			LevelManager.Instance.FailLabel.text = "Rings: " + RingNum + "/" + TotalRings;
			LevelManager.Instance.LevelFail(LevelManager.FailureReasons.SuspectEscaped);
		}
	}

	public void StartRace()
	{
		int MapID = LevelManager.Instance.CurrentMapID;
		HoopContainers[MapID].SetActive(true);
		if (ClearHoops != null)
			ClearHoops();

		// Only the first hoop counts until it is passed; each one then activates the next.
		TotalRings = 0;
		for (PlayerCheck Hoop = FirstHoops[MapID]; Hoop != null; Hoop = Hoop.NextCheck)
		{
			Hoop.activated = Hoop == FirstHoops[MapID];
			TotalRings++;
		}
		currentCheck = FirstHoops[MapID];
		RingNum = 0;
		UpdateRingLabel();
		TimeLeft = RaceTime;
		GameManager.Instance.UpdateTimeLabel(TimerLabel, TimeLeft);
		TimerLabel.gameObject.SetActive(true);
		RingLabel.gameObject.SetActive(true);
		IsRunning = true;
	}

	public void IncreaceRingNum()
	{
		RingNum++;
		UpdateRingLabel();
	}

	public void FinishRace()
	{
		if (!IsRunning)
			return;

		IsRunning = false;
		IncreaceRingNum();
		LevelManager.Instance.CompleteTitle.text = "All rings in time";
		LevelManager.Instance.CompleteLabel.text = "Time left: " + Mathf.CeilToInt(TimeLeft) + " s";
		LevelManager.Instance.LevelComplete(LevelManager.CompleteReasons.SuspectDestroyed);
	}

	public void ClearGame()
	{
		IsRunning = false;
		TimeLeft = RaceTime;
		RingNum = 0;
		currentCheck = null;
		foreach (GameObject Container in HoopContainers)
		{
			Container.SetActive(false);
		}
		TimerLabel.gameObject.SetActive(false);
		RingLabel.gameObject.SetActive(false);
	}

	private void UpdateRingLabel()
	{
		RingLabel.text = "Rings: " + RingNum + "/" + TotalRings;
	}
}
