using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches a vehicle's siren lights.
/// </summary>
public class SirenHandler : MonoBehaviour
{
	public List<GameObject> SirenLights = new List<GameObject>();

	public void SetSirenState(bool State)
	{
		foreach (GameObject SirenLight in SirenLights)
		{
			SirenLight.SetActive(State);
		}
	}
}
