/*
 * Pairs a player name with that player's save data and adds helpers that advance the level, find
 * or create power-up records, and recount trophy 8 from the level rankings.
 */
using I2.Loc;
using UnityEngine;
using System;


[Serializable]
public class Player
{
	public string Name;
	public PlayerSaveData SaveData = new PlayerSaveData();

	public Player()
	{

	}

	public Player(string _name)
	{
		Name = _name;
	}

	void Start () 
	{

	}

	public void Update () 
	{

	}

	/// <summary>
	/// Moves to the next level; UnlockedLevel only ever grows to match it, e.g. Level 4 becomes 5
	/// and UnlockedLevel becomes 5, while a replayed level 2 leaves UnlockedLevel 5 as it is.
	/// </summary>
	public void NextLevel()
	{
		SaveData.Level ++;
		if (SaveData.Level > SaveData.UnlockedLevel)
			SaveData.UnlockedLevel = SaveData.Level;
	}

	/// <summary>
	/// Find-or-create by power-up; a power-up not seen before gets a new record appended to
	/// SaveData.PowerUp.
	/// </summary>
	public PowerUpSave GetPowerUpSave(LevelPowerUps powerUp)
	{
		foreach (PowerUpSave powerUpSave in SaveData.PowerUp)
		{
			if (powerUpSave.PowerUp == powerUp)
				return powerUpSave;
		}

		PowerUpSave ps = new PowerUpSave();
		ps.PowerUp = powerUp;
		SaveData.PowerUp.Add(ps);

		return ps;
	}

	/// <summary>
	/// Counts the levels from 1 to 100 where this name and the active slot index hold first place
	/// in the current game mode's ranking. It writes the count as trophy 8's Value, which
	/// CheckNewTrophiesIfNeeded compares with the tier thresholds. The game mode and the trophy
	/// save come from Main.main.player, not from this instance.
	/// </summary>
	public void UpdateTopLevels()
	{
		int currentLevel = 1;
		int topLevelsCount = 0;
		while (currentLevel <= 100)
		{
			LevelRanking levelRank = Main.main.SaveData.GetLevelRanking(currentLevel, Main.main.player.SaveData.GameMode);
			if (levelRank.LevelRankingInfo[0].Name == this.Name && levelRank.LevelRankingInfo[0].PlayerIndex == Main.main.SaveData.ActivePlayerIndex)
			{
				topLevelsCount ++;
			}

			currentLevel++;
		}

		Main.main.player.SaveData.GetTrophySave(8).Value = topLevelsCount;
	}
	
}
