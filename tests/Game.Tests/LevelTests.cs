using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
	// 7 x 7 boards of token ids, row 1 (top) first; none has a line of three.
	// A player on `level` with the in-level help off (its dialogs are another helper's).
	static LevelScene Play(int level = 1, Difficulty difficulty = Difficulty.Casual) => LevelScene.Open(level, difficulty, p => p.SaveData.ShowHelp = false);

	static readonly string[] LineOfThree = { "1234512", "3451234", "5123451", "2345123", "4512345", "1214512", "1143234" };

	[Fact]
	public void LevelStartLoadsThePlayersLevel()
	{
		var s = Play(2);
		Host.Run(3f);
		Assert.Equal(BoardStatus.bsPlaying, s.Board.Status);
		Assert.Equal(2, s.Board.Info.Level);
		Assert.Equal(9, s.Board.Tabs.GetLength(0));
		Assert.Equal(49, s.Board.TokenList.Count(t => t.Anexasdoem.Visible));
		Assert.Equal(15, s.Board.Objectives.Token2.Qtde);
		Assert.Single(s.Objectives.Objectives);
		Assert.True(Main.main.player.SaveData.LevelInfo(2).Casual.Played);
		Assert.True(s.Interface.Playing);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SwapMakingALineRemovesItScoresAndRefills()
	{
		var s = Play();
		s.Settle();
		s.Paint(LineOfThree);
		var above = s.Tab(1, 6).Token;
		LevelScene.Drag(s.Tab(3, 6).Token, s.Tab(3, 7).Token);
		s.Settle();
		Assert.Equal(1, s.Board.Statistics.Movements);
		Assert.True(s.Board.Statistics.Score >= 30);
		Assert.True(s.Board.Objectives.Token1.QtdeCompleted >= 3);
		Assert.Same(above, s.Tab(1, 7).Token);
		Assert.Equal(49, s.Board.TokenList.Count);
		Assert.Contains("sfx_token_match1", Host.Sounds);
		Assert.Empty(Host.Errors);
	}
}
