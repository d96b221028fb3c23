// Openers of the menu tests: the game started from the start's first scene, with players in its save.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class MenuScene
{
	/// <summary>Starts the game (Main loads the save and its prefabs); the players are then in its save, none active yet.</summary>
	public static Main Start(params string[] players)
	{
		var main = Scenes.FirstScene();
		Host.Frame();
		foreach (var name in players) main.SaveData.playerList.Add(new Player(name));
		return main;
	}

	/// <summary>Opens the main menu and lets its opening animations and input block run out.</summary>
	public static MainMenu Menu()
	{
		SceneManager.LoadScene("mainmenu");
		Host.Run(2.5f);
		return MainMenu.instance;
	}

	/// <summary>Runs until the loading screen has brought up the scene asked for.</summary>
	public static void RunUntil(string scene)
	{
		for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != scene; i++) Host.Frame();
	}

	public static string SaveFile => File.ReadAllText(Path.Combine(Main.main.SaveFolder, "save.sav"));
}
