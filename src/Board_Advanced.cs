/*
 * Converts the live board into a JSON snapshot and back. BoardSaveLoad copies the board's info,
 * configuration, objectives and level items, and wraps each visible BoardTab in a BoardTabSave.
 * Save writes that snapshot as UTF-8 JSON into a zero-padded level file. Load reads either the
 * editor's save folder or a bundled Resources text asset and overwrites the board's data.
 * FinishLoading then calls ClearCurrentBoard to return every pooled tab and token, spawns a fresh
 * grid and lets each saved entry restore its own tab. All of it works on the shared Board.board
 * instance and the "BoardItems" pool.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Record for one grid cell; the Serializable attribute lets JsonUtility write it as an element of
/// the BoardTabs list.
/// </summary>
[System.Serializable]
public class BoardTabSave
{
	public int Coluna;
	public bool EmptyAtStart;
	public int Linha;
	public bool NoSpawn;
	public TabObstacle PresoPattern;
	public TipoToken TipoToken;
	/// <summary>
	/// Holds the tab's GoldTile value, and Load writes it back to GoldTile.
	/// </summary>
	public int TokenSpecial;
	public int TokenSpecial2;
	public int Locked;
	public bool Grass;

	public bool TokenFixo;

	/// <summary>
	/// Sprite name of the token, or of its item sprite for level items; it stays empty when the tab
	/// has no token or sprite.
	/// </summary>
	public string Token = "";

	public int PortalIN = -1;

	public int PortalOUT = -1;

	public BoardTabSave()
	{
	}

	/// <summary>
	/// Token-related fields are filled only when the tab holds a token; otherwise they keep their
	/// defaults.
	/// </summary>
	public BoardTabSave(BoardTab _tab)
	{
		this.Linha = _tab.Linha;
		this.Coluna = _tab.Coluna;
		this.NoSpawn = _tab.NoSpawn;
		this.EmptyAtStart = _tab.Emptyatstart;
		this.TokenSpecial = _tab.GoldTile;
		this.Grass = _tab.Grass;
		this.Locked = _tab.Locked;
		this.PortalIN = _tab.PortalIN;
		this.PortalOUT = _tab.PortalOUT;
		if (_tab.Token)
		{
			this.TipoToken = _tab.Token.Info.TipoToken;
			if (_tab.Token.tokenSprite.sprite)
			{
				this.Token = _tab.Token.tokenSprite.sprite.name;
			}
			// For level items the item sprite name replaces the token sprite name, so Token names
			// the item.
			if (this.TipoToken == TipoToken.LevelItem && _tab.Token.ItemSprite.sprite)
			{
				this.Token = _tab.Token.ItemSprite.sprite.name;
			}
			// The obstacle sprite name is stored only when PresoPattern is not None.
			if (_tab.Token.Obstacle.sprite && _tab.Token.PresoPattern != TabObstacle.None)
			{
				Obstacle = _tab.Token.Obstacle.sprite.name;
			}
			this.PresoPattern = _tab.Token.PresoPattern;
			this.TokenFixo = _tab.Token.TokenFixo;
		}
	}

	/// <summary>
	/// Copies the plain fields back first, then passes this record to the tab's Init for the rest;
	/// the tab must already be spawned into Board.board.Tabs.
	/// </summary>
	public void Load(BoardTab _tab)
	{
		_tab.Linha = this.Linha;
		_tab.Coluna = this.Coluna;
		_tab.NoSpawn = this.NoSpawn;
		_tab.Emptyatstart = this.EmptyAtStart;
		_tab.Locked = this.Locked;
		_tab.PortalIN = this.PortalIN;
		_tab.PortalOUT = this.PortalOUT;
		_tab.GoldTile = this.TokenSpecial;
		_tab.Grass =this.Grass;
		_tab.Init(Board.board, this);
	}

	public string Obstacle = "";
}

public class BoardSaveLoad
{
	public List<BoardTabSave> BoardTabs;

	public BoardConfiguration Configuration;

	public BoardInfo Info;

	public BoardObjectives Objetives;

	public BoardLevelItems LevelItems;

	public BoardSaveLoad()
	{
	}

	/// <summary>
	/// Walks every grid cell but keeps only visible tabs, so other cells are absent from the file
	/// and come back from FinishLoading in their Init(board, i, j) state.
	/// </summary>
	public BoardSaveLoad(Board _board)
	{
		this.Info = _board.Info;
		this.Configuration = _board.Configuration;
		this.Objetives = _board.Objectives;
		this.LevelItems = _board.LevelItems;
		this.BoardTabs = new List<BoardTabSave>();
		BoardTab[,] tabs = _board.Tabs;
		int lastColumn = tabs.GetUpperBound(0);
		int lastRow = tabs.GetUpperBound(1);
		int column = tabs.GetLowerBound(0);
		while (column <= lastColumn)
		{
			int row = tabs.GetLowerBound(1);

			while (row <= lastRow)
			{
				BoardTab item = tabs[column, row];
				if (item.Visible)
				{
					this.BoardTabs.Add(new BoardTabSave(item));
				}
				row++;
			}

			column++;
		}
	}

	public void Save()
	{
		// Level 7 expert gives levels/007e.txt and level 42 gives levels/042.txt. The levels
		// folder must already exist, because File.WriteAllBytes does not create it; the load and
		// save dialogs create it when they open.
		string path = Path.Combine(Main.main.SaveFolder, "levels/") + (this.Info.Level < 10 ? "00" : (this.Info.Level < 100 ? "0" : "")) + this.Info.Level + (this.Info.Expert ? "e" : "") + ".txt";
		string json = JsonUtility.ToJson(this);
		byte[] bytes = Encoding.UTF8.GetBytes(json);
		File.WriteAllBytes(path, bytes);
	}

	/// <summary>
	/// Returns false when no file or asset exists, leaving the grid untouched. Returns true after
	/// the board has been rebuilt.
	/// </summary>
	public static bool Load(int _level, bool Expert)
	{
		string path = "";
        if (Main.main.Config.LevelEditor)
        {
			path = Path.Combine(Main.main.SaveFolder, "levels/") + (_level < 10 ? "00" : (_level < 100 ? "0" : "")) + _level + (Expert ? "e" : "") + ".txt";
		}
        else
        {
			// Resources paths carry no extension, so level 7 expert resolves the bundled text
			// asset Levels/007e.
			path = "Levels/" + (_level < 10 ? "00" : (_level < 100 ? "0" : "")) + _level + (Expert ? "e" : "");
		}

		Main.main.player.SaveData.Level = _level;
		byte[] bytes;

        if (Main.main.Config.LevelEditor)
        {
			if (!File.Exists(path))
			{
				return false;
			}
			bytes = File.ReadAllBytes(path);
		}
		else
        {
			TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
			bytes = textAsset != null ? textAsset.bytes : null;
		}

		if (bytes != null)
		{
			BoardSaveLoad boardSaveLoad = new BoardSaveLoad();
			// Overwrites a fresh instance whose fields start null, so a section missing from the
			// JSON stays null; this is why LevelItems is replaced below.
			JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(bytes, 0, bytes.Length), boardSaveLoad);
			Board.board.Info = boardSaveLoad.Info;
			Board.board.Configuration = boardSaveLoad.Configuration;
			Board.board.Objectives = boardSaveLoad.Objetives;
			Board.board.LevelItems = boardSaveLoad.LevelItems;
			if (Board.board.LevelItems == null)
			{
				Board.board.LevelItems = new BoardLevelItems();
			}
			// The Expert flag follows the file that was requested, not the value stored inside it.
			Board.board.Info.Expert = Expert;
			boardSaveLoad.FinishLoading();
			if (Board.board.EditorMode == true && Board.board.Editor != null)
			{
				// The editor's token palette is refreshed only after the new data is in place.
				Board.board.Editor.LoadAvailableTokens();
			}

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Must run after Info has been assigned, because the grid size comes from TotalColunas ×
	/// TotalLinhas and is indexed [column, row]. For example, 9 columns by 8 rows spawns 72 tabs,
	/// and only the saved entries then overwrite theirs.
	/// </summary>
	public void FinishLoading()
	{
		// Clearing has to come first, since it reads the old Tabs array that is replaced on the
		// next line.
		ClearCurrentBoard();

		Board.board.Tabs = new BoardTab[this.Info.TotalColunas, this.Info.TotalLinhas];
		for (int i = 0; i <= this.Info.TotalColunas - 1; i++)
		{
			for (int j = 0; j <= this.Info.TotalLinhas - 1; j++)
			{
				BoardTab tab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
				tab.transform.parent = Board.board.transform;
				tab.Init(Board.board, i, j);
				Board.board.Tabs[i, j] = tab;
			}
		}
		foreach (BoardTabSave savedTab in this.BoardTabs)
		{
			BoardTab tab = Board.board.Tabs[savedTab.Coluna, savedTab.Linha];
			savedTab.Load(tab);
		}
		// Borders and background are built last, once every tab has its final state.
		Board.board.CreateBorders();
		Board.board.LoadBackground();
	}

	/// <summary>
	/// Returns every tab and token to the BoardItems pool and empties the token, Imp and level item
	/// lists. The grid part is skipped when Tabs is null.
	/// </summary>
	public static void ClearCurrentBoard()
	{
		if (Board.board.Tabs != null)
		{
			for (int i = 0; i < Board.board.Tabs.GetLength(0); i++)
			{
				for (int j = 0; j < Board.board.Tabs.GetLength(1); j++)
				{
					BoardTab item = Board.board.Tabs[i, j];
					if (item.Token)
					{
						item.Token.gameObject.SetActive(true);
						// The IsSpawned check skips tokens the pool no longer counts as spawned,
						// so none is despawned twice.
						if (PoolManager.Pools["BoardItems"].IsSpawned(item.Token.transform))
						{
							PoolManager.Pools["BoardItems"].Despawn(item.Token.transform);
						}

						item.Token = null;
					}
					PoolManager.Pools["BoardItems"].Despawn(item.transform);
				}
			}
			Board.board.Tabs = null;
		}

		// Returns tokens that are still spawned but do not sit on a tab; tokens already despawned
		// together with their tab fail IsSpawned and are skipped.
		for (int k = 0; k < Board.board.TokenList.Count; k++)
		{
			Token item = Board.board.TokenList[k];
			if (item != null && PoolManager.Pools["BoardItems"].IsSpawned(item.transform))
			{
				PoolManager.Pools["BoardItems"].Despawn(item.transform);
			}
		}

		Board.board.TokenList.Clear();
		Board.board.ImpList.Clear();
		Board.board.LevelItemsList.Clear();
	}
}
