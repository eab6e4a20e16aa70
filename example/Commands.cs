/*
 * Drives the game from text: each line becomes simulated touches, keys, axes or trigger contacts
 * on the host, and the reply is what a player would see. The constructor builds the scene and
 * routes every host report into the shared Out buffer, and a "Quit" report also sets Quit. Run
 * splits the line and lets Do check the word count with Needs and act. It then steps one frame
 * where needed and appends View. Out is emptied before returning, so each reply holds only that
 * command's output.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The player's side of the start: carries out one command a line and tells what a player would
	/// see after it. The tests drive the game through it too.
	/// </summary>
	public class Commands
	{
		readonly StringBuilder Out = new StringBuilder();
		public bool Quit { get; private set; }

		public Commands(string SaveFolder)
		{
			Scene.Build(SaveFolder, Line =>
			{
				Out.AppendLine("log: " + Line);
				// The or-assignment keeps Quit set once any report equals "Quit"; later reports
				// cannot clear it.
				Quit |= Line == "Quit";
			});
		}

		/// <summary>Carries out one command and returns what it printed, then the view.</summary>
		public string Run(string Line)
		{
			string[] W = Line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// A blank line skips Do and the frame, so it returns only the view.
			string Error = (W.Length == 0) ? null : Do(W);
			// Successful commands step one frame so their effect shows in the view; wait advances
			// time itself, and show and quit change nothing.
			if (Error != null)
				Out.AppendLine(Error);
			else if (W.Length > 0 && W[0] != "wait" && W[0] != "show" && W[0] != "quit")
				Host.Frame();
			// Quit may have been set by the command or by a report during the frame; either way no
			// view follows.
			if (!Quit)
				Out.Append(View());
			string Text = Out.ToString();
			Out.Clear();
			return Text;
		}

		string Do(string[] W)
		{
			// Invariant culture makes "0.5" parse the same under any system locale.
			float F(int i) => float.Parse(W[i], CultureInfo.InvariantCulture);
			// Needs counts the command word too: "tilt 1 2" has three words against four, so it
			// gets the usage line.
			if (W.Length < Needs(W[0]))
				return "usage: click|press|release BUTTON, drag X Y, key KEY, axis NAME VALUE, tilt X Y Z, drive THROTTLE STEER, touch|leave OBJECT [OTHER], wait SECONDS, show, quit";
			switch (W[0])
			{
				case "click":
				case "press":
				case "release":
					// The joystick object carries Joystick_NGUI rather than a ButtonHandler, so it
					// is reached through that instance; any other name must match a handler's
					// action type on an active object.
					GameObject Button = (W[1] == "Joystick" && Joystick_NGUI.Instance != null && Joystick_NGUI.Instance.gameObject.activeInHierarchy) ? Joystick_NGUI.Instance.gameObject : Host.Objects.FirstOrDefault(Go => Go.activeInHierarchy && Go.GetComponents<ButtonHandler>().Any(B => B.ButtonActionType.ToString() == W[1]));
					if (Button == null)
						return "no button " + W[1] + " on screen";
					// click sends press, release, then OnClick; press and release each send only
					// their half.
					if (W[0] != "release")
						Host.Send(Button, "OnPress", true);
					if (W[0] != "press")
						Host.Send(Button, "OnPress", false);
					if (W[0] == "click")
						Host.Send(Button, "OnClick");
					return null;
				case "drag":
					if (Joystick_NGUI.Instance == null || !Joystick_NGUI.Instance.gameObject.activeInHierarchy)
						return "the joystick is not on screen";
					Host.Send(Joystick_NGUI.Instance.gameObject, "OnDrag", new Vector2(F(1), F(2)));
					return null;
				case "key":
					if (!Enum.TryParse(W[1], out KeyCode Key))
						return "no key " + W[1];
					Host.PressKey(Key);
					return null;
				case "axis":
					Host.SetAxis(W[1], F(2));
					return null;
				case "tilt":
					Host.Acceleration = new Vector3(F(1), F(2), F(3));
					return null;
				case "drive":
					EVP.VehicleController Car = LevelManager.Instance.PlayerFlightHandler.CurrentVehicleController;
					Car.throttleInput = F(1);
					Car.steerInput = F(2);
					return null;
				case "touch":
				case "leave":
					GameObject Target = Find(W[1]);
					// With one name given, the other side of the contact is the player's vehicle.
					GameObject Other = (W.Length > 2) ? Find(W[2]) : LevelManager.Instance.PlayerFlightHandler.gameObject;
					if (Target == null || Other == null)
						return "no object " + ((Target == null) ? W[1] : W[2]);
					// Both sides of a trigger contact hear of it, as in Unity.
					string Message = (W[0] == "touch") ? "OnTriggerEnter" : "OnTriggerExit";
					// Each side receives the other's collider, and only when that collider exists.
					if (Other.GetComponent<Collider>() != null)
						Host.Send(Target, Message, Other.GetComponent<Collider>());
					if (Target.GetComponent<Collider>() != null)
						Host.Send(Other, Message, Target.GetComponent<Collider>());
					return null;
				case "wait":
					Host.Run(F(1));
					return null;
				case "show":
					return null;
				case "quit":
					Quit = true;
					return null;
			}
			return "unknown command " + W[0];
		}

		static int Needs(string Command)
		{
			switch (Command)
			{
				case "drag": case "axis": case "drive": return 3;
				case "tilt": return 4;
				case "show": case "quit": return 1;
				default: return 2;
			}
		}

		static GameObject Find(string Name)
		{
			// Sorting by the negated active flag puts active objects first, so an active match
			// wins over an inactive one with the same name.
			return Host.Objects.Where(Go => Go.name == Name).OrderBy(Go => !Go.activeInHierarchy).FirstOrDefault();
		}

		/// <summary>The shown screens, labels and buttons, and a line for the world.</summary>
		public static string View()
		{
			var Text = new StringBuilder();
			var Shown = Host.Objects.Where(Go => Go.activeInHierarchy && Go.transform.root == Scene.UI).ToList();
			Text.AppendLine("screens: " + string.Join(", ", ScreenManager.Instance.Screens.Where(S => S.activeSelf).Select(S => S.name)));
			// The pattern removes NGUI colour codes, "[-]" and b, i, s, u tags: "[FFFF00]AGREE &
			// CONTINUE[-]\nPERSONALISED" prints as "AGREE & CONTINUE / PERSONALISED".
			foreach (UILabel Label in Shown.Select(Go => Go.GetComponent<UILabel>()).Where(L => L != null && L.text != string.Empty))
				Text.AppendLine("  " + Label.name + ": " + Regex.Replace(Label.text, @"\[([0-9A-Fa-f]{6}|-|/?[bisu])\]", "").Replace("\n", " / "));
			// Take(1) lists the turn buttons, which carry two handlers, only once.
			Text.AppendLine("buttons: " + string.Join(" ", Shown.SelectMany(Go => Go.GetComponents<ButtonHandler>().Take(1)).Select(B => B.ButtonActionType)));
			FlightHandler Player = LevelManager.Instance.PlayerFlightHandler;
			string Where = Player.gameObject.activeInHierarchy
				? string.Format(CultureInfo.InvariantCulture, "player at {0}, speed {1:0.0} m/s{2}", Player.transform.position, Player.SelfRigidbody.velocity.magnitude, Player.IsFlying ? ", flying" : "")
				: "player not in the world";
			Text.AppendLine("world: " + Where + " | camera " + CameraManager.Instance.CurrentCameraMode + " | traffic " + TrafficLaneManager.Instance.TotalAIVehicles
				+ " | missiles in flight " + WeaponManager.Instance.TotalAwakeMissiles + ", explosions " + WeaponManager.Instance.TotalAwakeExplosions.Sum());
			return Text.ToString();
		}
	}
}
