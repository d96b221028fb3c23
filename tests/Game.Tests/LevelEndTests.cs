/*
 * Tests the level scene's power-up bar, level completion and scoring, help dialogs, out-of-moves
 * offers, and leaving through the loading screen. Each test opens the level with
 * LevelEndScene.Open and a save setup. PowerUps gives every power-up unlocked with charges. Input
 * goes straight to pointer handlers, SendMessage or board fields; the host runs for set seconds,
 * and the checks read save data, labels, open dialogs, sounds and Host.Errors. Complete fakes
 * meeting level 1's goal by setting board fields, then waits for the completed form.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelEndTests : EngineTest
{
	/// <summary>
	/// A dialog counts as open only while its Dialog component is in Dialogs.Modals, not merely
	/// when its object is active.
	/// </summary>
	static bool Open(Component c) => Dialogs.Modals.Contains(c.GetComponent<Dialog>());

	/// <summary>Every power-up unlocked, its help seen, with `charges` each; no level help.</summary>
	static Action<PlayerSaveData> PowerUps(int charges) => d =>
	{
		d.ShowHelp = false;
		foreach (LevelPowerUps p in Enum.GetValues(typeof(LevelPowerUps)))
		{
			// The tag is "help_" plus the lowercased name, e.g. Sword gives "help_sword". Marking
			// each tag as seen keeps power-up help from opening mid-test.
			d.Help.Add("help_" + p.ToString().ToLower());
			d.PowerUp.Add(new PowerUpSave { PowerUp = p, Unlocked = true, Qtde = charges });
		}
	};

	/// <summary>Drags the power-up from the bar onto the token and drops it there, as the event system reports it.</summary>
	static void DragOnto(LevelPowerUp p, Token target)
	{
		// One event object runs through down, begin-drag, drag and end-drag, as the event system
		// would send them. The mouse and event position move to the token between begin and drag,
		// with frames so the dragged icon can follow.
		var ev = new PointerEventData(EventSystem.current);
		p.OnPointerDown(ev);
		p.OnBeginDrag(ev);
		Host.MousePosition = target.transform.position;
		ev.position = target.transform.position;
		Host.Frame();
		p.OnDrag(ev);
		Host.Frame();
		p.OnEndDrag(ev);
	}

	/// <summary>Meets level 1's objective (12 of token1) in 10 moves as matches would, then runs until the
	/// results have counted up (for `count` seconds), a key held to speed them.</summary>
	static formLevelCompleted Complete(LevelScene s, float count = 6.5f)
	{
		// Setting the counters directly stands in for real matches: 10 moves, and 12 of token1
		// meets the objective.
		s.Board.Statistics.Movements = 10;
		s.Board.Objectives.Token1.QtdeCompleted = 12;
		s.Board.LastMovementTickCount = 0; // the last match's tokens have just fallen
		var form = s.Interface.formLevelCompleted;
		// Waits at most 600 frames (ten seconds at 60 frames) for the completed form.
		for (int i = 0; i < 60 * 10 && !form.gameObject.activeSelf; i++)
			Host.Frame();
		Assert.True(form.gameObject.activeSelf);
		// Shift is never released here, so it stays held for the whole count; a count of 0 skips
		// waiting for the results.
		Host.Press(KeyCode.LeftShift);
		Host.Run(count);
		return form;
	}

	[Theory]
	[InlineData(LevelPowerUps.Sword, "sfx_sword")]
	[InlineData(LevelPowerUps.Club, "sfx_club")]
	[InlineData(LevelPowerUps.Lightning, "sfx_lightning")]
	public void DraggingAPowerUpOntoATokenHitsWhatTheBarShowsAndUsesACharge(LevelPowerUps kind, string sound)
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, PowerUps(2));
		s.Settle();
		var p = s.PowerUpBar.GetPowerUp(kind);
		var target = s.Tab(5, 5).Token;
		target.TrocaTipo("token1");
		if (kind == LevelPowerUps.Club)
			target.Info.Configure(TipoToken.Box);
		// Lightning is expected to hit every token sharing the target's TokenID; the other two hit
		// only the target.
		var hit = kind == LevelPowerUps.Lightning ? s.Board.TokenList.Where(t => t.TokenID == target.TokenID).ToArray() : new[] { target };
		Assert.Equal("2", p.labelQtde.text);
		DragOnto(p, target);
		// Sorting both sides by hash code compares them as sets, ignoring order.
		Assert.Equal(hit.OrderBy(t => t.GetHashCode()), s.PowerUpBar.TokensAfetados.OrderBy(t => t.GetHashCode()));
		Host.Run(2f);
		s.Settle();
		// One drag uses one charge: 2 becomes 1.
		Assert.Equal(1, p.PowerUpSave.Qtde);
		// A token objective counts up to its quantity only.
		if (kind == LevelPowerUps.Club)
			Assert.Equal(1, s.Board.Objectives.Box.QtdeCompleted);
		else
			Assert.True(s.Board.Objectives.Token1.QtdeCompleted >= Math.Min(hit.Length, s.Board.Objectives.Token1.Qtde));
		Assert.Contains(sound, Host.Sounds);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MeetingTheObjectivesCompletesTheLevelAndSavesIt()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, d => d.ShowHelp = false);
		Main.main.Config.LogLevelsInfo = true;
		s.Board.Statistics.Score = 2900;
		s.Board.LevelItems.Items.Add(new BoardLevelItem { Item = "chest_closed", Qtde = 1, QtdeCompleted = 1 });
		var form = Complete(s);
		var save = Main.main.player.SaveData;
		var info = save.LevelInfo(1);
		Assert.True(info.Completed && info.Casual.Completed);
		// Completing level 1 moves the player to level 2 and unlocks it.
		Assert.Equal((2, 2, 10), (save.Level, save.UnlockedLevel, info.Movements));
		// 2900 + 5000 + 7500 = 15400, the figure shown on the form and written to the log row.
		Assert.Equal(2900 + 5000 + 15 * 500, info.Score);
		Assert.Equal("15400", form.labelScore.text);
		Assert.Equal("10", form.lbMovements.text);
		// The completed chest_closed item shows as chest_opened.
		Assert.Equal(("chest_opened", " x1"), (form.Objectives[0].spriteObjective.sprite.name, form.Objectives[0].labelQtde.text));
		Assert.Equal(" x12", form.Objectives[1].labelQtde.text);
		// A tie ranks above the older row; six rows stay.
		Host.Run(3f);
		Assert.Equal(new[] { "Belle", "Bennedict", "Ann", "Eleanor", "Arthur", "Jamie" }, form.RankingPlayerList.Select(r => r.labelName.text));
		Assert.Equal("<color=white>3</color>", info.CurrentPlayerRanking(1));
		Assert.Equal(1, save.GetTrophySave(14).Value);
		// Completion writes the save file, and LogLevelsInfo adds a row to log.csv.
		Assert.Contains("\"UnlockedLevel\":2", File.ReadAllText(Path.Combine(Main.main.SaveFolder, "save.sav")));
		Assert.Matches(@"\n1,\d+,10,15,15400,\d+,gmChallenge,True,", File.ReadAllText(Path.Combine(Main.main.SaveFolder, "log.csv")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelOnesHelpShowsAfterTheLevelStartAndOncePerTag()
	{
		var s = LevelEndScene.Open(1);
		var help = s.Interface.formHelp;
		// No help shows at the start; the first one appears within two seconds.
		Assert.False(Open(help));
		Host.Run(2f);
		Assert.True(Open(help) && help.btYesNo.gameObject.activeSelf);
		Assert.Equal("Show the tutorial?", help.labelMessage.text);
		// A tag is recorded when its help shows, before it is closed.
		Assert.Equal(new[] { "showtutorial" }, Main.main.player.SaveData.Help);
		help.Close();
		Host.Run(3f);
		Assert.True(Open(help) && !help.btYesNo.gameObject.activeSelf);
		Assert.Equal("Help: swapping tokens.", help.labelMessage.text);
		Assert.True(s.Interface.HintArrow.gameObject.activeSelf);
		help.Close();
		Host.Run(3f);
		help.Close();
		Host.Run(3f);
		Assert.False(Open(help));
		// Three helps show in turn, then none; each tag is stored once, in show order.
		Assert.Equal(new[] { "showtutorial", "help_swapmode", "help_goldnugget" }, Main.main.player.SaveData.Help);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheWhirlwindShufflesOnceStillALockedPowerUpShakesAndNoChargeLeftDoesNothing()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, PowerUps(1));
		var bar = s.PowerUpBar.LevelPowerUpList;
		var ev = new PointerEventData(EventSystem.current);
		// Relocking after opening means the press should only shake the lock and keep the charge.
		bar[1].PowerUpSave.Unlocked = false;
		bar[1].OnPointerDown(ev);
		Assert.True(DG.Tweening.DOTween.IsTweening(bar[1].Locked.transform));
		Assert.Equal(1, bar[1].PowerUpSave.Qtde);
		var before = s.Board.TokenList.Select(t => t.AnexadoEm).ToArray();
		bar[2].OnPointerDown(ev);
		s.Settle();
		Assert.Equal(0, bar[2].PowerUpSave.Qtde);
		// At zero charges the label shows "+".
		Assert.Equal("+", bar[2].labelQtde.text);
		// At least one token is on a different cell than before the shuffle.
		Assert.Contains(s.Board.TokenList, t => t.AnexadoEm != before[s.Board.TokenList.IndexOf(t)]);
		bar[2].OnPointerDown(ev);
		s.Settle();
		// The second press with no charge plays no sound, so the sound is heard once and the count
		// stays 0.
		Assert.Single(Host.Sounds, "sfx_power_tornado");
		Assert.Equal(0, bar[2].PowerUpSave.Qtde);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASecondDragWaitsForTheAttackToEnd()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, PowerUps(2));
		s.Settle();
		var sword = s.PowerUpBar.LevelPowerUpList[0];
		DragOnto(sword, s.Tab(5, 5).Token);
		// The second drag comes before the first attack ends, so it is ignored and only one charge
		// is used.
		DragOnto(sword, s.Tab(2, 2).Token);
		Assert.Equal(1, sword.PowerUpSave.Qtde);
		Host.Run(3f);
		DragOnto(sword, s.Tab(2, 2).Token);
		Host.Run(3f);
		DragOnto(sword, s.Tab(3, 3).Token);
		// With no charge left the drag hits nothing.
		Assert.Empty(s.PowerUpBar.TokensAfetados);
		Host.Run(3f);
		Assert.Equal(0, sword.PowerUpSave.Qtde);
		// Trophy 6 counts the two hits that were made.
		Assert.Equal(2, Main.main.player.SaveData.GetTrophySave(6).Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuyingChargesSpendsDiamondsOrShowsTheShortfall()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, PowerUps(1));
		Main.main.player.SaveData.Diamonds = 30;
		var sword = s.PowerUpBar.LevelPowerUpList[0];
		var form = s.Interface.formBuyPowerUp;
		sword.BuyMore();
		Assert.True(Open(form));
		// The form is expected to price 1, 3 and 6 charges at 10, 25 and 45 diamonds.
		Assert.Equal(("10", "25", "45"), (form.labelPrice1.text, form.labelPrice3.text, form.labelPrice6.text));
		form.Buy(3);
		// Three bought on top of one gives 4 charges, and 30 − 25 leaves 5 diamonds.
		Assert.Equal((4, 5), (sword.PowerUpSave.Qtde, Main.main.player.SaveData.Diamonds));
		Assert.False(Open(form));
		Host.Run(1f);
		sword.BuyMore();
		form.Buy(6);
		Assert.True(Open(form) && form.NeedMoreCoins.gameObject.activeSelf);
		// Six cost 45 against 5 diamonds: 40 short, and nothing changes.
		Assert.Equal("You need 40 more diamonds.", form.labelNeedMoreCoins.text);
		Assert.Equal((4, 5), (sword.PowerUpSave.Qtde, Main.main.player.SaveData.Diamonds));
		Host.Run(2f);
		Assert.False(form.NeedMoreCoins.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(GameMode.gmChallenge)]
	[InlineData(GameMode.gmTimed)]
	public void RunningOutOffersMoreForTwentyDiamonds(GameMode mode)
	{
		var s = LevelEndScene.Open(1, mode, d => (d.ShowHelp, d.Diamonds) = (false, 12));
		var challenge = mode == GameMode.gmChallenge;
		var form = challenge ? s.Interface.formNoMovesLeft : s.Interface.formTimeOver;
		(s.Board.Statistics.Movements, s.Board.Statistics.TimePlaying) = (25, 120);
		Host.Run(2f);
		Assert.True(Open(form));
		Assert.False(Open(challenge ? s.Interface.formTimeOver : s.Interface.formNoMovesLeft));
		Assert.False(s.Interface.Playing);
		form.SendMessage("Buy");
		// 20 − 12 = 8 diamonds short; one of the two form components is present, depending on the
		// mode.
		Assert.Equal("You need 8 more diamonds.", form.GetComponent<formOutOfMoves>()?.labelNeedMoreCoins.text ?? form.GetComponent<formOutOfTime>().labelNeedMoreCoins.text);
		Assert.True(Open(form));
		Host.Run(2f);
		Main.main.player.SaveData.Diamonds = 25;
		form.SendMessage("Buy");
		Host.Run(2f);
		Assert.False(Open(form));
		Assert.Equal(5, Main.main.player.SaveData.Diamonds);
		// Starting from limits of 25 moves and 120 seconds, a purchase adds 10 moves in challenge
		// mode or 30 seconds in timed mode, and costs 20 of 25 diamonds.
		Assert.Equal(challenge ? (35, 120) : (25, 150), (s.Board.Info.MovementsLimit, s.Board.Info.TimeLimit));
		Assert.True(s.Interface.Playing);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(GameMode.gmTimed, false, 120 * 50)]
	[InlineData(GameMode.gmRelaxed, false, 0)]
	[InlineData(GameMode.gmTimed, true, 0)]
	public void TheModeBonusIsAddedUnlessMoreWasBought(GameMode mode, bool boughtTime, int bonus)
	{
		var s = LevelEndScene.Open(1, mode, d => d.ShowHelp = false);
		s.Board.Statistics.Score = 1000;
		s.Board.Statistics.BoughtExtraTime = boughtTime;
		var form = Complete(s);
		// The 1000 score plus 5000 gives 6000; timed mode adds 120 × 50 = 6000 more unless extra
		// time was bought, and relaxed mode adds nothing.
		Assert.Equal(6000 + bonus, Main.main.player.SaveData.LevelInfo(1).Score);
		Assert.Equal((6000 + bonus).ToString(), form.labelScore.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AReplayDoesNotUnlockTheNextLevelAgain()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, d =>
		{
			(d.ShowHelp, d.UnlockedLevel) = (false, 5);
			d.LevelInfo(1).SetCompleted(Difficulty.Casual);
			d.LevelInfo(1).Movements = 8;
		});
		Complete(s, 0);
		var save = Main.main.player.SaveData;
		// On a replay, Level still advances to 2, but UnlockedLevel stays 5 and the stored 8 moves
		// are kept over this run's 10.
		Assert.Equal((2, 5, 8), (save.Level, save.UnlockedLevel, save.LevelInfo(1).Movements));
		// Trophy 14 is not given on a replay.
		Assert.Equal(0, save.GetTrophySave(14).Value);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("RestartLevel", "level")]
	[InlineData("BackToMap", "village")]
	[InlineData("MainMenu", "mainmenu")]
	public void LeavingGoesThroughTheLoadingScreenAndGivesBackTheGold(string action, string scene)
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, d => (d.ShowHelp, d.Gold) = (false, 100));
		Main.main.player.SaveData.Gold = 160;
		s.Interface.SendMessage(action);
		// Some actions ask for confirmation first; it is accepted when the quit dialog opens.
		if (Open(s.Interface.formQuitLevel))
			s.Interface.formQuitLevel.OkClick();
		// The first loop waits for the loading scene to open and the second for it to leave, each
		// for at most 600 frames.
		for (int i = 0; i < 60 * 10 && SceneManager.GetActiveScene().name != "loading"; i++)
			Host.Frame();
		for (int i = 0; i < 60 * 10 && SceneManager.GetActiveScene().name == "loading"; i++)
			Host.Frame();
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		// Gold is raised to 160 in the level, and leaving puts back the 100 the level started
		// with.
		Assert.Equal(100, Main.main.player.SaveData.Gold);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InTheDemoARestartAfterLevelTwentyGoesToTheDemoScreen()
	{
		var s = LevelEndScene.Open(20, GameMode.gmChallenge, d => d.ShowHelp = false);
		s.Board.Skip();
		// Waits at most 1200 frames for the skipped level to move the player on to 21.
		for (int i = 0; i < 60 * 20 && Main.main.player.SaveData.Level == 20; i++)
			Host.Frame();
		Assert.Equal(21, Main.main.player.SaveData.Level);
		s.Interface.RestartLevel();
		Assert.Equal("demo", LoadingScreen.LevelToLoad);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnUnlockedPowerUpsHelpShowsOnceAndKeepsItsCharges(bool showHelp)
	{
		var s = LevelEndScene.Open(2, GameMode.gmChallenge, d =>
		{
			(d.ShowHelp, d.Help) = (showHelp, new System.Collections.Generic.List<string> { "help_keylock" });
			d.PowerUp.Add(new PowerUpSave { PowerUp = LevelPowerUps.Sword, Unlocked = true, Qtde = 3 });
		});
		var sword = s.PowerUpBar.LevelPowerUpList[0];
		// At the start the sword still shows its lock, until its help has run.
		Assert.True(sword.Locked.gameObject.activeSelf);
		Host.Run(2f);
		Assert.Equal(showHelp, Open(s.Interface.formHelp));
		Assert.True(sword.ItemSprite.enabled);
		// The tag is recorded whether or not help is shown.
		Assert.Equal(new[] { "help_keylock", "help_sword" }, Main.main.player.SaveData.Help);
		if (showHelp)
			Assert.Equal("Help: the sword power-up.", s.Interface.formHelp.labelMessage.text);
		s.Interface.formHelp.Close();
		Host.Run(5f);
		Assert.False(Open(s.Interface.formHelp));
		Assert.False(sword.Locked.gameObject.activeSelf);
		// Unlocking through its help keeps the 3 charges set in the save.
		Assert.Equal(3, sword.PowerUpSave.Qtde);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheHelpMaskGoesAwayWithItsHelp()
	{
		var s = LevelEndScene.Open(1);
		Main.main.player.SaveData.Level = 10; // the portal help's level
		Host.Run(2f);
		// The help mask shows together with the help dialog.
		Assert.True(Open(s.Interface.formHelp) && s.Interface.HelpMask.gameObject.activeSelf);
		s.Interface.formHelp.Close();
		Host.Run(3f);
		Assert.False(s.Interface.HelpMask.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
