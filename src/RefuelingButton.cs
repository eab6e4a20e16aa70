using UnityEngine;

/// <summary>
/// Sits on the refuel button; ButtonHandler's DoRefuel calls it.
/// </summary>
public class RefuelingButton : MonoBehaviour
{
	public static RefuelingButton Instance;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void RefuelButtonClick()
	{
		FuelManager.Instance.ResetFuel();
	}
}
