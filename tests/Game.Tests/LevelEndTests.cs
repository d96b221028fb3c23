using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelEndTests : EngineTest
{
	static bool Open(Component c) => Dialogs.Modals.Contains(c.GetComponent<Dialog>());

	/// <summary>Meets level 1's objective (12 of token1) as matches would, then runs until the results have counted up.</summary>
	static formLevelCompleted Complete(LevelScene s, int moves = 10)
	{
		s.Board.Statistics.Movements = moves;
		s.Board.Objectives.Token1.QtdeCompleted = 12;
		var form = s.Interface.formLevelCompleted;
		for (int i = 0; i < 60 * 10 && !form.gameObject.activeSelf; i++)
			Host.Frame();
		Assert.True(form.gameObject.activeSelf);
		Host.Run(8f);
		return form;
	}

	[Fact]
	public void MeetingTheObjectivesCompletesTheLevelAndSavesIt()
	{
		var s = LevelEndScene.Open(1, GameMode.gmChallenge, d => d.Help.Add("showtutorial"));
		Main.main.Config.LogLevelsInfo = true;
		s.Board.Statistics.Score = 9000;
		var form = Complete(s, 10);
		var save = Main.main.player.SaveData;
		var info = save.LevelInfo(1);
		Assert.True(info.Completed && info.Casual.Completed);
		Assert.Equal((2, 2, 10), (save.Level, save.UnlockedLevel, info.Movements));
		Assert.Equal(9000 + 15 * 500, info.Score);
		Assert.Equal("16500", form.labelScore.text);
		Assert.Equal("10", form.lbMovements.text);
		Assert.Equal(" x12", form.Objectives[0].labelQtde.text);
		Assert.Equal(1, save.GetTrophySave(14).Value);
		Assert.Equal("Ann", Main.main.SaveData.GetLevelRanking(1, GameMode.gmChallenge).LevelRankingInfo[2].Name);
		Assert.Contains("\"UnlockedLevel\":2", File.ReadAllText(Path.Combine(Main.main.SaveFolder, "save.sav")));
		Assert.Matches(@"\n1,\d+,10,15,16500,0,gmChallenge,True,", File.ReadAllText(Path.Combine(Main.main.SaveFolder, "log.csv")));
		Assert.Empty(Host.Errors);
	}
}
