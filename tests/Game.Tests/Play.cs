// Starts the game as the start program (host/) does, in a data folder of the test's own, and taps its buttons.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static readonly List<string> Exceptions = new List<string>();

	static Play()
	{
		Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..", "Resources"));
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			if (type == LogType.Exception)
				Exceptions.Add(condition + "\n" + stackTrace);
		};
	}

	static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

	/// <summary>A first start, from an empty data folder (or one holding only the device's native answers).</summary>
	public static void Fresh(string native = null)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		if (native != null)
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "native.json"), native);
		Restart();
	}

	/// <summary>The game started again on the same data folder.</summary>
	public static void Restart()
	{
		EngineStandIn.Reset();
		Exceptions.Clear();
		Boot.BuildScene();
		EngineStandIn.Run(30);
	}

	/// <summary>A player past the intro and the tutorials, on the title screen.</summary>
	public static void AtTitle(string native = null)
	{
		Fresh(native);
		Tap(cButton.eButton.SKIP_FTUE_AND_INTRO);
		Main.SaveDataManager.SaveGame();
		Restart();
	}

	public static void Tap(cButton.eButton button, int frames = 15)
	{
		Boot.Press(button);
		EngineStandIn.Run(frames);
	}

	public static void Wait(int frames) { EngineStandIn.Run(frames); }

	/// <summary>The addresses the game opens (the stand-in's Application.OpenURL logs them) while this runs.</summary>
	public static List<string> URLsOpenedBy(Action act)
	{
		const string prefix = "Application.OpenURL: ";
		List<string> opened = new List<string>();
		Application.LogCallback log = (condition, stackTrace, type) => { if (condition.StartsWith(prefix)) opened.Add(condition.Substring(prefix.Length)); };
		Application.logMessageReceived += log;
		try { act(); }
		finally { Application.logMessageReceived -= log; }
		return opened;
	}

	/// <summary>A racer (the player by default) enters the finish line's trigger.</summary>
	public static void CrossFinishLine(Enums.eAIPlayers racer = Enums.eAIPlayers.NOT_SET) { Boot.CrossFinishLine(racer); }

	public static bool Shown(cPage.ePage page)
	{
		cPage p = Main.UIManager.TryGetPage(page);
		return p != null && p.transform.GetChild(0).gameObject.activeSelf;
	}

	public static cGameManager.eState State { get { return Main.GameManager.m_State; } }
}
