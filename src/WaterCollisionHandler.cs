using UnityEngine;

/// <summary>
/// Sits on each player vehicle: inside a "Water" trigger it is in water, and the player's vehicle
/// entering one during a level fails it.
/// </summary>
public class WaterCollisionHandler : MonoBehaviour
{
	public bool IsInWater {get; set;}

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Water"))
			return;

		IsInWater = true;
		if (LevelManager.Instance.IsInLevel && LevelManager.Instance.PlayerFlightHandler.gameObject == gameObject)
			LevelManager.Instance.LevelFail(LevelManager.FailureReasons.Hydrolock);
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Water"))
			IsInWater = false;
	}

	public void VehicleResetWaterState()
	{
		IsInWater = false;
	}
}
