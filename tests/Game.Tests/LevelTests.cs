/*
 * Plays levels through LevelScene. Each case opens a level and paints a known 7 x 7 layout of
 * token ids, then places obstacles, keys or locks with Put. It then drives the board with mouse
 * drags and taps and lets frames run with Settle or Host.Run before checking the board,
 * statistics, objectives, sounds and the save. The layouts are built so that one chosen swap, or
 * none, is valid, which makes the result of each move predictable. Every case ends by asserting
 * that nothing was logged to Host.Errors.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
	// A player on `level` with the in-level help off.
	static LevelScene Play(int level = 1, Difficulty difficulty = Difficulty.Casual)
	{
		// Help is turned off in the setup callback, which runs before the level scene loads;
		// Settle then waits until the board is idle.
		var s = LevelScene.Open(level, difficulty, p => p.SaveData.ShowHelp = false);
		s.Settle();
		return s;
	}

	// 7 x 7 boards of token ids, row 1 (top) first, none with a line of three.
	// No valid swap at all:
	static readonly string[] Stuck = { "1234512", "3451234", "5123451", "2345123", "4512345", "1234512", "3451234" };
	// Swapping (3,6) with (3,7) makes a line of 1s on row 7:
	static readonly string[] LineOfThree = { "1234512", "3451234", "5123451", "2345123", "4512345", "1214512", "1143234" };
	// The only valid swap moves the 2 at (3,6) up, under the 2s at (3,3) and (3,4):
	static readonly string[] StraightUp = { "1234512", "3451234", "5123451", "2325123", "4513345", "1324512", "3451234" };

	[Fact]
	public void LevelStartLoadsThePlayersLevel()
	{
		// Settle is not called yet, so the asserts up to the played flag see the state right after
		// the level's first frame.
		var s = LevelScene.Open(2, Difficulty.Casual, p => p.SaveData.ShowHelp = false);
		Assert.Equal(2, s.Board.Info.Level);
		Assert.Equal(BoardStatus.bsPlaying, s.Board.Status);
		Assert.Equal(9, s.Board.Tabs.GetLength(0));
		// 49 tokens fill the 7 x 7 playable cells of the 9-column grid.
		Assert.Equal(49, s.Board.TokenList.Count);
		Assert.Equal(15, s.Board.Objectives.Token2.Qtde);
		Assert.Equal(1, s.Board.Objectives.Token2.GoldValue);
		Assert.Single(s.Objectives.Objectives);
		// The played flag is already set by starting the level, before any move.
		Assert.True(Main.main.player.SaveData.LevelInfo(2).Casual.Played);
		s.Settle();
		// Interface.Playing is part of Settle's idle condition, so it holds once Settle has found
		// a still board.
		Assert.True(s.Interface.Playing);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SwapMakingALineRemovesItScoresAndRefills()
	{
		var s = Play();
		// On LineOfThree, (3,6) holds a 1 and (3,7) a 4, so the swap puts 1s in columns 1 to 3 of
		// row 7.
		s.Paint(LineOfThree);
		var above = s.Tab(1, 6).Token;
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		s.Settle();
		Assert.Equal(1, s.Board.Statistics.Movements);
		// Only lower bounds are checked, which leaves room for matches formed by the refill.
		Assert.True(s.Board.Statistics.Score >= 30);
		Assert.True(s.Board.Objectives.Token1.QtdeCompleted >= 3);
		// Once the line is removed, the token from (1,6) drops one row into (1,7).
		Assert.Same(above, s.Tab(1, 7).Token);
		Assert.Equal(49, s.Board.TokenList.Count);
		Assert.Contains("sfx_token_match1", Host.Sounds);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LevelStartChoosesTheExpertFileAndCountsStreaks()
	{
		// Level's static streak fields are set before opening, so starting level 1 continues a run
		// of levels and the quick-player trophy reads 3.
		Level.LastLevelPlayed = 1;
		Level.LevelsInARow = 3;
		var s = LevelScene.Open(1, Difficulty.Expert, p =>
		{
			// A 4-day streak last played yesterday: starting today raises it to 5, and the
			// days-in-a-row trophy takes the same value.
			p.SaveData.DaysInARow = 4;
			p.SaveData.LastGameDatePlayed = new GameDate(DateTime.Now.Date.AddDays(-1));
		});
		var save = Main.main.player.SaveData;
		Assert.True(s.Board.Info.Expert);
		// Level 1's expert file gives 20 moves and 18 tokens of id 1 to collect.
		Assert.Equal(20, s.Board.Info.MovementsLimit);
		Assert.Equal(18, s.Board.Objectives.Token1.Qtde);
		Assert.True(save.LevelInfo(1).Expert.Played);
		// Only the expert record of the level is marked as played.
		Assert.False(save.LevelInfo(1).Casual.Played);
		Assert.Equal(5, save.DaysInARow);
		Assert.Equal(5, save.GetTrophySave(TrophyIndex.DaysInARow).Value);
		Assert.Equal(3, save.GetTrophySave(TrophyIndex.QuickPlayer).Value);

		Restart();
		LevelScene.Open(2, Difficulty.Casual, p =>
		{
			p.SaveData.DaysInARow = 4;
			// A gap of three days resets the day streak to 1 instead of raising it.
			p.SaveData.LastGameDatePlayed = new GameDate(DateTime.Now.Date.AddDays(-3));
		});
		save = Main.main.player.SaveData;
		Assert.Equal(1, save.DaysInARow);
		// The quick-player counter is expected to rise from 3 to 4 across the Restart.
		Assert.Equal(4, save.GetTrophySave(TrophyIndex.QuickPlayer).Value);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SwapMatchingNothingSwapsBackAndUsesNoMove()
	{
		var s = Play();
		// No swap on Stuck makes a line, so dragging (1,1) onto (2,1) must be undone.
		s.Paint(Stuck);
		var a = s.Tab(1, 1).Token;
		var b = s.Tab(2, 1).Token;
		LevelScene.Drag(a, b);
		s.Settle();
		Assert.Same(a, s.Tab(1, 1).Token);
		Assert.Same(b, s.Tab(2, 1).Token);
		// The token is moved back to its cell's position, not only reassigned to the cell.
		Assert.Equal(s.Tab(1, 1).transform.position.x, a.transform.position.x);
		Assert.Equal(0, s.Board.Statistics.Movements);
		Assert.Contains("sfx-wrong-move", Host.Sounds);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("2114123", "4512345", "1234512", "3451234", TipoToken.PowerUp_Dynamite, 1, "sfx_dynamite")]
	[InlineData("2114113", "4512345", "1234512", "3451234", TipoToken.PowerUp_Bomb, 2, "sfx_bomb")]
	[InlineData("2114123", "4521345", "1231512", "3452234", TipoToken.PowerUp_TNTBarrel, 3, "sfx_tnt")]
	public void MatchedSetLeavesItsPowerUpThatASecondTapSetsOff(string r4, string r5, string r6, string r7, TipoToken kind, int reach, string sound)
	{
		var s = Play();
		// Row 3, column 4 holds a 1, and dragging it into row 4 completes the shape from the row
		// data: four 1s in row 4 for dynamite, five for the bomb, and four in row 4 crossing 1s
		// down column 4 for the TNT barrel.
		s.Paint("1234512", "3451234", "5231451", r4, r5, r6, r7);
		LevelScene.Drag(s.Tab(4, 3).Token, s.Tab(4, 4).Token);
		s.Settle();
		var powerUp = s.Board.TokenList.Single(t => t.Info.IsOnboardPowerUp());
		Assert.Equal(kind, powerUp.Info.TipoToken);
		var at = powerUp.AnexadoEm;
		// Counts visible cells within `reach` column-plus-row steps of the power-up, its own cell
		// excluded; away from the edges that is 4 for reach 1, 12 for reach 2 and 24 for reach 3.
		int cells = s.Board.Tabs.Cast<BoardTab>().Count(t => t.Visible && t != at && Math.Abs(t.Coluna - at.Coluna) + Math.Abs(t.Linha - at.Linha) <= reach);
		int score = s.Board.Statistics.Score;
		// The first tap does not set the power-up off; the second does, as its sound shows.
		LevelScene.Tap(powerUp);
		Assert.DoesNotContain(sound, Host.Sounds);
		LevelScene.Tap(powerUp);
		Assert.Contains(sound, Host.Sounds);
		s.Settle();
		// Each reached cell is expected to add at least 30 points.
		Assert.True(s.Board.Statistics.Score - score >= 30 * cells);
		Assert.Equal(49, s.Board.TokenList.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MatchNextToObstaclesHitsThem()
	{
		var s = Play();
		s.Paint(LineOfThree);
		// The rock above (2,7) and the box to the right of (3,7) both border the line of 1s on row
		// 7.
		var rock = s.Put(2, 6, TipoToken.Rock).Token;
		s.Put(4, 7, TipoToken.Box);
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		s.Settle();
		// The rock keeps its cell and only changes sprite, while the box is removed, counted and
		// replaced by a plain token.
		Assert.Same(rock, s.Tab(2, 6).Token);
		Assert.Equal("rock_02", rock.tokenSprite.sprite.name);
		Assert.Equal(1, s.Board.Objectives.Box.QtdeCompleted);
		Assert.Equal(TipoToken.Token, s.Tab(4, 7).Token.Info.TipoToken);
		// The cell under the rock still ends up with a plain token.
		Assert.Equal(TipoToken.Token, s.Tab(2, 7).Token.Info.TipoToken);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void APortalExitWithNoEntryTakesASlidingPiece()
	{
		var s = Play();
		s.Paint(Stuck);
		// Marks (4,5) as a portal exit; the rock put at (4,4) blocks the cell straight above it.
		new BoardTabSave { Coluna = 4, Linha = 5, TipoToken = TipoToken.Token, PortalOUT = 1 }.Load(s.Tab(4, 5));
		s.Put(4, 4, TipoToken.Rock);
		// Emptying the exit leaves no straight fall to refill it, yet after Settle it must hold a
		// token again.
		s.Tab(4, 5).Token.Despawn();
		s.Settle();
		Assert.NotNull(s.Tab(4, 5).Token);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BigRockBreaksOnlyWhenItsPiecesAreGone()
	{
		var s = Play();
		// The token at (4,4) carries the BigRock pattern, so its PresoPattern shows how much of
		// the rock is left.
		var rock = s.Put(4, 4, TipoToken.Token, preso: TabObstacle.BigRock).Token;
		foreach (var (c, r) in new[] { (3, 3), (3, 4), (3, 5), (4, 5), (5, 3) })
			s.Tab(c, r).Token.Despawn();
		// Rocks in place of the top and bottom pieces and around the bottom-right one, so no match reaches that one.
		foreach (var (c, r) in new[] { (4, 3), (4, 5), (6, 5), (5, 6) })
			s.Put(c, r, TipoToken.Rock);
		s.Settle();
		// Two hits take a piece away: the right one (the bottom-right one stays), then the bottom-right one.
		foreach (var (c, r, left) in new[] { (5, 4, TabObstacle.BigRock), (5, 5, TabObstacle.None) })
		{
			s.Tab(c, r).QuebraSeTiverAlgo();
			// Each hit is given time to play out before the next one.
			Host.Run(1.2f);
			s.Tab(c, r).QuebraSeTiverAlgo();
			Host.Run(1f);
			Assert.Equal(left, rock.PresoPattern);
		}
		// Breaking the whole rock completes one earth gold nugget.
		Assert.Equal(1, s.Board.Objectives.EarthGoldNugget.QtdeCompleted);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void KeyReachingTheBottomOpensItsLock()
	{
		var s = Play();
		s.Paint(LineOfThree);
		// The key sits just above the line of 1s and falls to the bottom row once the line is
		// removed; the lock is at (7,7) and the cell above it is locked with index 1.
		s.Put(2, 6, TipoToken.Key1);
		s.Put(7, 7, TipoToken.Lock1);
		var locked = s.Put(7, 6, TipoToken.Token, locked: 1);
		// After half a second the locked cell counts as hidden and its token is inactive.
		Host.Run(0.5f);
		Assert.True(locked.IsInvisibleOrLocked());
		Assert.False(locked.Token.gameObject.activeSelf);
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		// Twelve seconds cover the match, the key's fall and the unlock.
		Host.Run(12f);
		Assert.False(s.Board.Key1Locked);
		Assert.Null(s.Board.Lock1);
		Assert.False(locked.IsInvisibleOrLocked());
		Assert.True(locked.Token.gameObject.activeSelf);
		Assert.Equal(1, Main.main.player.SaveData.GetTrophySave(18).Value);
		Assert.Contains("sfx_unlock", Host.Sounds);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void IdleBoardHintsItsOnlySwap()
	{
		var s = Play();
		s.Paint(StraightUp);
		// The board is left idle for 11 seconds so that the hint arrow can appear.
		Host.Run(11f);
		Assert.True(s.Interface.HintArrow.gameObject.activeSelf);
		Assert.Equal(HintArrowDirection.Up, s.Interface.HintArrow.Direction);
		// The arrow stands over column 3, the column of the token to move.
		Assert.Equal(s.Tab(3, 6).transform.position.x, s.Interface.HintArrow.transform.position.x);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BoardWithNoSwapLeftShuffles()
	{
		var s = Play();
		s.Paint(LineOfThree);
		// One real move is made first, and the Stuck layout is painted only after the board has
		// settled from it.
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		s.Settle();
		s.Paint(Stuck);
		var before = s.Board.Tabs.Cast<BoardTab>().Select(t => t.Token).ToArray();
		// Within 7 seconds the stuck board must start its shuffle, which plays the tornado sound.
		Host.Run(7f);
		Assert.Contains("sfx_power_tornado", Host.Sounds);
		s.Settle();
		// The arrays hold token references cell by cell, so any moved token makes them differ.
		Assert.NotEqual(before, s.Board.Tabs.Cast<BoardTab>().Select(t => t.Token).ToArray());
		Assert.Equal(49, s.Board.TokenList.Count);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ImpGrowsAfterAMove()
	{
		// Expert level 1: after one move, the Imp placed at (6,3) must have become two.
		var s = Play(1, Difficulty.Expert);
		s.Paint(LineOfThree);
		s.Put(6, 3, TipoToken.Imp);
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		s.Settle();
		Assert.Equal(2, s.Board.TokenList.Count(t => t.Info.TipoToken == TipoToken.Imp));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayingToTheObjectiveCompletesTheLevel()
	{
		// At most 40 turns are played, and the loop stops as soon as the status leaves bsPlaying.
		var s = Play();
		// The player takes the hinted swaps, those that move a 1 first, or sets off a power-up.
		for (int turn = 0; turn < 40 && s.Board.Status == BoardStatus.bsPlaying; turn++)
		{
			if (s.Board.ShowHint(true) && s.Board.ValidMovimentList.Count > 0)
			{
				// OrderByDescending on a bool puts moves whose origin token has id 1 first, since
				// the objective checked below counts 1s.
				var move = s.Board.ValidMovimentList.OrderByDescending(m => m.Origem.Token.TokenID == 1).First();
				LevelScene.Drag(move.Origem.Token, move.Destino.Token);
			}
			else if (s.Board.TokenList.FirstOrDefault(t => t.Info.IsOnboardPowerUp()) is Token powerUp)
			{
				// Two taps are needed to set off a power-up.
				LevelScene.Tap(powerUp);
				LevelScene.Tap(powerUp);
			}
			// Settle returns as soon as the status leaves bsPlaying, without waiting for a still
			// board.
			s.Settle(until: () => s.Board.Status != BoardStatus.bsPlaying);
		}
		Assert.Equal(BoardStatus.bsCompletedWaitFinish, s.Board.Status);
		Assert.True(s.Board.Objectives.Token1.QtdeCompleted >= 12);
		Assert.Empty(Host.Errors);
	}
}
