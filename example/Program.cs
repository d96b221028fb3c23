// The start: plays the host's part (what Unity does). It builds the first scene's objects the way the
// scene file would, registers the prefabs and scenes that the game loads (the builders beside this file),
// then runs the frame loop: publisher splash, splash, loading screen, main menu, then the typed commands
// (Commands.cs), and quits at their end. The game's own classes do the rest.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0) Host.DataPath = Path.GetFullPath(args[0]);
		var main = Scenes.FirstScene();
		// Settings (README): what the build's inspector sets, and the cross-promotion addresses.
		main.Config.LevelEditor = Environment.GetEnvironmentVariable("GAME_LEVEL_EDITOR") == "1";
		main.Config.CheatMode = Environment.GetEnvironmentVariable("GAME_CHEAT_MODE") == "1";
		main.Config.LogLevelsInfo = Environment.GetEnvironmentVariable("GAME_LOG_LEVELS_INFO") == "1";
		main.Config.ExternalTranslation = Environment.GetEnvironmentVariable("GAME_EXTERNAL_TRANSLATION") == "1";
		if (Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out GameLanguage language))
			main.Config.GameLanguage = language;
		Scenes.CrossPromotionUrl = Environment.GetEnvironmentVariable("GAME_CROSSPROMOTION_URL");
		Scenes.MoreGamesUrl = Environment.GetEnvironmentVariable("GAME_MOREGAMES_URL");
		for (int frame = 0; frame < 60 * 60 && SceneManager.GetActiveScene().name != "mainmenu"; frame++)
			Host.Frame();
		Host.Run(3f);
		Commands.Run(Console.In);
		// The end of the input closes the game's window: it quits as after Application.Quit.
		Host.Quit();
		foreach (var line in Host.Logs) Console.WriteLine(line);
		Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("Players: " + string.Join(", ", main.SaveData.playerList.Select(p => p.Name)));
		Console.WriteLine("Save folder: " + main.SaveFolder);
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		return Host.Errors.Count == 0 ? 0 : 1;
	}
}
