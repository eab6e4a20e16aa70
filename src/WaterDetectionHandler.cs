using UnityEngine;

/// <summary>
/// Sits on the main camera: in water while inside a "Water" trigger.
/// </summary>
public class WaterDetectionHandler : MonoBehaviour
{
	public bool IsInWater {get; set;}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Water"))
			IsInWater = true;
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Water"))
			IsInWater = false;
	}
}
