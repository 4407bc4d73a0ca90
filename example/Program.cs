/*
 * Starts the game, then reads standard input one line at a time and passes each command to Run,
 * which acts through Panels, Touches and Engine. Show prints the scene, layout, wallet, visible
 * panels and, in a battle, the buildings. A command that throws prints its message after "!" and
 * the loop goes on. The loop ends on "quit", at the end of input or when the game asks to quit,
 * and the prefs are saved on each of these ways out.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using LorvoTix.BattleTime;
using LorvoTix.Shadow;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// The host: does the engine player's part. It starts the game at the "Loadscreen" scene and
	/// reads one command a line from standard input (see the README); the game's log goes to the
	/// console.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Registration comes first so that the Loadscreen scene has a builder when it is
			// loaded below.
			SceneBuilder.RegisterAll();
			Console.WriteLine("prefs: " + PlayerPrefs.path);
			Engine.LoadFirstScene("Loadscreen");

			string line;
			while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				// Blank lines and lines starting with # are skipped without being echoed.
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line);
				// A bad number, an unknown panel path or a missing argument fails only this line.
				try
				{
					if (!Run(line))
					{
						break;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
			}
			// Reached on every way out of the loop, so settings changed during the run are
			// written.
			PlayerPrefs.Save();
			return 0;
		}

		static bool Run(string line)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// For "type Panel.input hello world", rest is "Panel.input hello world", and the type
			// case cuts off the path to give "hello world" with its inner spaces kept.
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "frames":
					Engine.Frames(int.Parse(words[1]));
					break;
				case "seconds":
					// Rounded up, so a fraction of a frame still runs one whole frame.
					Engine.Frames((int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime));
					break;
				case "click":
					Console.WriteLine(Panels.Click(words[1]));
					break;
				case "toggle":
					// "on" checks the toggle; any other word unchecks it.
					Panels.Find<UIToggle>(words[1]).value = words[2] == "on";
					break;
				case "slide":
					Panels.Find<UIProgressBar>(words[1]).value = float.Parse(words[2], CultureInfo.InvariantCulture);
					break;
				case "type":
					Panels.Find<UIInput>(words[1]).value = rest.Substring(words[1].Length).Trim();
					break;
				case "key":
					UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				case "tap":
					Touches.Tap(Number(words[1]), Number(words[2]));
					break;
				case "drag":
					Touches.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
					break;
				case "show":
					Console.Write(Show());
					break;
				case "load":
					Engine.LoadFirstScene(words[1]);
					break;
				case "focus":
					Engine.SendToAll("OnApplicationFocus", words[1] == "on");
					break;
				case "pause":
					Engine.SendToAll("OnApplicationPause", words[1] == "on");
					break;
				case "net":
					// Any word but "off" makes the network reachable.
					Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "quit":
					// Returning false ends the loop in Main.
					return false;
				default:
					Console.WriteLine("! unknown command " + words[0]);
					break;
			}
			return true;
		}

		static float Number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		/// <summary>The scene, the current layout, each visible panel with its labels' text, and the wallet.</summary>
		static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene: " + Engine.activeSceneName);
			sb.AppendLine("layout: " + Command<Command_SwitchLayout>.instance.currLayout);
			sb.AppendLine("wallet: coins " + Model_Wallet.instance.CashCoins + ", stars " + Model_Wallet.instance.CashStars);
			foreach (MonoBehaviour view in Panels.Views())
			{
				// Only panels whose activeCurrent or activeAnytime is set are listed.
				if (!Panels.Visible(view))
				{
					continue;
				}
				sb.AppendLine("panel " + view.GetType().Name);
				foreach (UILabel label in view.GetComponentsInChildren<UILabel>(false))
				{
					if (!string.IsNullOrEmpty(label.text))
					{
						// Newlines are escaped so that each label stays on one output line.
						sb.AppendLine("  " + Panels.PathOf(label.transform, view.transform) + ": " + label.text.Replace("\n", "\\n"));
					}
				}
			}
			// The building list exists only in the battle scene.
			if (Engine.activeSceneName == "Gameplay")
			{
				// Where the buildings are, so that a player knows where to tap.
				foreach (var b in LorvoTix.BattleTime.Gameplay.Model_LevelHost.instance.listOfBuildings)
				{
					// Population and position are cut to whole numbers.
					sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "building node {0}: player {1}, {2}, population {3}, at {4} {5}",
						b.nodeID, b.playerID, b.type, (int)b.currentPopulation, (int)b.position.x, (int)b.position.y));
				}
			}
			return sb.ToString();
		}
	}
}
