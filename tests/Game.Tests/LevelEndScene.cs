// Opens the `level` scene at a game mode and runs it until play starts (its end dialogs, help and power-up bar
// are built by example/LevelScene.cs).
using System;
using UnityEngine;
using static Scenes;

public static class LevelEndScene
{
	/// <summary>The level at `mode`; "village" stands empty; runs until play starts.</summary>
	public static LevelScene Open(int level = 1, GameMode mode = GameMode.gmChallenge, Action<PlayerSaveData> setup = null)
	{
		Host.AddScene("village", () => Node("Village"));
		var s = LevelScene.Open(level, Difficulty.Casual, p => { p.SaveData.GameMode = mode; setup?.Invoke(p.SaveData); });
		for (int i = 0; i < 60 * 5 && !s.Interface.Playing; i++)
			Host.Frame();
		return s;
	}
}
