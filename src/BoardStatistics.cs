/*
 * Holds the counters for a single level: cleared obstacles, matches, moves, score, coins and time.
 * It formats them as one comma-separated row and tracks the combo multiplier that feeds the
 * ComboMaster trophy. Update also handles cheat keys on the board's focused token.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardStatistics
{
	public int Box;

	public int Grass;

	public int Ice;

	public int Matchs;

	public int Tokens;

	public int Movements;

	public int Score;

	public int Coins;

	/// <summary>
	/// Static, so the value is shared by every BoardStatistics instance rather than kept per level.
	/// </summary>
	public static float CoinsAnimating;

	public int Shuffle;

	public int Bomb;

	public float TimePlaying;

	public int MovementsLeftOnLevelCompleted;

	public int MovementsOnLevelCompleted;

	public int TimeLeftOnLevelCompleted;

	public int TimeOnLevelCompleted;

	public bool BoughtExtraMoves;

	public bool BoughtExtraTime;

	public bool QuebrouBigRock;

	private float LastBonusPowerUpTickCount;

	public float BonusMultiplier = 1f;

	public void Update()
	{
		this.LastBonusPowerUpTickCount += Time.deltaTime;
		// With cheats on, Z, X and V set SpawnAoMorrer on TokenEmFoco to a power-up name and then
		// call Mata on that token.
		if (Main.main.IsCheatEnabled() && Board.board.TokenEmFoco)
		{
			if (Input.GetKeyDown(KeyCode.Z))
			{
				Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp_Dynamite";
				Board.board.TokenEmFoco.Mata(1f, true, true);
			}
			if (Input.GetKeyDown(KeyCode.X))
			{
				Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp_TNTBarrel";
				Board.board.TokenEmFoco.Mata(1f, true, true);
			}
			if (Input.GetKeyDown(KeyCode.V))
			{
				Board.board.TokenEmFoco.SpawnAoMorrer = "PowerUp04";
				Board.board.TokenEmFoco.Mata(1f, true, true);
			}
		}
	}

	public string ToExcel()
	{
		// Field order: level, whole seconds played (83.9 becomes 83), moves used, moves left,
		// score, coins, game mode, whether the difficulty is Casual, and time left read from the
		// board's statistics.
		return $"{Board.board.Info.Level},{(int)TimePlaying},{MovementsOnLevelCompleted},{MovementsLeftOnLevelCompleted},{Score},{Coins},{Main.main.player.SaveData.GameMode},{Main.main.player.SaveData.Difficulty == Difficulty.Casual},{Board.board.Statistics.TimeLeftOnLevelCompleted}";
	}

	public void AddBonusMultiplier()
	{
		this.BonusMultiplier += 1f;
		Board.board.BonusMultiplierTickCount = 0f;
		// A new record is stored only while the board is playing, only once CanCheckComboMaster
		// has run down to zero, and only when the multiplier beats the stored value; a multiplier
		// of 4 over a stored 3 records 4.
		if (Board.board.Status == BoardStatus.bsPlaying && Board.CanCheckComboMaster <= 0f && this.BonusMultiplier > Main.main.player.SaveData.GetTrophySave(TrophyIndex.ComboMaster).Value)
		{
			Main.main.player.SaveData.GetTrophySave(TrophyIndex.ComboMaster).Value = Mathf.RoundToInt(this.BonusMultiplier);
		}
	}
}
