/*
 * Holds a level's settings and counts: the tokens in play, the move and time limits, the gold
 * reward, the grid size and offsets, and a total for each tile or obstacle kind. Level starts at
 * -1, and the two auto-calculate flags start true.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BoardInfo
{
	public List<string> AvailableTokens;

	public bool Expert;

	public int Background = 1;

	public int Level = -1;

	public int MovementsLimit = 100;

	public int TimeLimit = 120;

	public int LevelGold = 250;

	public int MaxLevelItems = 4;

	public int Offsetx;

	public int Offsety;

	public int TabHeight;

	public int TabWidth;

	public int TotalColunas;

	public int TotalLinhas;

	public int TotalMovimentos;

	public int TotalGold;

	public int TotalGrass;

	public int TotalEarth;

	public int TotalEarthGoldNugget;

	public int TotalEarthBomb;

	public int TotalEarthTNTBarrel;

	public int TotalEarthDynamite;

	public int TotalMetal;

	public int TotalChain;

	public int TotalIce;

	public int TotalBox;

	public int TotalImp;

	public int TotalBigRock;

	public int TotalRock;

	public int TotalStoneLava;

	public int TotalLevelItems;

	public bool AutoCalculateScore = true;

	public bool AutoCalculateScoreTime = true;
}
