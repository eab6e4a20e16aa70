using UnityEngine;

/// <summary>
/// With tilt controls, feeds InputManager's "Horizontal" and "Vertical" axes with the device's tilt
/// against the calibrated level.
/// </summary>
public class AccelerometerManager : MonoBehaviour
{
	public static AccelerometerManager Instance;

	private Vector3 CalibrationAngle;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	/// <summary>
	/// Takes the present device attitude as level.
	/// </summary>
	public void SetCalibrationAngle()
	{
		CalibrationAngle = Input.acceleration;
	}

	void Update()
	{
		if (GameManager.Instance.SelectedControlMethod == GameManager.ControlMethods.Tilt)
		{
			Vector3 Tilt = Input.acceleration - CalibrationAngle;
			InputManager.Instance.SetAxis("Horizontal", Tilt.x);
			InputManager.Instance.SetAxis("Vertical", Tilt.y);
		}
	}
}
