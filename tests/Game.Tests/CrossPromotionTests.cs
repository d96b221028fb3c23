/*
 * Tests the paywall's cross-promotion screen and banner, the more-games links, and how the game
 * chooses and restores its localization language. Each network test serves canned files from a
 * TestServer and points the Scenes URLs at it. It then opens the paywall, runs frames until a log
 * line, flag or scene name appears, and checks cached files, opened URLs, sounds and Host.Errors.
 * The constructor snapshots I2's sources and current language and the explicit Dispose puts them
 * back, so tests that replace Sources[0] don't leak into later ones; Sheet builds term sheets from
 * that snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CrossPromotionScene;

public class CrossPromotionTests : EngineTest, IDisposable
{
	// I2 keeps its sources and language across tests: the game's ones are put back after each test.
	readonly string language;
	readonly List<LanguageSourceData> sources;

	public CrossPromotionTests()
	{
		language = LocalizationManager.CurrentLanguage;
		// A copy, not the live list: the tests replace Sources[0], and restoring from the live
		// list would put the replaced source back.
		sources = new List<LanguageSourceData>(LocalizationManager.Sources);
	}

	void IDisposable.Dispose()
	{
		// Clear and AddRange put back the same source objects in their old order, so index 0 is
		// the game's source again.
		LocalizationManager.Sources.Clear();
		LocalizationManager.Sources.AddRange(sources);
		LocalizationManager.CurrentLanguage = language;
		// Calls the inherited public EngineTest.Dispose, which resets the host; the explicit
		// IDisposable implementation here is what `using` and xUnit call, so both steps run.
		Dispose();
	}

	/// <summary>
	/// For example, Cached("avatar/a.png") gives &lt;DataPath&gt;/crosspromotion/avatar/a.png.
	/// </summary>
	static string Cached(string name) => Path.Combine(Host.DataPath, "crosspromotion", name);

	/// <summary>A sheet of the game's terms in the given languages, each a copy of the English text.</summary>
	string Sheet(params string[] languages)
	{
		// Reads sources[0] from the snapshot, not LocalizationManager, because callers have
		// already swapped Sources[0] for an empty source. Sheet("English", "French") gives the
		// header "Key\tEnglish\tFrench", then a row such as "loading\tLoading\tLoading" that
		// repeats the first language's text in every column.
		var sheet = new StringBuilder("Key\t" + string.Join("\t", languages) + "\n");
		foreach (var term in sources[0].mTerms)
			sheet.Append(term.Term + string.Concat(Array.ConvertAll(languages, l => "\t" + term.Languages[0])) + "\n");
		return sheet.ToString();
	}

	[Fact]
	public void CrossPromotionCachesTheListAndAvatarsAndItsButtonsWork()
	{
		using var server = new TestServer();
		var list = Encoding.UTF8.GetBytes("{\"Games\":[{\"AvatarImageName\":\"a.png\"},{\"AvatarImageName\":\"b.png\"},{\"AvatarImageName\":\"c.png\"}]}");
		// Three games are listed but only two avatars are served, so c.png gets a 404 and must
		// leave no cached file.
		server.Files["/cp/games.txt"] = list;
		server.Files["/cp/avatar/a.png"] = Png(64, 64);
		server.Files["/cp/avatar/b.png"] = Png(32, 32);
		Scenes.CrossPromotionUrl = server.Url + "cp/";
		var screen = Paywall().screen;
		// The log line marks the end of the whole download pass, so the cache checks after it
		// don't race the downloads.
		RunUntil(() => Host.Logs.Contains("CrossPromotion - Update Completed"));
		Assert.Equal(list, File.ReadAllBytes(Cached("games.txt")));
		Assert.Equal(Png(64, 64), File.ReadAllBytes(Cached("avatar/a.png")));
		Assert.Equal(Png(32, 32), File.ReadAllBytes(Cached("avatar/b.png")));
		Assert.False(File.Exists(Cached("avatar/c.png")));

		screen.SendEmail();
		screen.Facebook();
		screen.Twitter();
		// The three share calls each open one URL, in call order.
		Assert.Equal(new[] { "mailto:team@studio.example?subject=Game&body=", screen.FacebookURL, screen.TwitterURL }, Host.OpenedUrls);
		screen.Close();
		RunUntil(() => SceneManager.GetActiveScene().name == "mainmenu");
		Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
		// The four button calls above are expected to give four click sounds.
		Assert.Equal(4, Host.Sounds.FindAll(s => s == "sfx-click").Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MoreGamesBannerShowsEachGameInTurnAndClickOpensItsWebLink()
	{
		using var server = new TestServer();
		server.Files["/mg/moregames.txt"] = Encoding.UTF8.GetBytes("a.png;http://a.example/\nb.png;https://b.example/\nc.png;file:///c\n");
		// Each image has its own width, which tells which game is shown.
		server.Files["/mg/a.png"] = Png(300, 150);
		server.Files["/mg/b.png"] = Png(200, 150);
		server.Files["/mg/c.png"] = Png(100, 150);
		Scenes.MoreGamesUrl = server.Url + "mg/";
		var banner = Paywall().banner;
		RunUntil(() => banner.Ready);
		// The first game in the list shows first.
		Assert.Equal(300, banner.CrossSprite.sprite.rect.width);
		Host.Run(1f);
		// After one second the banner is expected to have slid in to x = 0.
		Assert.Equal(0, banner.transform.localPosition.x, 3);
		banner.Click();
		Host.Run(4.1f);
		Assert.Equal(200, banner.CrossSprite.sprite.rect.width);
		banner.Click();
		Host.Run(5f);
		Assert.Equal(100, banner.CrossSprite.sprite.rect.width);
		banner.Click();
		Host.Run(5f);
		Assert.Equal(300, banner.CrossSprite.sprite.rect.width);
		// After each wait the next game shows, wrapping from c back to a. The c.png line's file
		// link is never opened, so only the http and https links appear.
		Assert.Equal(new[] { "http://a.example/", "https://b.example/" }, Host.OpenedUrls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MoreGamesGameOpensTheLinkOfThePublisherAndLanguage()
	{
		// The publisher set before the first frame decides which more-games form holds the
		// MoreGamesGame; the true flag also finds it while that form is inactive.
		var main = Scenes.FirstScene();
		main.Config.Publisher = Publisher.BigFish;
		Host.Frame();
		var game = main.formMoreGamesBigFish.GetComponentInChildren<MoreGamesGame>(true);
		main.Config.Publisher = Publisher.GarriTix;
		// Each OpenGame is expected to pick its link from the publisher and language current at
		// that call, not from those at startup.
		game.OpenGame();
		Main.main.Config.Publisher = Publisher.GameHouse;
		game.OpenGame();
		Main.main.Config.GameLanguage = GameLanguage.German;
		game.OpenGame();
		Assert.Equal(new[] { game.LinkGarriTix, game.LinkWindows, game.LinkWindowsDE }, Host.OpenedUrls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ExternalTranslationSwitchesToTheSecondLanguageOfTheFile()
	{
		// An empty source means the terms can only come from the external file.
		LocalizationManager.Sources[0] = new LanguageSourceData();
		Directory.CreateDirectory(Application.streamingAssetsPath);
		var file = Path.Combine(Application.streamingAssetsPath, GameUtils.AsLanguageCode(GameLanguage.French) + ".txt");
		// The rows after the sheet give loading and goal1 French text; the test expects these
		// later rows to be the ones used, over the sheet's copied English.
		File.WriteAllText(file, Sheet("English (United States)", "French") + "loading\tLoading\tChargement\ngoal1\tGoal 1\tObjectif 1\n");
		Main main;
		try
		{
			main = Scenes.FirstScene();
			main.Config.ExternalTranslation = true;
			main.Config.GameLanguage = GameLanguage.French;
			Host.Frame();
		}
		finally { File.Delete(file); }
		Assert.Equal("French", LocalizationManager.CurrentLanguage);
		Assert.Equal("Chargement", LocalizationManager.GetTranslation("loading"));
		Assert.Equal("Objectif 1", main.Book.Pages[1].Goals[0].labelText.text);
		// Opening and escaping the options dialog must not reapply this English save value over
		// the external French text.
		main.SaveData.GameLanguage = "English (United States)"; // as a save made before holds it
		Dialogs.ShowDialog(main.formOptions);
		main.formOptions.EscapeButton.onClick.Invoke();
		Assert.Equal("Objectif 1", main.Book.Pages[1].Goals[0].labelText.text);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AServerThatAnswers404OrIsDownLeavesTheScreensWorking(bool serverUp)
	{
		using var server = new TestServer();
		// True serves nothing, so every request gets a 404; false uses a URL where nothing
		// listens.
		string url = serverUp ? server.Url : TestServer.FreeUrl();
		Directory.CreateDirectory(Cached(""));
		// A cached empty list that must survive: the failed update must not overwrite it.
		File.WriteAllText(Cached("games.txt"), "{\"Games\":[]}");
		Scenes.CrossPromotionUrl = Scenes.MoreGamesUrl = url;
		var (screen, banner) = Paywall();
		// Waits for the banner to start sliding and for the update to log any outcome.
		RunUntil(() => banner.transform.localPosition.x > 0 && Host.Logs.Exists(l => l.StartsWith("CrossPromotion - Update")));
		Host.Run(1f);
		// With no games loaded, the banner is expected to rest at x = 300 and not be Ready, so the
		// click opens nothing.
		Assert.Equal(300, banner.transform.localPosition.x, 3);
		Assert.False(banner.Ready);
		banner.Click();
		Assert.Equal("{\"Games\":[]}", File.ReadAllText(Cached("games.txt")));
		screen.Close();
		RunUntil(() => SceneManager.GetActiveScene().name == "mainmenu");
		Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.OpenedUrls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AutoDetectKeepsTheSavedLanguageAndAConfiguredOneReplacesIt()
	{
		LocalizationManager.Sources[0] = new LanguageSourceData();
		// Import_CSV with Replace loads the game's terms in three languages, so the language
		// checks below have three real columns to choose from.
		LocalizationManager.Sources[0].Import_CSV(string.Empty, Sheet("English", "French", "German"), eSpreadsheetUpdateMode.Replace, '\t');
		var main = Scenes.FirstScene();
		// Save writes to SaveFolder, so pointing it at Host.DataPath keeps the save across
		// Restart.
		main.SaveFolder = Host.DataPath;
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		main.SaveData.GameLanguage = "French";
		main.Save();

		Restart();
		main = Scenes.FirstScene();
		Host.Frame();
		// With no configured language, the saved French is applied and kept in the save.
		Assert.Equal("French", LocalizationManager.CurrentLanguage);
		Assert.Equal("French", main.SaveData.GameLanguage);

		Restart();
		main = Scenes.FirstScene();
		// A configured language wins over the saved one and is written back into SaveData.
		main.Config.GameLanguage = GameLanguage.German;
		Host.Frame();
		Assert.Equal("German", LocalizationManager.CurrentLanguage);
		Assert.Equal("German", main.SaveData.GameLanguage);
		Assert.Empty(Host.Errors);
	}
}
