// Controller of the "editor" scene: the board being edited, the active tool, saving the board to a
// level file, the objective caps counted from the board, the token palette and the way out.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardEditor : MonoBehaviour
{
	public static BoardEditor instance;

	/// <summary>Set once the editor has run, so a level played from it can come back (Level.cs).</summary>
	public static bool Running;

	public Board Board;

	/// <summary>One toggle per token sprite, named after the sprite.</summary>
	public List<Toggle> AvailableTokenToggles = new List<Toggle>();

	[Header("Runtime")]
	public EditorOperation ActiveOperation;
	public Sprite ActiveLevelItem;

	void Awake()
	{
		instance = this;
		Running = true;
	}

	/// <summary>A cell clicked while a palette level item is selected gets that item, as a level file's item cell loads it.</summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0) && ActiveOperation == EditorOperation.LevelItem && ActiveLevelItem && BoardTab.TabFocused && BoardTab.TabFocused.CanBeEdited()
			&& !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
			BoardTab.TabFocused.SpawnToken(false, TipoToken.LevelItem, ActiveLevelItem);
	}

	/// <summary>The editor's way out, back to the main menu whose btLevelEditor leads in.</summary>
	public void MainMenu()
	{
		LoadingScreen.LoadLevel("mainmenu");
	}

	/// <summary>Writes the board to levels/NNN[e].txt for the Level and Expert set in its Info.</summary>
	public void SaveOk()
	{
		new BoardSaveLoad(Board).Save();
	}

	/// <summary>Counts on the board's visible cells the totals that cap the objectives.</summary>
	public void UpdateBoardObjectives()
	{
		BoardInfo info = Board.Info;
		info.TotalBox = info.TotalChain = info.TotalRock = info.TotalEarth = info.TotalMetal = 0;
		info.TotalIce = info.TotalEarthGoldNugget = info.TotalBigRock = info.TotalGold = 0;
		if (Board.Tabs == null) return;
		foreach (BoardTab tab in Board.Tabs)
		{
			if (!tab || !tab.Visible) continue;
			if (tab.GoldTile > 0) info.TotalGold++;
			if (!tab.Token) continue;
			switch (tab.Token.Info.TipoToken)
			{
				case TipoToken.Box: info.TotalBox++; break;
				case TipoToken.Rock: info.TotalRock++; break;
				case TipoToken.Metal: info.TotalMetal++; break;
				case TipoToken.EarthGoldNugget: info.TotalEarthGoldNugget++; break;
				// The four kinds that count toward the Earth objective (Token.cs).
				case TipoToken.Earth:
				case TipoToken.EarthBomb:
				case TipoToken.EarthDynamite:
				case TipoToken.EarthTNTBarrel: info.TotalEarth++; break;
			}
			switch (tab.Token.PresoPattern)
			{
				case TabObstacle.Chain: info.TotalChain++; break;
				case TabObstacle.Ice: info.TotalIce++; break;
				case TabObstacle.BigRock: info.TotalBigRock++; break;
			}
		}
	}

	/// <summary>Shows the loaded level's Info.AvailableTokens on the palette.</summary>
	public void LoadAvailableTokens()
	{
		foreach (Toggle toggle in AvailableTokenToggles)
			toggle.isOn = Board.Info.AvailableTokens.Contains(toggle.name);
	}

	/// <summary>A palette toggle's handler: the level's tokens follow the toggle.</summary>
	public void TokenToggled(Toggle toggle)
	{
		if (toggle.isOn == Board.Info.AvailableTokens.Contains(toggle.name)) return;
		if (toggle.isOn) Board.Info.AvailableTokens.Add(toggle.name);
		else Board.Info.AvailableTokens.Remove(toggle.name);
	}
}
