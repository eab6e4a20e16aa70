using UnityEngine;

/// <summary>
/// The inputs an AI pilot wants; FlightHandler reads them instead of the player's.
/// </summary>
public class AIController : MonoBehaviour
{
	public float WantedHorizontal;
	public float WantedVertical;

	public void ResetVehicle()
	{
		WantedHorizontal = 0;
		WantedVertical = 0;
	}
}
