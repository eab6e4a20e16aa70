/*
 * Runs a timed ball match against one AI car. StartGame shows the labels, resets the ball and
 * spawns the AI aimed at it; Update counts down only while started and while the screen manager
 * reports ingame play, refreshing the timer label. Running out calls FinishGame, which reports
 * completion, adds the points to saved coins and stops the AI, while ClearGame hides the labels,
 * zeroes the points and destroys the AI.
 */
using UnityEngine;

public class FootballManager : MonoBehaviour
{
	public static FootballManager Instance;
	public bool IsStarted { get; private set; }
	/// <summary>
	/// Starts at 180 seconds; after FinishGame or ClearGame it is reset to DefaultTime instead.
	/// </summary>
	private float Timer = 3*60;
	public Transform BallStartPosition, AiStartPosition;
	public GameObject AITemplate, AICar;
	public UILabel TimerLabel, PointsLabel;
	public int Points;
	public float DefaultTime;
	public bool isPlayerLastTouch;
	public GameObject FlyButton, Ball;


	void Awake() {
		Instance = (Instance == null) ? this : Instance;
		IsStarted = false;
	}
	
	void Start() {
		
	}
	
	void Update()
	{
		if(IsStarted && ScreenManager.Instance.IsIngame() )
		{
			Timer -= Time.deltaTime;
			if (Timer < 0) {

				FinishGame();

			}else
				GameManager.Instance.UpdateTimeLabel(TimerLabel, Timer);
		}
	}

	public void Goal(bool isPlayersGoal)
	{
		UpdatePoints(isPlayersGoal);
		RespawnBall();
	}

	private void UpdatePoints(bool isPlayersGoal) {
		// A false argument adds 100; true subtracts 50 only when at least 50 remain, so 30 points
		// stay 30.
		if(!isPlayersGoal)
			Points += 100;
		else if(Points >= 50 && isPlayersGoal)
			Points -= 50;

		PointsLabel.text = "Points: " + Points;
	}

	public void RespawnBall() {
		Ball.transform.position = BallStartPosition.position;
		Ball.transform.rotation = BallStartPosition.rotation;
		Ball.SetActive(true);
		// Keeps 7% of the ball's current velocity rather than zeroing it.
		Ball.GetComponent<Rigidbody>().velocity = Ball.GetComponent<Rigidbody>().velocity*0.07f;
	}

	public void StartGame() {
		IsStarted = true;

		TimerLabel.gameObject.SetActive(true);
		PointsLabel.gameObject.SetActive(true);
		RespawnBall();

		FlyButton.SetActive(false);

		AICar = Instantiate(AITemplate, AiStartPosition.position, AiStartPosition.rotation);
		AICar.SetActive(true);
		AICar.GetComponent<AIMain>().target = Ball.transform;


	}

	public void FinishGame() {
		LevelManager.Instance.CompleteLabel.text = "You’ve won " + Points.ToString() + " coins.";
		LevelManager.Instance.CompleteTitle.text = "Time is over";
		LevelManager.Instance.LevelComplete(LevelManager.CompleteReasons.SuspectDestroyed);
		IsStarted = false;
		Timer = DefaultTime;
		SaveDataManager.Instance.PlayerProgress.TotalCoins += Points;
		SaveDataManager.Instance.SaveData();
		FlyButton.SetActive(true);
		AICar.GetComponent<AIMain>().Stop();
	}

	public void ClearGame() {
		IsStarted = false;
		Timer = DefaultTime;
		TimerLabel.gameObject.SetActive(false);
		Points = 0;
		PointsLabel.text = "Points: " + Points;
		PointsLabel.gameObject.SetActive(false);
		FlyButton.SetActive(true);
		Destroy(AICar);
	}

}
