/*
 * A player checkpoint ring that links to the next ring through NextCheck. In Race, passing it
 * makes the next ring current, enables that ring and disables itself; the last ring finishes the
 * race. In TimedRace, only the ring flagged activated counts. Passing it moves the flag on and
 * sets the parent object's material to complete. The ClearHoops event resets that material.
 */
using UnityEngine;

public class PlayerCheck : MonoBehaviour
{
	public bool activated;
	public PlayerCheck NextCheck;

	void Start()
	{
		// In TimedRace, SetDefaultColor runs each time TimedRaceManager raises ClearHoops.
		if (LevelManager.Instance.CurrentLevel == VehicleManager.GameModes.TimedRace)
			TimedRaceManager.Instance.ClearHoops += new TimedRaceManager.TimedRaceHandler(SetDefaultColor);
	}

	void OnTriggerEnter(Collider other)
	{
		// A null NextCheck marks the finish ring. In Race any Player entry finishes the race, with
		// no activated check.
		if (NextCheck == null)
		{
			if(LevelManager.Instance.CurrentLevel == VehicleManager.GameModes.Race && other.tag == "Player"){
				RaceManager.Instance.FinishRace();
			}

			if(LevelManager.Instance.CurrentLevel == VehicleManager.GameModes.TimedRace && activated && other.tag == "Player")
			{
				transform.parent.gameObject.GetComponent<Renderer>().material = TimedRaceManager.Instance.TorComplete;
				SoundManager.Instance.PlaySound(SoundManager.SoundList.TorComplete, 1, 0.1f);
				TimedRaceManager.Instance.FinishRace();
			}
		}
		else if(other.tag == "Player")
		{
			if(LevelManager.Instance.CurrentLevel == VehicleManager.GameModes.Race){
				RaceManager.Instance.currentPlayerCheck = NextCheck;
				RaceManager.Instance.IncreaceCheckNum();
				NextCheck.gameObject.SetActive(true);
				this.gameObject.SetActive(false);
			}

			if(LevelManager.Instance.CurrentLevel == VehicleManager.GameModes.TimedRace && activated){
				TimedRaceManager.Instance.currentCheck = NextCheck;
				activated = false;
				NextCheck.activated = true;
				transform.parent.gameObject.GetComponent<Renderer>().material = TimedRaceManager.Instance.TorComplete;
				SoundManager.Instance.PlaySound(SoundManager.SoundList.TorComplete, 1, 0.1f);
				TimedRaceManager.Instance.IncreaceRingNum();
			}
		}
	}

	private void SetDefaultColor()
	{
		transform.parent.gameObject.GetComponent<Renderer>().material = TimedRaceManager.Instance.TorUnComplete;
	}
}
