// The start: boots the game on the stand-in engine and reads the player's taps from standard input.
// A line naming a cButton.eButton value taps that button; "wait N" runs N frames. After each line it prints the
// game's state, the pages shown, and the player's coins and gems. The data folder is GAME_DATA_DIR (default ./GameData).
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
			cButton.eButton button;
			int frames;
			if (words.Length == 0)
				continue;
			if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out frames))
				EngineStandIn.Run(frames);
			else if (words.Length == 1 && Enum.TryParse(words[0], out button))
			{
				Boot.Press(button);
				EngineStandIn.Step();
			}
			else
				Console.WriteLine("? " + line + " (a cButton.eButton value, or wait N)");
			Report();
		}
		return 0;
	}

	static void Report()
	{
		string pages = string.Join(" ", UnityEngine.Object.FindObjectsOfType<cPage>().Where(p => p.transform.GetChild(0).gameObject.activeSelf).Select(p => p.m_Page));
		Console.WriteLine("state " + global::Main.GameManager.m_State + " | pages " + pages + " | coins " + global::Main.SaveDataPlayer.Coins + " gems " + global::Main.SaveDataPlayer.Gems);
	}
}
