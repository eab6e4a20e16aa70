using UnityEngine;

/// <summary>
/// The level a GoBrief button selects.
/// </summary>
public class LevelButtonData : MonoBehaviour
{
	public int LevelID;
}
