/*
 * Drives the menu scenes from a started game. MenuScene.Start adds named players to a fresh save,
 * and Menu opens the main menu and waits out its opening. Each case then calls the methods of the
 * menu, dialogs and screens directly, and waits with Host.Run or MenuScene.RunUntil. It checks
 * labels, the Dialogs.Modals stack, the active scene, URLs recorded by Host, and the save file
 * read back from disk, where a field is found by searching the JSON text. Every case ends with no
 * errors logged.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
	[Fact]
	public void MainMenuWelcomesThePlayerOpensItsDialogsAndPlaysTheIntro()
	{
		var main = MenuScene.Start("Ann");
		var menu = MenuScene.Menu();
		// The greeting is built from the player's name, and the level editor button stays hidden
		// while the config flag is off.
		Assert.Equal("Welcome, Ann!", menu.edWelcome.text);
		Assert.False(menu.btLevelEditor.activeSelf);

		menu.Options();
		menu.Extras();
		// Opening Extras on top of Options keeps both, in the order they were opened.
		Assert.Equal(new[] { main.formOptions, main.formExtras }, Dialogs.Modals);
		Assert.True(main.formExtras.gameObject.activeSelf);
		menu.MoreGames();
		// MoreGames opens exactly one URL, recorded by Host rather than by a browser.
		Assert.Equal(new[] { "http://www.studio.example" }, Host.OpenedUrls);

		menu.Play();
		// Play writes the save before leaving the menu.
		Assert.Contains("\"Name\":\"Ann\"", MenuScene.SaveFile);
		// A new player goes from Play to the intro; compare the later case where the intro was
		// already seen.
		MenuScene.RunUntil("intro");
		Assert.Equal("intro", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ADemoSaveShowsTheUnlockButtonThatLeadsToThePaywall()
	{
		var main = MenuScene.Start("Ann");
		// The level editor flag is set before the menu opens, so the menu shows its button.
		main.Config.LevelEditor = true;
		var menu = MenuScene.Menu();
		// A fresh save is not unlocked, which shows the unlock button and hides quit.
		Assert.False(main.SaveData.UnlockedGame);
		Assert.True(menu.btUnlockNow.gameObject.activeSelf);
		Assert.False(menu.btQuit.gameObject.activeSelf);
		Assert.True(menu.btLevelEditor.activeSelf);

		menu.UnlockNow();
		// The paywall is reached through the loading screen, so frames must run until it is
		// active.
		MenuScene.RunUntil("paywall");
		Assert.Equal("paywall", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayerProfilesAddSwitchAndDeletePlayers()
	{
		var main = MenuScene.Start("Ann", "Bob");
		var menu = MenuScene.Menu();
		var players = menu.formPlayers.GetComponent<MainMenu_Players>();
		var create = menu.formCreatePlayer.GetComponent<interfaceCreatePlayer>();

		menu.ChangePlayer();
		// Toggles follow playerList order; the toggle of the active player starts on.
		Assert.True(players.PlayersList[0].isOn);
		players.New();
		create.edName.text = "Cy";
		create.NewPlayerOk();
		// The new player lands at index 2, after the two existing ones, and becomes active; the
		// game mode dialog opens for it.
		Assert.Equal(2, main.SaveData.ActivePlayerIndex);
		Assert.Contains(main.formGameMode, Dialogs.Modals);
		Assert.Contains("\"Name\":\"Cy\"", MenuScene.SaveFile);
		// One second lets the players form close.
		Host.Run(1f);
		Assert.False(menu.formPlayers.gameObject.activeSelf);

		menu.ChangePlayer();
		// Picking the second toggle and pressing Ok makes that player active.
		players.PlayersList[1].isOn = true;
		players.Ok();
		Assert.Equal("Bob", main.player.Name);
		Host.Run(1f);

		menu.ChangePlayer();
		players.PlayersList[0].isOn = true;
		players.Delete();
		// Delete only asks for confirmation, naming the chosen player; the OK button does the
		// removal.
		Assert.Equal("Delete player Ann?", players.deleteplayertext.text);
		players.dialogDeletePlayer.OkButton.onClick.Invoke();
		// The remaining players keep their order, and the active player stays the same one even
		// though its index shifts.
		Assert.Equal(new[] { "Bob", "Cy" }, main.SaveData.playerList.Select(p => p.Name));
		Assert.Equal("Bob", main.player.Name);
		// With the list shifted, toggle 0 now belongs to the active player, and slot 2 has no
		// player left, so it is not interactable.
		Assert.True(players.PlayersList[0].isOn);
		Assert.False(players.PlayersList[2].interactable);
		// The deletion is written to the save at once.
		Assert.DoesNotContain("\"Name\":\"Ann\"", MenuScene.SaveFile);
		Host.Run(1f);
		Assert.False(players.dialogDeletePlayer.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BlankAndTakenNamesAreRefused()
	{
		var main = MenuScene.Start("Ann");
		var menu = MenuScene.Menu();
		var create = menu.formCreatePlayer.GetComponent<interfaceCreatePlayer>();
		menu.formPlayers.GetComponent<MainMenu_Players>().New();

		// An empty name is refused first; the error form must be closed before the taken name is
		// tried.
		create.NewPlayerOk();
		Assert.Equal("Please enter a player name.", menu.formError.labelMessage.text);
		Assert.True(menu.formError.gameObject.activeSelf);
		menu.formError.Close();
		create.edName.text = "Ann";
		create.NewPlayerOk();
		Assert.Equal("A player named Ann already exists.", menu.formError.labelMessage.text);
		// Neither refusal adds a player.
		Assert.Single(main.SaveData.playerList);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheFifthPlayerDisablesNew()
	{
		var main = MenuScene.Start("A", "B", "C", "D");
		var menu = MenuScene.Menu();
		var players = menu.formPlayers.GetComponent<MainMenu_Players>();
		menu.ChangePlayer();
		// New is still available with four players.
		Assert.True(players.btNew.interactable);
		players.New();
		menu.formCreatePlayer.GetComponent<interfaceCreatePlayer>().edName.text = "E";
		menu.formCreatePlayer.GetComponent<interfaceCreatePlayer>().NewPlayerOk();
		Host.Run(1f);
		// The players form is reopened so that it refreshes its buttons for the fifth player.
		menu.ChangePlayer();
		Assert.Equal(5, main.SaveData.playerList.Count);
		Assert.False(players.btNew.interactable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeletingTheActivePlayerActivatesAnotherAndTheLastOneIsKept()
	{
		var main = MenuScene.Start("Ann", "Bob");
		var menu = MenuScene.Menu();
		var players = menu.formPlayers.GetComponent<MainMenu_Players>();
		// The second player is made active, so Delete removes the active one.
		main.SaveData.ActivePlayerIndex = 1;
		menu.ChangePlayer();
		Assert.True(players.btDelete.interactable);
		players.Delete();
		players.dialogDeletePlayer.OkButton.onClick.Invoke();
		// The remaining player becomes active, and Delete turns off because only one player is
		// left.
		Assert.Equal("Ann", main.player.Name);
		Assert.False(players.btDelete.interactable);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsSetVolumeScreenCursorAndHelpAndSaveTheModeOnOk()
	{
		var main = MenuScene.Start("Ann");
		var menu = MenuScene.Menu();
		menu.Options();
		var options = main.formOptions.GetComponent<interfaceOptions>();
		// One second lets the options form finish opening before its controls are set.
		Host.Run(1f);

		options.SFXVolume.value = 0.3f;
		options.MusicVolume.value = 0.2f;
		options.cbFullScreen.isOn = false;
		options.cbCustomCursor.isOn = false;
		options.cbShowHint.isOn = false;
		// One frame is enough for the sliders and toggles to take effect, before Ok.
		Host.Frame();
		Assert.Equal(0.3f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
		Assert.Equal(0.2f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
		// With full screen off the width is 1536, while the cancel case expects 1920 with full
		// screen back on.
		Assert.Equal((1536, false), (Screen.width, Screen.fullScreen));
		Assert.False(main.GameCursor.gameObject.activeSelf);
		Assert.False(main.player.SaveData.ShowHint);

		options.cbTimed.isOn = true;
		options.cbExpert.isOn = true;
		// Ok commits the mode and difficulty to the player and saves the global settings.
		options.Ok();
		Assert.Equal((GameMode.gmTimed, Difficulty.Expert), (main.player.SaveData.GameMode, main.player.SaveData.Difficulty));
		Assert.Contains("\"SfxVolume\":0.3", MenuScene.SaveFile);
		Host.Run(1f);
		Assert.False(main.formOptions.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALanguageChosenInTheOptionsShowsItsTextsAndStaysAfterARestart()
	{
		var main = MenuScene.Start("Ann");
		var menu = MenuScene.Menu();
		menu.Options();
		var options = main.formOptions.GetComponent<interfaceOptions>();
		options.Language();
		// Toggle 2 picks the language whose texts are checked below, including a page of the book.
		options.LanguageToggles[2].isOn = true;
		options.Ok();
		Host.Frame();
		Assert.Equal("Germany", options.btFlag.sprite.name);
		Assert.Equal("Willkommen, Ann!", menu.edWelcome.text);
		Assert.Equal("Ziel 1", main.Book.Pages[1].Goals[0].labelText.text);

		// After Restart, a Start with no new players reads the save, so the language comes back
		// from disk.
		Restart();
		MenuScene.Start();
		Assert.Equal("Willkommen, Ann!", MenuScene.Menu().edWelcome.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsCancelRestoresTheSettings()
	{
		var main = MenuScene.Start("Ann");
		MenuScene.Menu().Options();
		var options = main.formOptions.GetComponent<interfaceOptions>();
		options.SFXVolume.value = 0.1f;
		options.cbFullScreen.isOn = false;
		options.cbCustomCursor.isOn = false;
		options.cbRelaxed.isOn = true;
		// Changes apply live: after one frame the language is already switched before Cancel.
		options.LanguageToggles[10].isOn = true;
		Host.Frame();
		Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
		// Cancel must restore every setting changed above: language, its saved copy, the book's
		// texts, volume, screen, cursor and game mode.
		options.Cancel();
		Host.Frame();
		Assert.Equal("English (United States)", LocalizationManager.CurrentLanguage);
		Assert.Equal("English (United States)", main.SaveData.GameLanguage);
		Assert.Equal("Goal 1", main.Book.Pages[1].Goals[0].labelText.text);
		Assert.Equal(0.7f, main.SaveData.SfxVolume);
		Assert.Equal((1920, true), (Screen.width, Screen.fullScreen));
		Assert.True(main.GameCursor.gameObject.activeSelf);
		Assert.Equal(GameMode.gmChallenge, main.player.SaveData.GameMode);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ChangingOnlyTheGameModeReloadsTheLevel()
	{
		var main = MenuScene.Start("Ann");
		main.SaveData.ActivePlayerIndex = 0;
		// A stub level scene with nothing in it lets the options run as they would inside a level.
		Host.AddScene("level", () => { });
		SceneManager.LoadScene("level");
		Dialogs.ShowDialog(main.formOptions);
		var options = main.formOptions.GetComponent<interfaceOptions>();
		options.cbTimed.isOn = true;
		options.Ok();
		// After Ok, and the 1.1 seconds run here, the loading screen is set to reload the level.
		Host.Run(1.1f);
		Assert.True(LoadingScreen.LoadingNow);
		Assert.Equal("level", LoadingScreen.LevelToLoad);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheModeChosenInTheGameModeDialogIsWhatTheOptionsShowSaveAndUndoOnCancel()
	{
		var main = MenuScene.Start("Ann");
		MenuScene.Menu().Options();
		var options = main.formOptions.GetComponent<interfaceOptions>();
		// Picks Relaxed through the game mode dialog opened from the options' btGameMode button,
		// then waits for it to close.
		void Relaxed()
		{
			main.formOptions.GetComponentsInChildren<Button>().First(b => b.name == "btGameMode").onClick.Invoke();
			main.formGameMode.GetComponent<interfaceOptions>().cbRelaxed.isOn = true;
			main.formGameMode.OkButton.onClick.Invoke();
			Host.Run(1f);
		}
		options.MusicVolume.value = 0.4f;
		Relaxed();
		// Escape on the options undoes both the music volume and the mode chosen in the nested
		// dialog.
		main.formOptions.EscapeButton.onClick.Invoke();
		Assert.Equal((0.7f, GameMode.gmChallenge), (main.SaveData.MusicVolume, main.player.SaveData.GameMode));

		Host.Run(1f);
		MenuScene.Menu().Options();
		options.cbExpert.isOn = true;
		Relaxed();
		// The options' toggles show the mode picked in the dialog and keep the Expert choice made
		// before it.
		Assert.True(options.cbRelaxed.isOn && !options.cbChallenge.isOn && options.cbExpert.isOn);
		main.formOptions.OkButton.onClick.Invoke();
		Assert.Equal((GameMode.gmRelaxed, Difficulty.Expert), (main.player.SaveData.GameMode, main.player.SaveData.Difficulty));
		// The save holds the game mode as a number.
		Assert.Contains("\"GameMode\":2", MenuScene.SaveFile);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionsOpenWithNoPlayer()
	{
		// No players: Cancel and Ok must both work without an active player.
		var main = MenuScene.Start();
		var menu = MenuScene.Menu();
		menu.Options();
		var options = main.formOptions.GetComponent<interfaceOptions>();
		options.MusicVolume.value = 0.5f;
		options.Cancel();
		// Cancel restores the music volume even with no player.
		Assert.Equal(0.7f, main.SaveData.MusicVolume);
		menu.Options();
		options.Ok();
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void QuitDialogQuitsOrCloses()
	{
		var main = MenuScene.Start("Ann", "Bo");
		main.SaveData.ActivePlayerIndex = 1;
		// The second player is saved as active before the menu opens.
		main.Save();
		var menu = MenuScene.Menu();
		var players = menu.formPlayers.GetComponent<MainMenu_Players>();
		menu.ChangePlayer();
		players.PlayersList[0].isOn = true;
		// Switching to the first player through the players form is expected to reach the save
		// written on quit.
		players.Ok();
		Host.Run(1f);
		Dialogs.ShowDialog(main.formQuitGame);
		var quit = main.formQuitGame.GetComponent<formQuitGame>();
		// Closing the dialog must not request a quit.
		quit.CloseQuitGame();
		Host.Run(1f);
		Assert.False(main.formQuitGame.gameObject.activeSelf);
		Assert.False(Host.QuitRequested);
		quit.QuitGame();
		Assert.True(Host.QuitRequested);
		// The save read after QuitGame holds the switched player.
		Assert.Contains("\"ActivePlayerIndex\":0", MenuScene.SaveFile);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void IntroClearsItsFlagPlaysAndSkipsToTheVillage()
	{
		var main = MenuScene.Start("Ann");
		main.SaveData.ActivePlayerIndex = 0;
		SceneManager.LoadScene("intro");
		var intro = Object.FindObjectOfType<Intro>();
		// Loading the intro clears the flag right away, before it plays.
		Assert.False(main.player.SaveData.NeedShowIntro);
		// After 4.1 seconds the intro's director must be playing.
		Host.Run(4.1f);
		Assert.Equal(UnityEngine.Playables.PlayState.Playing, intro.PlayableDirector.state);
		intro.Skip();
		// Skip saves the cleared flag and leads to the village.
		Assert.Contains("\"NeedShowIntro\":false", MenuScene.SaveFile);
		MenuScene.RunUntil("village");
		Assert.Equal("village", SceneManager.GetActiveScene().name);

		// With the intro seen, Play from the menu goes straight to the village.
		MenuScene.Menu().Play();
		MenuScene.RunUntil("village");
		Assert.Equal("village", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(16, "Demo version")]
	[InlineData(17, "The demo has ended.")]
	public void DemoScreenTitleFollowsTheLevelAndBuyOpensTheStore(int level, string title)
	{
		var main = MenuScene.Start("Ann");
		// Level 16 and level 17 pick different titles on the demo screen.
		main.SaveData.playerList[0].SaveData.Level = level;
		MenuScene.Menu().BuyNow();
		MenuScene.RunUntil("demo");
		var screen = Object.FindObjectOfType<BuyNow>();
		// One frame lets the screen set its title.
		Host.Frame();
		Assert.Equal(title, screen.labelTitle.text);
		screen.Buy();
		Assert.Equal(new[] { "http://store.example/book-of-spells" }, Host.OpenedUrls);
		screen.MainMenu();
		MenuScene.RunUntil("mainmenu");
		Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}
}
