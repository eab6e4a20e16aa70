using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bar per suspect; the bars beyond the suspect count are hidden.
/// </summary>
public class SuspectBarManager : MonoBehaviour
{
	public static SuspectBarManager Instance;
	public List<GameObject> Bars = new List<GameObject>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void SetupBars(List<SuspectDataStorage> Suspects)
	{
		int Count = (Suspects == null) ? 0 : Suspects.Count;
		for (int i = 0; i < Bars.Count; i++)
		{
			Bars[i].SetActive(i < Count);
		}
	}
}
