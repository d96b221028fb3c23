/*
 * Tests that drive the village scene frame by frame through Host. Each test seeds the player's
 * save through the setup callback of VillageScene.Start, advances time with Host.Frame or
 * Host.Run, acts through the village's own methods or simulated input, and then checks UI state,
 * the save data and the file written to disk. Every test ends by asserting that Host.Errors stayed
 * empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class VillageTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this clears the static trophy queue before
	/// every test and keeps trophies queued by one test from popping up in the next.
	/// </summary>
	public VillageTests() => frameNewTrophy.NewTrophies.Clear();

	/// <summary>
	/// A component counts as open only while its Dialog sits in the modal list, not merely while
	/// its object is active.
	/// </summary>
	static bool Open(Component c) => Dialogs.Modals.Contains(c.GetComponent<Dialog>());

	static void RunUntilScene(string name)
	{
		// Allows up to 600 frames and stops as soon as the scene matches, so the assert below
		// fails with the scene's name instead of hanging.
		for (int i = 0; i < 60 * 10 && SceneManager.GetActiveScene().name != name; i++)
			Host.Frame();
		Assert.Equal(name, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void VillageShowsProgressAndItsButtonsWork()
	{
		// The tuple deconstruction sets Level to 4 and Gold to 40, which the labels below must
		// echo as "Level 4" and "40".
		var main = VillageScene.Start(d => (d.Level, d.Gold) = (4, 40));
		var village = Village.instance;
		Host.Run(2f);
		Assert.Equal("Level 4", village.labelLevel.text);
		Assert.Equal("40", village.labelCoin.text);
		Assert.Empty(Dialogs.Modals);
		village.Menu();
		village.Options();
		village.QuitGame();
		// All three dialogs are open together, so the modal list holds them stacked at once.
		Assert.True(Open(village.formMenu) && Open(main.formOptions) && Open(main.formQuitGame));
		village.BuyGame();
		// BuyGame is checked only through the single URL that Host records.
		Assert.Single(Host.OpenedUrls);
		village.Play();
		// Play passes through the "loading" scene before it reaches the empty "level" scene that
		// VillageScene.Start registered.
		RunUntilScene("loading");
		RunUntilScene("level");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StoryDialogsAndHintsComeInOrderOnce()
	{
		var main = VillageScene.Start();
		var village = Village.instance;
		var seen = new List<string>();
		// Runs 2400 frames. Each pass records whatever story element is showing and dismisses it,
		// so the list ends up holding the order of appearance.
		for (int i = 0; i < 60 * 40; i++)
		{
			Host.Frame();
			// A press made on an earlier pass is released here, which turns it into a complete
			// click before anything else is checked.
			if (Input.GetMouseButton(0)) Host.MouseUp(0);
			// Nothing is recorded while the UI is blocked, so a character or message is only
			// counted once input would reach it.
			if (main.IsUiBlocked) continue;
			foreach (var character in new[] { village.DialogChar1, village.DialogChar2 })
				if (character.gameObject.activeSelf && !character.Closing)
				{
					// A character is recorded by its name and Tag only while it is shown and not
					// already closing, so one that is fading out is not counted twice.
					seen.Add(character.name + " " + character.Tag);
					Host.MouseDown(0);
				}
			if (Open(village.frameMessage))
			{
				seen.Add(village.frameMessage.labelMessage.text);
				village.frameMessage.Close();
			}
			if (Open(main.Book))
			{
				seen.Add("book");
				Dialogs.CloseDialog(main.Book.gameObject);
			}
		}
		// The expected order is two character dialogs, the book, the third dialog, and then the
		// two help messages in their translated text.
		var expected = new[] { "DialogChar1 dialog1", "DialogChar2 dialog2", "book", "DialogChar1 dialog3",
			LocalizationManager.GetTermTranslation("help_village_book"), LocalizationManager.GetTermTranslation("help_village_play") };
		Assert.Equal(expected, seen);
		Assert.True(main.player.SaveData.GetGoalSave("goal1").Unlocked);

		// Reloading the village must show none of the story again. The save keeps the dialog keys
		// in the order they were seen.
		SceneManager.LoadScene("village");
		Host.Run(5f);
		Assert.False(Village.instance.DialogChar1.gameObject.activeSelf || Village.instance.DialogChar2.gameObject.activeSelf || Village.instance.frameMessage.gameObject.activeSelf);
		Assert.Equal(new[] { "dialog1", "dialog2", "dialog3", "help_village_book", "help_village_play" }, main.player.SaveData.PlayerDialog.Dialogs);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DemoStopsPlayPastLevelTwenty()
	{
		// Level 21 is past twenty, so Play keeps the player in the village and opens the
		// demo-ended form instead.
		var main = VillageScene.Start(d => d.Level = 21);
		Host.Run(2f);
		Village.instance.Play();
		Host.Run(3f);
		Assert.Equal("village", SceneManager.GetActiveScene().name);
		Assert.True(Open(Village.instance.formDemoEnded));

		// The book's level map in a level, with no village: level 21 leads to the demo screen.
		main.player.SaveData.UnlockedLevel = 21;
		// This part reaches level 21 from the other side: the book is opened inside the level
		// scene, and the button for level 21 leads to the "demo" scene.
		LoadingScreen.LoadLevel("level");
		RunUntilScene("level");
		main.formBook.Show();
		Host.Run(1f);
		VillageScene.LevelButton(21).OnPointerClick(null);
		RunUntilScene("demo");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingABuildingTakesGoldBuildsItAndGrantsItsBonus()
	{
		// The first store button is the stone mine. Starting from 500 gold and ending at 400 means
		// it costs 100.
		var main = VillageScene.Start(d => (d.Level, d.Gold) = (4, 500));
		var village = Village.instance;
		var button = village.Group1.StoreButtonList[0];
		Host.Run(2f);
		button.Buy();
		Assert.Equal(LocalizationManager.GetTermTranslation("stonemine"), village.formBuy.labelName.text);
		Assert.True(Open(village.formBuy) && village.formBuy.btBuy.gameObject.activeSelf);
		village.formBuy.Buy();
		var save = main.player.SaveData;
		Assert.Equal(400, save.Gold);
		Assert.Contains("stonemine", save.BoughtItems);
		Assert.True(button.VillageItem.gameObject.activeSelf && button.Check.gameObject.activeSelf);
		// The purchase completes goal1 and shows its frame. Later the goal's rewards arrive: 10
		// diamonds, the daily bonus unlock message with its button and arrow, and a value of 1 on
		// trophy 4.
		Host.Run(10f);
		Assert.True(village.frameGoalCompleted.gameObject.activeSelf);
		Assert.True(save.GetGoalSave("goal1").Completed);
		Host.Run(10f);
		Assert.Equal(10, save.Diamonds);
		Assert.Equal(LocalizationManager.GetTermTranslation("unlocked_dailybonus"), village.frameMessage.labelMessage.text);
		Assert.True(village.btDailyBonus.gameObject.activeSelf && village.ArrowDailyBonus.gameObject.activeSelf);
		Assert.Equal(1, save.GetTrophySave(4).Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheStoreArrowSkipsABuildingAlreadyBought()
	{
		// With the stone mine already bought and goal1 completed, the store arrow must skip to the
		// second button.
		VillageScene.Start(d =>
		{
			(d.Level, d.Gold) = (4, 1000);
			d.BoughtItems.Add("stonemine");
			d.GetGoalSave("goal1").Completed = true;
		});
		var group = Village.instance.Group1;
		Host.Run(2f);
		Assert.Same(group.StoreButtonList[1], Village.instance.StoreButtonCurrentArrow);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TooLittleGoldShowsTheShortfallAndBuysNothing()
	{
		// The price is 100 and the player has 30 gold, so the form reports 100 − 30 = 70 more
		// coins, plays the shortfall sound and changes nothing.
		var main = VillageScene.Start(d => (d.Level, d.Gold) = (4, 30));
		var button = Village.instance.Group1.StoreButtonList[0];
		Host.Run(2f);
		button.Buy();
		Village.instance.formBuy.Buy();
		Assert.Equal("You need 70 more coins.", Village.instance.formBuy.NeedMoreCoins.GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.Contains("sfx-needmorecoins", Host.Sounds);
		Assert.Equal(30, main.player.SaveData.Gold);
		Assert.Empty(main.player.SaveData.BoughtItems);
		Assert.False(button.VillageItem.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingATierMovesTheStoreToTheNext()
	{
		var main = VillageScene.Start(d => (d.Level, d.Gold) = (4, 1000));
		var village = Village.instance;
		Host.Run(2f);
		// Buys every building of the first tier in turn, letting each purchase settle for a
		// second.
		foreach (var button in village.Group1.StoreButtonList)
		{
			button.Buy();
			village.formBuy.Buy();
			Host.Run(1f);
		}
		Host.Run(30f);
		var save = main.player.SaveData;
		Assert.Equal(1, save.ActiveStoreGroup);
		Assert.True(village.Group2.gameObject.activeSelf && !village.Group1.gameObject.activeSelf);
		// The second tier is shown with a local y of 0, compared to 3 decimal places.
		Assert.Equal(0f, village.Group2.transform.localPosition.y, 3);

		// A save whose index lags behind its purchases shows, and records, the first unfinished tier.
		save.ActiveStoreGroup = 0;
		// The save is reloaded with an index of 0 even though tier one is fully bought. One frame
		// is enough for the village to correct the index to 1.
		SceneManager.LoadScene("village");
		Host.Frame();
		Assert.True(Village.instance.Group2.gameObject.activeSelf && !Village.instance.Group1.gameObject.activeSelf);
		Assert.Equal(1, save.ActiveStoreGroup);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DailyBonusGivesOneChestADay()
	{
		// A bonus reference dated yesterday makes the daily bonus available, and the bought stone
		// mine with goal1 completed stands in for the earlier progress.
		var main = VillageScene.Start(d =>
		{
			(d.Level, d.LastDailyBonusReference) = (4, new GameDate(DateTime.Now.AddDays(-1)));
			d.BoughtItems.Add("stonemine");
			d.GetGoalSave("goal1").Completed = true;
		});
		var village = Village.instance;
		var list = VillageScene.DailyBonus;
		Assert.True(village.btDailyBonus.gameObject.activeSelf);
		Host.Run(2f);
		// Filling all three chests with the same Lightning2 bonus means whichever chest is clicked
		// gives the same reward, which lets the lightning count be checked as 2.
		list.DailyBonusBonusList = new List<DailyBonusBonus> { DailyBonusBonus.Lightning2, DailyBonusBonus.Lightning2, DailyBonusBonus.Lightning2 };
		Dialogs.ShowDialog(list.gameObject);
		Host.Run(1f);
		Assert.False(list.labelClaimBackTomorrow.gameObject.activeSelf);
		// Clicking chest 1 locks the other chests. The chests that were not clicked later get the
		// "OpenNotClicked" trigger.
		list.DailyBonusChests[1].Click();
		Assert.False(list.DailyBonusChests[0].GetComponent<UnityEngine.UI.Button>().interactable);
		Host.Run(10f);
		Assert.True(list.labelClaimBackTomorrow.gameObject.activeSelf);
		var save = main.player.SaveData;
		Assert.Equal(2, main.player.GetPowerUpSave(LevelPowerUps.Lightning).Qtde);
		// Claiming moves the reference date to today, so zero days lie between it and now.
		Assert.Equal(0, GameDate.DaysBetween(new GameDate(DateTime.Now), save.LastDailyBonusReference));
		Assert.Contains("OpenNotClicked", list.DailyBonusChests[0].Animator.Triggers);
		Assert.Contains("Hide", village.btDailyBonus.Triggers);
		Host.Run(7f);
		Assert.False(list.gameObject.activeSelf);

		// After a claim the reloaded village does not show the bonus button.
		SceneManager.LoadScene("village");
		Assert.False(Village.instance.btDailyBonus.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AClaimedDailyBonusCannotBeClickedAgain()
	{
		// Writes the save file directly as JSON, with yesterday's date serialized by JsonUtility,
		// so the scripted Play run starts in the village with a bonus ready to claim.
		File.WriteAllText(Path.Combine(Host.DataPath, "save.sav"), "{\"ActivePlayerIndex\":0,\"playerList\":[{\"Name\":\"Ann\",\"SaveData\":{\"Level\":4,"
			+ "\"NeedShowIntro\":false,\"BoughtItems\":[\"stonemine\"],\"LastDailyBonusReference\":" + JsonUtility.ToJson(new GameDate(DateTime.Now.AddDays(-1))) + "}}]}");
		var output = Play("click btPlay", "wait 3", "click btDailyBonus", "wait 1", "click Chest1", "wait 12", "click btDailyBonus");
		// Exactly one output line reports the button as missing. That line comes from the last
		// click, made after the chest was claimed.
		Assert.Single(output.Split('\n'), line => line == "No active object named btDailyBonus");
	}

	[Fact]
	public void BookShowsGoalsAndUnlocksPendingOnes()
	{
		// goal1 is unlocked and completed, and goal9 is waiting to be unlocked.
		var main = VillageScene.Start(d =>
		{
			d.Level = 4;
			var goal = d.GetGoalSave("goal1");
			goal.Unlocked = goal.Completed = true;
			d.GetGoalSave("goal9").NeedUnlockNow = true;
		});
		Host.Run(2f);
		Village.instance.ShowBook();
		var page = main.Book.Pages[1];
		Assert.True(page.Goals[0].gameObject.activeSelf && page.Goals[0].Check.gameObject.activeSelf);
		Assert.False(page.Goals[1].gameObject.activeSelf);
		// Goals[8] is goal9's entry. It is visible because of the pending unlock, while goal2 at
		// index 1 stays hidden.
		Assert.True(page.Goals[8].gameObject.activeSelf && page.GoalsPage1.gameObject.activeSelf);
		Host.Run(2f);
		// Two seconds later the pending unlock is written into the save and none are left.
		Assert.True(main.player.SaveData.GetGoalSave("goal9").Unlocked);
		Assert.False(main.player.SaveData.HasGoalToUnlock());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TrophyTierIsClaimedOnce()
	{
		var main = VillageScene.Start(d =>
		{
			d.Level = 4;
			d.ActiveBookPageIndex = 2;
			(d.GetTrophySave(1).Value, d.GetTrophySave(1).Level1ShowedDialog) = (3, 2);
		});
		Host.Run(2f);
		main.formBook.Show();
		var trophy = main.frameNewTrophy.Trophies[0];
		Assert.True(trophy.btClaim.gameObject.activeSelf);
		// The claim is made twice, once through the click and once directly. Ending with 5
		// diamonds shows the second call granted nothing.
		trophy.btClaim.onClick.Invoke();
		trophy.Claim();
		Host.Run(5f);
		Assert.Equal(5, main.player.SaveData.Diamonds);
		Assert.True(trophy.TrophySave.Level1Claimed && trophy.TrophyLeft.gameObject.activeSelf);
		Dialogs.CloseDialog(main.formBook.gameObject);
		Host.Run(1f);
		main.formBook.Show();
		// After the book is closed and reopened, the tier that was claimed offers no claim button.
		Assert.False(trophy.btClaim.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALaterTierWhoseDialogShowedIsClaimableNext()
	{
		var main = VillageScene.Start(d =>
		{
			(d.Level, d.ActiveBookPageIndex) = (4, 2);
			(d.GetTrophySave(1).Value, d.GetTrophySave(1).Level1ShowedDialog, d.GetTrophySave(1).Level2ShowedDialog) = (3, 2, 2);
		});
		Host.Run(2f);
		main.formBook.Show();
		var trophy = main.frameNewTrophy.Trophies[0];
		trophy.btClaim.onClick.Invoke();
		Host.Run(6f);
		// Because the second tier's dialog has also shown, the claim button returns fully visible
		// and clickable after the first claim.
		Assert.True(trophy.btClaim.gameObject.activeSelf && trophy.btClaim.interactable);
		Assert.Equal(1f, trophy.btClaim.GetComponent<CanvasGroup>().alpha);
		trophy.btClaim.onClick.Invoke();
		Host.Run(5f);
		// The first tier gives 5 diamonds, so reaching 15 means the second tier adds 10.
		Assert.Equal(15, main.player.SaveData.Diamonds);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AClaimJustBeforeQuittingIsSaved()
	{
		var main = VillageScene.Start(d => (d.Level, d.ActiveBookPageIndex, d.GetTrophySave(1).Value, d.GetTrophySave(1).Level1ShowedDialog) = (4, 2, 3, 2));
		Host.Run(2f);
		main.formBook.Show();
		main.frameNewTrophy.Trophies[0].btClaim.onClick.Invoke();
		Host.Run(5f);
		Village.instance.QuitGame();
		main.formQuitGame.OkButton.onClick.Invoke();
		var saved = new SaveData();
		// The file is read back into a fresh SaveData, so the values asserted are the ones written
		// on quitting.
		JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(main.SaveFolder, "save.sav")), saved);
		Assert.Equal(5, saved.playerList[0].SaveData.Diamonds);
		Assert.True(saved.playerList[0].SaveData.GetTrophySave(1).Level1Claimed);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelMapShowsMarksInfoAndPlaysUnlockedLevels()
	{
		var main = VillageScene.Start(d => (d.Level, d.UnlockedLevel, d.ActiveBookPageIndex) = (2, 2, 0));
		// A ranking entry for level 1 naming Ann as player 0 is what gives level 1's button its
		// Top mark.
		main.SaveData.GetLevelRanking(1, main.player.SaveData.GameMode).LevelRankingInfo[0] = new LevelRankingInfo { Name = "Ann", PlayerIndex = 0 };
		Host.Run(2f);
		main.formBook.Show();
		var buttons = new[] { 1, 2, 3 }.Select(VillageScene.LevelButton).ToArray();
		Assert.True(buttons[0].Top.gameObject.activeSelf && buttons[1].Selected.gameObject.activeSelf && buttons[2].Locked.gameObject.activeSelf);
		Assert.False(buttons[0].Locked.gameObject.activeSelf || buttons[1].Top.gameObject.activeSelf);
		buttons[0].OnPointerEnter(null);
		var info = main.Book.frameLevelInfo;
		Assert.True(info.gameObject.activeSelf && info.frameReplay.gameObject.activeSelf && !info.framePlay.gameObject.activeSelf);
		Assert.Equal("Level 1", info.labelLevel2.text);
		buttons[0].OnPointerExit(null);
		Assert.False(info.gameObject.activeSelf);
		Host.Run(1f);

		// Clicking locked level 3 leaves the level at 2 and the book open. Clicking unlocked level
		// 1 sets the level and loads it.
		buttons[2].OnPointerClick(null);
		Assert.Equal(2, main.player.SaveData.Level);
		Assert.True(Open(main.formBook));
		buttons[0].OnPointerClick(null);
		Assert.Equal(1, main.player.SaveData.Level);
		RunUntilScene("level");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReachedTrophyTierPopsUpOnceAndSaves()
	{
		var main = VillageScene.Start(d => d.Level = 4);
		var popup = main.frameNewTrophy;
		var save = main.player.SaveData.GetTrophySave(8);
		save.Value = 3;
		int shown = 0;
		bool was = false;
		for (int i = 0; i < 60 * 40; i++)
		{
			// Raising the trophy's value to 10 at frame 1200 should reach a second tier and bring
			// one more popup.
			if (i == 60 * 20) save.Value = 10;
			Host.Frame();
			// Counts only the frames where the popup turns on, so a popup that stays up for many
			// frames counts once.
			if (popup.gameObject.activeSelf && !was) shown++;
			was = popup.gameObject.activeSelf;
			if (i == 60 * 4)
			{
				Assert.True(was);
				Assert.Equal("Trophy 8", popup.labelTrophyName.text);
			}
		}
		Assert.Equal(2, shown);
		// Two popups mark tiers one and two as shown (2), and tier three stays at 0. The saved
		// file must already hold the second mark.
		Assert.Equal((2, 2, 0), (save.Level1ShowedDialog, save.Level2ShowedDialog, save.Level3ShowedDialog));
		Assert.Contains("\"Level2ShowedDialog\":2", File.ReadAllText(Path.Combine(main.SaveFolder, "save.sav")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TrophyHelpPointsAtTheFirstTrophyReached()
	{
		var main = VillageScene.Start(d => d.Level = 4);
		SceneManager.LoadScene("level");
		// Both trophies are raised while the level scene is active. The first-trophy help then
		// opens on returning to the village.
		main.player.SaveData.GetTrophySave(1).Value = main.player.SaveData.GetTrophySave(8).Value = 3;
		Host.Run(20f);
		SceneManager.LoadScene("village");
		Host.Run(4f);
		Assert.True(Open(main.Book.FirstTrophyDialog));
		Assert.Same(main.frameNewTrophy.Trophies[0], main.Book.FirstTrophy);
		Assert.Equal(1f, main.Book.btClainArrow.alpha);
		Assert.Empty(Host.Errors);
	}
}
