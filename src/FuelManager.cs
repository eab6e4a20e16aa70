using UnityEngine;

/// <summary>
/// The player's fuel: it drains with speed, and an empty tank shows the refuel button.
/// </summary>
public class FuelManager : MonoBehaviour
{
	public static FuelManager Instance;
	public float MaxFuel = 3000;
	public UILabel FuelLabel;
	public GameObject RefuelButton;
	public float Fuel {get; set;}

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
		Fuel = MaxFuel;
		UpdateFuelLabel();
	}

	public void DrainFuel(float Amount)
	{
		if (SaveDataManager.Instance.PlayerProgress.IsUnlimFuel)
			return;

		Fuel = Mathf.Clamp(Fuel - Mathf.Abs(Amount), 0, MaxFuel);
		UpdateFuelLabel();
		if (Fuel <= 0)
			RefuelButton.SetActive(true);
	}

	public void ResetFuel()
	{
		Fuel = MaxFuel;
		UpdateFuelLabel();
		RefuelButton.SetActive(false);
	}

	private void UpdateFuelLabel()
	{
		FuelLabel.text = "Fuel: " + Mathf.CeilToInt(100 * Fuel / MaxFuel) + "%";
	}
}
