/*
 * Adds level rankings, each keyed by level and game mode, to the base save data. GetLevelRanking
 * finds the entry or creates and stores it. Once it has run for a key, SetLevelRanking can find
 * that key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SaveData : BaseSaveData
{
    public List<LevelRanking> LevelRankingList = new List<LevelRanking>();

    public LevelRanking GetLevelRanking(int level, GameMode gameMode)
    {
        // A missing entry is added to the list, so a plain lookup grows the saved data.
        var levelRanking = LevelRankingList.FirstOrDefault(ranking => ranking.Level == level && ranking.GameMode == gameMode);
        if (levelRanking != null)
            return levelRanking;
        levelRanking = new LevelRanking(level, gameMode);
        LevelRankingList.Add(levelRanking);
        return levelRanking;
    }

    public void SetLevelRanking(LevelRanking levelRanking, int saveDataLevel, GameMode saveDataGameMode)
    {
        // Precondition: an entry with this level and mode must already exist. If none does,
        // FindIndex gives -1 and the indexer throws.
        var rankingIndex = LevelRankingList.FindIndex(ranking=>ranking.Level==saveDataLevel && ranking.GameMode==saveDataGameMode);
        this.LevelRankingList[rankingIndex] = levelRanking;
    }
}
