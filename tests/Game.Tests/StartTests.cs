/*
 * Covers startup: the first scene's state, starting from hand-written save files, the way through
 * splash and loading to the menu, the PlayerPrefs save path, Escape handling, cheat keys and a
 * typed command script. Each case starts with Scenes.FirstScene and runs frames through Host
 * before checking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void FirstSceneStartsTheGameLocked()
	{
		var main = Scenes.FirstScene();
		Host.Run(1f);
		Assert.Same(main, Main.main);
		Assert.True(Directory.Exists(main.SaveFolder));
		Assert.Contains("Build " + MainBase.Version, main.BuildVersion.text);
		foreach (var dialog in new[] { main.formOptions, main.formQuitGame, main.formGameMode, main.formDifficulty, main.formExtras })
			Assert.False(dialog.gameObject.activeSelf);
		Assert.False(main.GameCursor.Image.enabled);
		Assert.False(main.SaveData.UnlockedGame);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASaveWithTheCustomCursorOffStartsWithNoError()
	{
		// A save holding only the cursor setting must load with the other fields at their
		// defaults.
		File.WriteAllText(Path.Combine(Host.DataPath, "save.sav"), "{\"CustomCursor\":false}");
		var main = Scenes.FirstScene();
		Host.Run(1f);
		Assert.False(main.GameCursor.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASaveWithNoActivePlayerStillStarts()
	{
		// An active index of -1 with one player is expected to start without error.
		File.WriteAllText(Path.Combine(Host.DataPath, "save.sav"), "{\"ActivePlayerIndex\":-1,\"playerList\":[{\"Name\":\"Ann\"}]}");
		var main = Scenes.FirstScene();
		Host.Run(0.5f);
		Assert.Equal("Ann", main.SaveData.playerList[0].Name);
		Assert.NotNull(main.formOptions);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SplashLeadsThroughTheLoadingSceneToTheMenu()
	{
		var main = Scenes.FirstScene();
		var scenes = new List<string>();
		// Runs at most 1800 frames and records each change of scene name; the first entry is the
		// empty name before the splash loads.
		for (int i = 0; i < 60 * 30 && SceneManager.GetActiveScene().name != "mainmenu"; i++)
		{
			Host.Frame();
			var name = SceneManager.GetActiveScene().name;
			if (scenes.Count == 0 || scenes[^1] != name) scenes.Add(name);
		}
		// Three more seconds let the menu's input block run out.
		Host.Run(3f);
		Assert.Equal(new[] { "", "splash", "loading", "mainmenu" }, scenes);
		Assert.False(main.IsUiBlocked);
		Assert.True(UIDisableInput.Enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SaveFallsBackToPlayerPrefsWhenTheFileCannotBeWritten()
	{
		var main = Scenes.FirstScene();
		main.SaveFolder = Host.DataPath;
		// A directory at the save file's path makes the file write fail, so the data is expected
		// to reach PlayerPrefs, where Load finds it after Restart.
		Directory.CreateDirectory(Path.Combine(Host.DataPath, "save.sav"));
		main.SaveData.playerList.Add(new Player("Ann") { SaveData = { Gold = 55 } });
		main.SaveData.ActivePlayerIndex = 0;
		main.Save();

		Restart();
		var fresh = Scenes.FirstScene();
		fresh.SaveFolder = Host.DataPath;
		fresh.Load();
		Assert.Equal("Ann", fresh.player.Name);
		Assert.Equal(55, fresh.player.SaveData.Gold);
	}

	[Fact]
	public void EscapePressesTheTopDialogsEscapeButtonOrSetsTheFlag()
	{
		var main = Scenes.FirstScene();
		Host.Run(0.5f);
		// The dialog is built by hand, with its escape button wired to CloseDialog.
		var dialog = Scenes.Add<Dialog>("dialog", main.Canvas.transform);
		dialog.Black = Scenes.Add<Image>("Black", dialog.transform);
		dialog.EscapeButton = Scenes.Add<Button>("Escape", dialog.transform);
		dialog.EscapeButton.onClick.AddPersistentListener(dialog.CloseDialog);
		Dialogs.ShowDialog(dialog);
		ReturnEscapeEvent.EscapePressed = false;

		// With a dialog open, Escape presses that dialog's escape button and does not set the
		// flag.
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Host.Release(KeyCode.Escape);
		Assert.Empty(Dialogs.Modals);
		Assert.False(ReturnEscapeEvent.EscapePressed);

		// With no dialog open, Escape sets the flag instead.
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(ReturnEscapeEvent.EscapePressed);
	}

	[Fact]
	public void CheatKeysWorkOnlyInCheatMode()
	{
		var main = Scenes.FirstScene();
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		Host.Run(0.5f);
		// The G key gives nothing while cheat mode is off, and 1000 gold once it is on.
		Host.Press(KeyCode.G);
		Host.Frame();
		Host.Release(KeyCode.G);
		Host.Frame();
		Assert.Equal(0, main.player.SaveData.Gold);

		main.Config.CheatMode = true;
		Host.Press(KeyCode.G);
		Host.Frame();
		Assert.Equal(1000, main.player.SaveData.Gold);
	}

	[Fact]
	public void TypedCommandsDriveTheGameFromTheStart()
	{
		// Each command line is run in order, and the output must contain every expected line
		// below.
		var output = Play("type Name Ann", "click btOk", "look", "click btOk", "click btPlay", "look", "click btSkip", "look");
		foreach (var line in new[] { "Scene: mainmenu", "Dialogs: formGameMode(Clone)", "Label Welcome: Welcome, Ann!", "Scene: intro", "Scene: village",
			"Dialogs: DialogChar1", "Active scene: village", "Players: Ann", "Errors logged: 0" })
			Assert.Contains(line, output);
	}
}
