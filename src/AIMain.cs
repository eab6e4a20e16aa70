/*
 * Drives an AI car each frame according to the game mode. In Football it chases target. In Race it
 * follows the AICheck chain from firstCheck, switches to the next check's random goal once it is
 * within minDistanceOK, and reports its place after the last check. Both modes check on a timer
 * whether the car is stuck, then turn it around or teleport it. AIMoveToPoint does the driving and
 * returns the remaining horizontal distance.
 */
using UnityEngine;

public class AIMain : MonoBehaviour
{
	// ゴール座標
	private Vector3 vGoal;
	// 次のチェック
	public AICheck firstCheck;
	private AICheck currentCheck;
	private AICheck prevCheck;

	private AIMoveToPoint myAIMove;

	public bool isFinnish;
	/// <summary>
	/// In Race the AI stays still until the player's car moves, meaning its velocity x or z
	/// component goes above 1.
	/// </summary>
	public bool isWaiting = true;

	/// <summary>
	/// This is the arrival radius. Goals are offset by up to half of it, so the default 20 gives up
	/// to 10 units on each axis.
	/// </summary>
	public float minDistanceOK = 20;

	private float StuckTime;
	private Vector3 prevpos;
	private Rigidbody rigidbody;
	internal Transform target;
	void Awake()
	{
		myAIMove = (AIMoveToPoint)GetComponent(typeof(AIMoveToPoint));
		prevpos = gameObject.transform.position;
		// Until the first check is passed, UnStuck sends the car back to firstCheck itself.
		prevCheck = firstCheck;
		rigidbody = gameObject.GetComponent<Rigidbody>();
		isWaiting = true;
	}

	void Start()
	{
		currentCheck = firstCheck;
		if (currentCheck != null) vGoal = currentCheck.GetGoal(minDistanceOK/2);
		isFinnish = false;
	}

	void Update()
	{
		if (!ScreenManager.Instance.IsIngame())
			return;
		switch(LevelManager.Instance.CurrentLevel)
        {
			case VehicleManager.GameModes.Football:
				if (FootballManager.Instance.IsStarted) //Football
				{
					StuckTime += Time.deltaTime;
					// Every 5 seconds, if the car moved less than 5 units in XZ since the last
					// sample, it is turned 180 degrees. The sample and the timer then restart
					// whether or not it was stuck.
					if (StuckTime > 5f)
					{
						float distance = Mathf.Sqrt(Mathf.Pow(prevpos.x - gameObject.transform.position.x, 2) + Mathf.Pow(prevpos.z - gameObject.transform.position.z, 2));
						if (distance < 5)
						{
							
							gameObject.transform.Rotate(Vector3.up, 180);
						}
						prevpos = gameObject.transform.position;
						StuckTime = 0;
					}
					myAIMove.Go(target);
				}
				break;
			case VehicleManager.GameModes.Race:
				if (isWaiting)
				{
					if (LevelManager.Instance.PlayerFlightHandler.GetComponent<Rigidbody>().velocity.x > 1 ||
						LevelManager.Instance.PlayerFlightHandler.GetComponent<Rigidbody>().velocity.z > 1)
					{
						isWaiting = false;
					}
				}
				if (isFinnish || isWaiting) return;
				StuckTime += Time.deltaTime;
				// Race uses a 4-second window and teleports the car instead of turning it.
				if (StuckTime > 4f)
				{
					float distance = Mathf.Sqrt(Mathf.Pow(prevpos.x - gameObject.transform.position.x, 2) + Mathf.Pow(prevpos.z - gameObject.transform.position.z, 2));
					if (distance < 5)
					{
						UnStuck();
					}
					prevpos = gameObject.transform.position;
					StuckTime = 0;
				}
				// The returned distance is horizontal only, so height differences never delay
				// arrival.
				float distanceXZ = myAIMove.Go(vGoal);
				if (distanceXZ < minDistanceOK)
				{
					if (currentCheck.NextCheck != null)
					{
						prevCheck = currentCheck;
						currentCheck = currentCheck.NextCheck;
						vGoal = currentCheck.GetGoal(minDistanceOK / 2);
					}
					else
					{
						isFinnish = true;
						myAIMove.Stop();
						RaceManager.Instance.IncreacePlace();
					}
				}
				break;
        }
	}

	/// <summary>
	/// Velocities are zeroed so the car does not carry its old momentum to the new spot. It is then
	/// placed at the last passed check, facing the check it was heading for.
	/// </summary>
	private void UnStuck()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		gameObject.transform.position = prevCheck.transform.position;
		gameObject.transform.LookAt(currentCheck.transform);
	}

	public void Stop()
	{
		myAIMove.Stop();
	}
}
