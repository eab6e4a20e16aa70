using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One map's race: the player's checkpoint chain, the racers' check chain and their start points.
/// </summary>
[System.Serializable]
public class RaceCourse
{
	public GameObject Container;
	public PlayerCheck FirstCheck;
	public AICheck FirstAICheck;
	public List<Transform> AIStartPositions = new List<Transform>();
}

/// <summary>
/// Mode 2: the player drives through a chain of checkpoints against AI racers.
/// </summary>
public class RaceManager : MonoBehaviour
{
	public static RaceManager Instance;
	public List<RaceCourse> Courses = new List<RaceCourse>();
	public GameObject AITemplate;
	public UILabel CheckpointLabel;
	public PlayerCheck currentPlayerCheck;

	private bool IsRunning;
	private int Place = 1;
	private int CheckNum;
	private int TotalChecks;
	private List<AIMain> Racers = new List<AIMain>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void StartRace()
	{
		RaceCourse Course = Courses[LevelManager.Instance.CurrentMapID];
		Course.Container.SetActive(true);

		// Only the first checkpoint shows; each one shows the next when it is passed.
		TotalChecks = 0;
		for (PlayerCheck Check = Course.FirstCheck; Check != null; Check = Check.NextCheck)
		{
			Check.gameObject.SetActive(Check == Course.FirstCheck);
			TotalChecks++;
		}
		currentPlayerCheck = Course.FirstCheck;
		Place = 1;
		CheckNum = 0;
		IsRunning = true;
		UpdateCheckpointLabel();
		CheckpointLabel.gameObject.SetActive(true);

		// The template is inactive, so firstCheck is set before the racer's Awake reads it.
		foreach (Transform StartPoint in Course.AIStartPositions)
		{
			GameObject Racer = Instantiate(AITemplate, StartPoint.position, StartPoint.rotation);
			AIMain RacerAI = Racer.GetComponent<AIMain>();
			RacerAI.firstCheck = Course.FirstAICheck;
			Racer.SetActive(true);
			Racers.Add(RacerAI);
		}
	}

	public void IncreaceCheckNum()
	{
		CheckNum++;
		UpdateCheckpointLabel();
	}

	/// <summary>
	/// A racer reached its last check before the player reached the finish.
	/// </summary>
	public void IncreacePlace()
	{
		Place++;
	}

	public int GetPlace()
	{
		return Place;
	}

	public void FinishRace()
	{
		if (!IsRunning)
			return;

		IsRunning = false;
		IncreaceCheckNum();
		foreach (AIMain Racer in Racers)
		{
			Racer.Stop();
		}

		if (Place == 1)
		{
			LevelManager.Instance.CompleteTitle.text = "You won";
			LevelManager.Instance.CompleteLabel.text = "Your position: 1";
			LevelManager.Instance.LevelComplete(LevelManager.CompleteReasons.SuspectDestroyed);
		}
		else
		{
			LevelManager.Instance.LevelFail(LevelManager.FailureReasons.LoseRace);
		}
	}

	public void ClearGame()
	{
		foreach (AIMain Racer in Racers)
		{
			Destroy(Racer.gameObject);
		}
		Racers.Clear();
		foreach (RaceCourse Course in Courses)
		{
			Course.Container.SetActive(false);
		}
		CheckpointLabel.gameObject.SetActive(false);
		currentPlayerCheck = null;
		IsRunning = false;
		Place = 1;
		CheckNum = 0;
	}

	private void UpdateCheckpointLabel()
	{
		CheckpointLabel.text = "Checkpoints: " + CheckNum + "/" + TotalChecks;
	}
}
