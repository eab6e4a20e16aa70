using UnityEngine;

/// <summary>
/// The root of the sky traffic; LevelManager.SeamlessTeleport moves its transform.
/// </summary>
public class SkyTrafficManager : MonoBehaviour
{
	public static SkyTrafficManager Instance;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}
}
