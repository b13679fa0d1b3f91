// The start: boots the game on the stand-in engine and reads the player's input from standard input, one line each:
// a cButton.eButton value taps that button; "wait N" runs N frames; "touch" touches the screen; "finish [AI_1|AI_2]"
// brings that jetski (the player's by default) to the finish line; "pickup" brings the player's to the next coin or
// power-up on the track ahead (Boot.ReachNextPickup) and prints the race's coins and active power-ups; "back" presses
// the device's back key; "type TEXT" types into the open on-screen keyboard; "tap NAME [N]" taps a UI button by its
// object's name (Boot.TapNamed).
// After each line it prints the game's state, the pages shown, and the player's coins and gems. End of input is the
// player leaving the app: the scene is paused, as the engine does. The data folder is GAME_DATA_DIR (default ./GameData).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR")))
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.GetFullPath("GameData"));
		EngineStandIn.SceneLoader = scene => Boot.BuildScene();
		Boot.BuildScene();
		EngineStandIn.Run(30);
		Report();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			try
			{
				if (!Enter(words, line))
					Console.WriteLine("? " + line + " (a cButton.eButton value, wait N, touch, finish [AI_1|AI_2], pickup, back, type TEXT or tap NAME [N])");
			}
			catch (Exception e)
			{
				// As the engine does with an exception thrown by an input's handler: logged, and the next frame runs.
				Debug.LogException(e);
				EngineStandIn.Step();
			}
			Report();
		}
		EngineStandIn.SetApplicationPause(true);
		return 0;
	}

	/// <summary>Plays one line of input; false when it names no input.</summary>
	static bool Enter(string[] words, string line)
	{
		cButton.eButton button;
		Enums.eAIPlayers racer = Enums.eAIPlayers.NOT_SET;
		int number = 1;
		if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out number))
		{
			EngineStandIn.Run(number);
			return true;
		}
		if (words.Length == 1 && Enum.TryParse(words[0], out button))
			Boot.Press(button);
		else if (words[0] == "touch" && words.Length == 1)
			Boot.TouchScreen();
		else if (words[0] == "finish" && (words.Length == 1 || words.Length == 2 && (words[1] == "AI_1" || words[1] == "AI_2") && Enum.TryParse(words[1], out racer)))
			Boot.CrossFinishLine(racer);
		else if (words[0] == "pickup" && words.Length == 1)
		{
			cPlayerController player = global::Main.RaceManager.m_PlayerController;
			Console.WriteLine(!Boot.ReachNextPickup() ? "no pickup left on the track ahead" : "race coins " + global::Main.RaceManager.Coins
				+ " | power-ups " + string.Join(" ", Enum.GetValues<Enums.ePowerups>().Where(player.IsPowerupActive)));
		}
		else if (words[0] == "back" && words.Length == 1)
			Input.PressKey(KeyCode.Escape);
		else if (words[0] == "type" && words.Length > 1)
		{
			if (!Boot.TypeText(line.Substring(line.IndexOf("type") + 5)))
				Console.WriteLine("no on-screen keyboard is open");
		}
		else if (words[0] == "tap" && (words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out number)))
		{
			if (!Boot.TapNamed(words[1], number))
				Console.WriteLine("no active button " + words[1]);
		}
		else
			return false;
		EngineStandIn.Step();
		return true;
	}

	static void Report()
	{
		string pages = string.Join(" ", UnityEngine.Object.FindObjectsOfType<cPage>().Where(p => p.transform.GetChild(0).gameObject.activeSelf).Select(p => p.m_Page));
		Console.WriteLine("state " + global::Main.GameManager.m_State + " | pages " + pages + " | coins " + global::Main.SaveDataPlayer.Coins + " gems " + global::Main.SaveDataPlayer.Gems);
	}
}
