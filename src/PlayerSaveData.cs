/*
 * Holds one player's serializable save state and hands out per-entry records for levels, goals and
 * trophies. Each lookup searches the stored list or array and, when nothing matches, creates and
 * stores a fresh entry, so these getters never return null. LevelInfo keeps overall played and
 * completed flags alongside per-difficulty ones, and reads the shared level ranking through
 * Main.main to report the active player's place. Trophy tiers move through ShowedDialog states,
 * and TotalUnclaimedTrophies counts those states against the Claimed flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class LevelInfo
{
	/// <summary>
	/// Level number this record belongs to; LevelInfo(int) finds records by matching this value.
	/// </summary>
	public int Level;
	public bool _Played;
	public bool _Completed;
	public int Movements;
	public int Time;
	public int Score;

	/// <summary>
	/// Per-difficulty flags, kept apart from the overall _Played and _Completed, which turn true
	/// whichever difficulty was used.
	/// </summary>
	public LevelInfoDifficulty Casual = new LevelInfoDifficulty();
	public LevelInfoDifficulty Expert = new LevelInfoDifficulty();

	public bool Completed
	{
		get { return _Completed; }
	}

	public bool Played
	{
		get { return _Played; }
	}

	/// <summary>
	/// Always sets the overall flag; only Casual and Expert have their own record, so any other
	/// Difficulty value changes only _Played.
	/// </summary>
	public void SetPlayed(Difficulty _difficulty)
	{
		_Played = true;
		switch (_difficulty)
		{
			case Difficulty.Casual:
				Casual.Played = true;
				break;
			case Difficulty.Expert:
				Expert.Played = true;
				break;
		}
	}

	/// <summary>
	/// Same pattern as SetPlayed, for completion.
	/// </summary>
	public void SetCompleted(Difficulty _difficulty)
	{
		_Completed = true;
		switch (_difficulty)
		{
			case Difficulty.Casual:
				Casual.Completed = true;
				break;
			case Difficulty.Expert:
				Expert.Completed = true;
				break;
		}
	}

	/// <summary>
	/// Reads the ranking for the given level in the active player's current GameMode and checks
	/// only its first entry. A match needs both the slot index and the name, so two slots with the
	/// same name are told apart.
	/// </summary>
	public bool CurrentPlayerIsFirst(int _Level)
	{
		LevelRanking rank = Main.main.SaveData.GetLevelRanking(_Level, Main.main.player.SaveData.GameMode);
		return rank.LevelRankingInfo[0].PlayerIndex == Main.main.SaveData.ActivePlayerIndex && rank.LevelRankingInfo[0].Name == Main.main.player.Name;
	}
	/// <summary>
	/// Returns the active player's 1-based place as white rich text, e.g. a match at index 2 gives
	/// "&lt;color=white&gt;3&lt;/color&gt;". Returns an empty string when the player is not in the
	/// list. The level comes from the argument, not from this record's Level.
	/// </summary>
	public string CurrentPlayerRanking(int _Level)
	{
		LevelRanking rank = Main.main.SaveData.GetLevelRanking(_Level, Main.main.player.SaveData.GameMode);
		for (int i = 0; i < rank.LevelRankingInfo.Length; i++)
		{
			LevelRankingInfo rankInfo = rank.LevelRankingInfo[i];
			if (rankInfo.PlayerIndex == Main.main.SaveData.ActivePlayerIndex && rankInfo.Name == Main.main.player.Name)
				return "<color=" + "white" + ">" + (i+1) + "</color>";
		}
		return "";
	}
}

[Serializable]
public class PlayerSaveData
{
	public Difficulty Difficulty;

	[Header("Progress")]
	public int Gold;
	public int Diamonds;
	public float Score;
	public bool Ending;
	public int DaysInARow;

	public bool AlreadyShowedCreditsEndGame;
	public bool EverythingIsBought;

	public int ActiveBookPageIndex;
	public int ActiveStoreGroup;

	// Config
	[Header("Config")]
	public GameMode GameMode = GameMode.gmChallenge;
	public int UnlockedLevel = 1;
	public int Level = 1;
	public bool NeedShowIntro = true;
	public bool ShowHelp = true;
	public bool ShowHint = true;

	public GameDate LastGameDatePlayed = new GameDate(DateTime.Now);
	public GameDate LastDailyBonusReference = new GameDate(DateTime.Now);

	// Help
	[Header("Help")]
	public List<string> Help = new List<string>();

	// Goals
	public List<GoalSave> GoalSaveList = new List<GoalSave>();

	// Game Variables
	[Header("Game Variables")]
	public float MapOffSet = 2730;

	public List<string> BoughtItems = new List<string>();	// Save items (goals) already bought
	public List<string> ReadyToBuyItems = new List<string>();  // goals already completed but not bought yet


	// Trophies
	[Header("Trophies")]
	public TrophySave[] TrophySaveList = new TrophySave[18];

	// Levels
	[Header("Levels")]
	public List<LevelInfo> Levels = new List<LevelInfo>();

	public List<string> GoldCollected = new List<string>();

	// PowerUp
	public List<PowerUpSave> PowerUp = new List<PowerUpSave>();


	/// <summary>
	/// -1 means no trophy help is pending; CheckNewTrophiesIfNeeded stores the number of the first
	/// trophy to reach its first tier, and only while this is still -1.
	/// </summary>
	public int NeedShowTrophyHelp = -1;

	// Village
	[Header("Village")]
	public PlayerDialog PlayerDialog = new PlayerDialog();


	/// <summary>
	/// Allocates the 18-slot trophy array; slots stay null until GetTrophySave fills them.
	/// </summary>
	public PlayerSaveData()
	{
		TrophySaveList = new TrophySave[18];
	}

	/// <summary>
	/// Linear search by exact tag; an unknown tag creates, stores and returns a new GoalSave, so
	/// every distinct tag asked for becomes a saved entry.
	/// </summary>
	public GoalSave GetGoalSave(string Tag)
	{
		foreach (GoalSave goalSave in GoalSaveList)
		{
			if (goalSave.Tag.Equals(Tag))
				return goalSave;
		}

		GoalSave gs = new GoalSave();
		gs.Tag = Tag;
		GoalSaveList.Add(gs);

		return gs;
	}

	public LevelInfo CurrentLevelInfo()
	{
		return LevelInfo(Level);
	}

	/// <summary>
	/// Same find-or-create pattern by level number; new records are appended in the order levels
	/// are first requested, not sorted by level.
	/// </summary>
	public LevelInfo LevelInfo(int _Level)
	{
		foreach (LevelInfo levelInfo in Levels)
		{
			if (levelInfo.Level == _Level)
				return levelInfo;
		}

		LevelInfo li = new LevelInfo();
		li.Level = _Level;
		Levels.Add(li);

		return li;
	}

	public bool HasGoalToUnlock()
	{
		return GoalSaveList.Any(goalSave => goalSave.NeedUnlockNow);
	}

	public bool HasGoalToUnlockOnPage2()
	{
		// Takes the number left after removing "goal" from the tag, e.g. "goal12" gives 12, which
		// is 10 or more and counts. Each tag checked must parse as an integer after that removal.
		return GoalSaveList.Any(goalSave => goalSave.NeedUnlockNow && (int.Parse(goalSave.Tag.Replace("goal", "")) >= 10));
	}

	/// <summary>
	/// Trophy numbers are 1-based, so trophy 1 lives at index 0 and valid numbers run from 1 to 18;
	/// a null slot is filled on first access.
	/// </summary>
	public TrophySave GetTrophySave(int trophyNumber)
	{
		if (TrophySaveList[trophyNumber - 1] == null)
		{
			TrophySaveList[trophyNumber - 1] = new TrophySave();
		}

		return TrophySaveList[trophyNumber - 1];
	}

	// Get total unclaimed trophies (active)
	public int TotalUnclaimedTrophies()
	{
		int totalUnclaimedTrophies = 0;
		foreach (TrophySave trophySave in TrophySaveList)
		{
			if (trophySave == null) continue;
			// A tier counts once its ShowedDialog is above 0 (reached, whether or not its popup
			// has played) and it is not claimed. For example, tiers 1 and 2 reached with only tier
			// 1 claimed adds 1.
			if (trophySave.Level1ShowedDialog > 0 && !trophySave.Level1Claimed) totalUnclaimedTrophies ++;
			if (trophySave.Level2ShowedDialog > 0 && !trophySave.Level2Claimed) totalUnclaimedTrophies ++;
			if (trophySave.Level3ShowedDialog > 0 && !trophySave.Level3Claimed) totalUnclaimedTrophies ++;
		}

		return totalUnclaimedTrophies;
	}

}
