using UnityEngine;

/// <summary>
/// The on-screen stick's thumb: dragging it within Radius feeds InputManager's "Horizontal" and
/// "Vertical" axes (-1..1); letting go or showing it again centres it.
/// </summary>
public class Joystick_NGUI : MonoBehaviour
{
	public static Joystick_NGUI Instance;

	public float Radius = 100;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	void OnEnable()
	{
		ResetPosition();
	}

	void OnDrag(Vector2 Delta)
	{
		Vector3 Position = Vector3.ClampMagnitude(transform.localPosition + new Vector3(Delta.x, Delta.y, 0), Radius);
		transform.localPosition = Position;
		InputManager.Instance.SetAxis("Horizontal", Position.x / Radius);
		InputManager.Instance.SetAxis("Vertical", Position.y / Radius);
	}

	void OnPress(bool IsDown)
	{
		if (!IsDown)
			ResetPosition();
	}

	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
		InputManager.Instance.SetAxis("Horizontal", 0);
		InputManager.Instance.SetAxis("Vertical", 0);
	}
}
