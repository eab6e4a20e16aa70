using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
	public static ScreenManager Instance;

	public enum ScreenType
	{
		Menu,
		LevelSelect,
		Brief,
		ControlSelect,
		MapSelect,
		Loading,
		Ingame,
		Pause,
		Pass,
		Fail,
		Garage,
		Shop,
		PurchaseMethod,
		Backscreen,
		DataProtection,
	}

	/// <summary>
	/// One screen object per ScreenType, in the enum's order.
	/// </summary>
	public List<GameObject> Screens = new List<GameObject>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	/// <summary>
	/// Shows a screen. With HideOthers false it is laid over the screens already shown.
	/// </summary>
	public void SetScreen(ScreenType Screen, bool HideOthers = true)
	{
		if (HideOthers)
		{
			for (int i = 0; i < Screens.Count; i++)
			{
				if (i != (int)Screen)
				{
					Screens[i].SetActive(false);
				}
			}
		}

		Screens[(int)Screen].SetActive(true);
	}

	public void HideScreen(ScreenType Screen)
	{
		Screens[(int)Screen].SetActive(false);
	}

	public bool IsIngame()
	{
		return Screens[(int)ScreenType.Ingame].activeSelf;
	}
}
