/*
 * Serializable save records: per-level leaderboards, trophy progress, goals, player dialogs,
 * power-up stock and per-difficulty play state. A LevelRanking is built for one level and game
 * mode from a fixed default score table. Five named rival rows come from that table, plus one
 * blank row scoring 0. The six rows are sorted highest first, so the blank row starts last. The
 * other classes are plain field holders with no behaviour of their own.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LevelRanking {
    public int Level;
    public GameMode GameMode;
    public LevelRankingInfo[] LevelRankingInfo;
    public LevelRanking(int _level, GameMode _gamemode) {
        Level = _level;
        GameMode = _gamemode;
        // Always six rows: five default rivals and one blank entry.
        LevelRankingInfo = new LevelRankingInfo[6];
        // The level must be 1 to 100. For any other level the table returns null, and the first
        // index below throws a NullReferenceException.
        var valores = DefaultLevelRank(Level);
        LevelRankingInfo[0] = new LevelRankingInfo() { Name = "Belle", Score = valores[0] };
        LevelRankingInfo[1] = new LevelRankingInfo() { Name = "Arthur", Score = valores[1] };
        LevelRankingInfo[2] = new LevelRankingInfo() { Name = "Eleanor", Score = valores[2] };
        LevelRankingInfo[3] = new LevelRankingInfo() { Name = "Jamie", Score = valores[3] };
        LevelRankingInfo[4] = new LevelRankingInfo() { Name = "Bennedict", Score = valores[4] };
        // The blank row has score 0 and the default PlayerIndex of -1.
        LevelRankingInfo[5] = new LevelRankingInfo() { Name = "", Score = 0 };
        // For example, level 1 gives 19130, 13100, 15400, 10730 and 17810. Sorted descending, that
        // is 19130, 17810, 15400, 13100, 10730, then the blank row at 0. Rows keep their names, so
        // each row's rank depends only on its score.
        LevelRankingInfo = LevelRankingInfo.OrderByDescending(x => x.Score).ToArray();
    }

    /// <summary>
    /// Returns five scores, in the order the constructor gives them to rows 0 to 4. The order
    /// within each array does not affect final placement, because the constructor sorts afterwards.
    /// Each call builds a new array, so callers can change it freely.
    /// </summary>
    public int[] DefaultLevelRank(int level) {
        switch (level) {
            case 1:
                // Each case is one level's five rival scores; later levels generally use larger
                // values, for example level 1 peaks at 19130 and level 100 at 61840.
                return new int[] { 19130, 13100, 15400, 10730, 17810 };
            case 2:
                return new int[] { 26550, 23900, 28700, 21410, 18600 };
            case 3:
                return new int[] { 27890, 19680, 22780, 29200, 25300 };
            case 4:
                return new int[] { 19800, 22460, 21170, 17960, 14400 };
            case 5:
                return new int[] { 18500, 23700, 21560, 15900, 20100 };
            case 6:
                return new int[] { 22100, 25870, 19700, 23400, 27600 };
            case 7:
                return new int[] { 20870, 25500, 28700, 30220, 23410 };
            case 8:
                return new int[] { 25200, 22640, 31100, 27400, 29890 };
            case 9:
                return new int[] { 32700, 34300, 28450, 30690, 27230 };
            case 10:
                return new int[] { 26200, 29500, 35630, 32710, 37800 };
            case 11:
                return new int[] { 22800, 15030, 17690, 12100, 20150 };
            case 12:
                return new int[] { 31900, 28420, 34800, 25790, 21350 };
            case 13:
                return new int[] { 38200, 25100, 28520, 32400, 35690 };
            case 14:
                return new int[] { 30050, 18070, 20500, 24150, 26730 };
            case 15:
                return new int[] { 16700, 19580, 11300, 14200, 23100 };
            case 16:
                return new int[] { 22060, 19400, 25910, 12490, 15200 };
            case 17:
                return new int[] { 16120, 19790, 13000, 26210, 23500 };
            case 18:
                return new int[] { 34080, 44090, 41500, 38370, 30120 };
            case 19:
                return new int[] { 15980, 28600, 21400, 19350, 25790 };
            case 20:
                return new int[] { 27600, 24730, 20400, 17060, 30050 };
            case 21:
                return new int[] { 24410, 34000, 31820, 37800, 28090 };
            case 22:
                return new int[] { 26300, 16700, 22980, 19450, 12020 };
            case 23:
                return new int[] { 26140, 16300, 18950, 12870, 22570 };
            case 24:
                return new int[] { 24900, 18310, 29340, 27030, 21500 };
            case 25:
                return new int[] { 21070, 15410, 18600, 23800, 26250 };
            case 26:
                return new int[] { 32540, 30090, 35700, 27400, 25100 };
            case 27:
                return new int[] { 13690, 22600, 16200, 10050, 19470 };
            case 28:
                return new int[] { 26070, 35660, 29400, 38100, 32200 };
            case 29:
                return new int[] { 41790, 38020, 45600, 34900, 49090 };
            case 30:
                return new int[] { 38090, 31000, 24070, 27400, 34980 };
            case 31:
                return new int[] { 24270, 15400, 11690, 20810, 18010 };
            case 32:
                return new int[] { 30040, 33780, 26970, 22500, 19600 };
            case 33:
                return new int[] { 32450, 24320, 36510, 20300, 40570 };
            case 34:
                return new int[] { 38420, 25600, 34100, 42680, 29870 };
            case 35:
                return new int[] { 26580, 37980, 30380, 22780, 34180 };
            case 36:
                return new int[] { 29640, 38010, 33800, 42350, 25410 };
            case 37:
                return new int[] { 24600, 28700, 41010, 36900, 32700 };
            case 38:
                return new int[] { 25490, 22300, 19120, 31870, 28680 };
            case 39:
                return new int[] { 37150, 24700, 33020, 28890, 41280 };
            case 40:
                return new int[] { 35600, 28480, 24920, 21360, 32040 };
            case 41:
                return new int[] { 34090, 30680, 27200, 23860, 20450 };
            case 42:
                return new int[] { 22650, 16900, 25470, 28320, 19820 };
            case 43:
                return new int[] { 24290, 31230, 34700, 20820, 27400 };
            case 44:
                return new int[] { 36500, 45690, 31900, 27420, 41120 };
            case 45:
                return new int[] { 44270, 49030, 39200, 34320, 29400 };
            case 46:
                return new int[] { 26550, 39830, 35420, 30990, 44280 };
            case 47:
                return new int[] { 21240, 24780, 31860, 35400, 28320 };
            case 48:
                return new int[] { 26680, 30400, 38120, 34300, 22870 };
            case 49:
                return new int[] { 30280, 22710, 34060, 37850, 26400 };
            case 50:
                return new int[] { 26130, 17400, 20320, 23220, 29030 };
            case 51:
                return new int[] { 65060, 52040, 45500, 58550, 39036 };
            case 52:
                return new int[] { 51480, 46330, 41100, 30880, 36030 };
            case 53:
                return new int[] { 22140, 29520, 33210, 25830, 36900 };
            case 54:
                return new int[] { 33660, 48090, 38400, 43280, 28850 };
            case 55:
                return new int[] { 50220, 55800, 33480, 39060, 44640 };
            case 56:
                return new int[] { 45960, 30640, 40800, 51070, 35740 };
            case 57:
                return new int[] { 47480, 41500, 59350, 53410, 35610 };
            case 58:
                return new int[] { 29190, 25020, 37530, 33360, 41700 };
            case 59:
                return new int[] { 38080, 26650, 30460, 34770, 22840 };
            case 60:
                return new int[] { 27120, 45210, 31640, 36150, 40600 };
            case 61:
                return new int[] { 41760, 32480, 27840, 46400, 37120 };
            case 62:
                return new int[] { 26240, 22970, 32810, 19680, 29500 };
            case 63:
                return new int[] { 37040, 27780, 41670, 32410, 46300 };
            case 64:
                return new int[] { 41070, 36900, 28740, 24640, 32850 };
            case 65:
                return new int[] { 42690, 34100, 25600, 38410, 29880 };
            case 66:
                return new int[] { 53180, 37220, 42500, 47860, 31900 };
            case 67:
                return new int[] { 40700, 27150, 36180, 45250, 31600 };
            case 68:
                return new int[] { 37020, 61700, 43190, 49300, 55530 };
            case 69:
                return new int[] { 24030, 36040, 32060, 28030, 40050 };
            case 70:
                return new int[] { 40100, 57300, 45840, 51570, 34380 };
            case 71:
                return new int[] { 33460, 43020, 38240, 47800, 28860 };
            case 72:
                return new int[] { 29670, 21250, 37090, 25960, 33380 };
            case 73:
                return new int[] { 36080, 31570, 40590, 27060, 45100 };
            case 74:
                return new int[] { 42900, 34300, 25740, 38610, 30030 };
            case 75:
                return new int[] { 43470, 33810, 38640, 48300, 28980 };
            case 76:
                return new int[] { 28600, 42900, 33370, 47680, 38100 };
            case 77:
                return new int[] { 51870, 74100, 66500, 59280, 44460 };
            case 78:
                return new int[] { 37400, 62400, 49900, 43680, 56160 };
            case 79:
                return new int[] { 24880, 21700, 27900, 18660, 31100 };
            case 80:
                return new int[] { 38610, 25740, 42900, 30030, 34320 };
            case 81:
                return new int[] { 72600, 58080, 50820, 65000, 43560 };
            case 82:
                return new int[] { 34700, 31230, 24290, 20820, 27760 };
            case 83:
                return new int[] { 38350, 32800, 49300, 43800, 54790 };
            case 84:
                return new int[] { 31360, 35280, 27440, 39200, 23500 };
            case 85:
                return new int[] { 56600, 70830, 42900, 49500, 63120 };
            case 86:
                return new int[] { 31740, 37030, 47610, 42320, 52900 };
            case 87:
                return new int[] { 38000, 50700, 63460, 57100, 44420 };
            case 88:
                return new int[] { 49800, 44280, 55360, 33210, 38750 };
            case 89:
                return new int[] { 33300, 25920, 29600, 37090, 22250 };
            case 90:
                return new int[] { 46700, 28020, 42030, 32690, 37300 };
            case 91:
                return new int[] { 42500, 38250, 29600, 34000, 25000 };
            case 92:
                return new int[] { 58064, 50800, 43500, 65320, 72580 };
            case 93:
                return new int[] { 32800, 46870, 37400, 28120, 42180 };
            case 94:
                return new int[] { 28560, 21420, 32130, 35700, 24990 };
            case 95:
                return new int[] { 41200, 55200, 69030, 48230, 62140 };
            case 96:
                return new int[] { 50770, 56420, 45100, 33850, 39490 };
            case 97:
                return new int[] { 36800, 47160, 41900, 52410, 31440 };
            case 98:
                return new int[] { 35220, 46960, 52800, 41090, 58700 };
            case 99:
                return new int[] { 52900, 37030, 42320, 31700, 47600 };
            case 100:
                return new int[] { 61840, 37100, 49470, 55600, 43280 };

            // Any level outside 1 to 100 lands here.
            default: return null;

        }
    }
}

[System.Serializable]
public class TrophySave {
    public int Level = 1;
    public int Value;
    public bool Level1Claimed;
    public bool Level2Claimed;
    public bool Level3Claimed;
    public int Level1ShowedDialog;
    public int Level2ShowedDialog;
    public int Level3ShowedDialog;
}

[System.Serializable]
public class GoalSave {
    public string Tag;
    public bool Unlocked;
    public bool Completed;
    public bool NeedUnlockNow;
}


[System.Serializable]
public class PlayerDialog {
    public List<string> Dialogs = new List<string>();
}

[System.Serializable]
public class PowerUpSave {
    public LevelPowerUps PowerUp;
    public bool Unlocked;
    public int Qtde;
}

/// <summary>
/// Played and completed state for one Difficulty. Unlike the classes above, it has no
/// [System.Serializable] attribute, so Unity's serializer does not store fields of this type.
/// </summary>
public class LevelInfoDifficulty {
    public bool Played;
    public bool Completed;
    public Difficulty Difficulty;

}
