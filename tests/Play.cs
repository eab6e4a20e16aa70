using Example;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new play of the example's scene with its own save folder, driven through the example's commands.
/// </summary>
public abstract class Play : IDisposable
{
	protected readonly string SaveFolder = Directory.CreateTempSubdirectory("fpc").FullName;
	protected Commands Game;

	/// <summary>Starts the game; with Consent the data-protection screen is agreed to first.</summary>
	protected string Start(bool Consent = true)
	{
		Game = new Commands(SaveFolder);
		string View = Game.Run("show");
		return Consent ? Run("click GDPRAccept") : View;
	}

	/// <summary>Runs the commands and returns what the last one printed.</summary>
	protected string Run(params string[] Lines)
	{
		string Last = string.Empty;
		foreach (string Line in Lines)
		{
			Last = Game.Run(Line);
			Assert.DoesNotContain("no button", Last);
		}
		return Last;
	}

	/// <summary>Starts a mode from the menu with joystick controls and waits out the loading screen.</summary>
	protected string Level(string PlayButton)
	{
		Run("click " + PlayButton);
		if (ScreenManager.Instance.Screens[(int)ScreenManager.ScreenType.ControlSelect].activeSelf)
			Run("click SelectJoystickControls");
		return Run("wait 2");
	}

	protected static bool Shown(ScreenManager.ScreenType Type) => ScreenManager.Instance.Screens[(int)Type].activeSelf;

	protected static FlightHandler Player => LevelManager.Instance.PlayerFlightHandler;

	public void Dispose() => Directory.Delete(SaveFolder, true);
}
