// Opens the `level` scene that the start registers (example/LevelScene.cs), and plays it.
// API:
//   LevelScene.Open(level, difficulty, setup, extra): first scene (Main, with its diamond frame) and one frame, a player
//     "Ann" on `level` at `difficulty` (setup may change the player), loads "level", hands the scene to `extra`, runs
//     its first frame (Level.Start); returns the scene.
//   Fields: Board, Level, Interface, Objectives, PowerUpBar, Pool, Canvas. Find<T>() finds a component, inactive too.
//   Play helpers: Settle([seconds, until]) runs until the intro is over and the board is still; Tab(c, r);
//   Paint(rows) sets token ids ("12345" per row from row 1, '.' leaves a cell); Put(c, r, kind[, locked, preso])
//   loads a cell as a level file does; Drag(a, b) swaps through mouse input; Tap(token). Shipped levels have
//   9 x 9 grids whose playable cells are columns and rows 1..7, 80 units apart.
using System;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Scenes;

public class LevelScene
{
	public const float TabSize = LevelSceneBuilder.TabSize;
	public Board Board;
	public Level Level;
	public LevelInterface Interface;
	public LevelObjectives Objectives;
	public LevelPowerUpBar PowerUpBar;
	public SpawnPool Pool;
	public Canvas Canvas;

	public static LevelScene Open(int level = 1, Difficulty difficulty = Difficulty.Casual, Action<Player> setup = null, Action<LevelScene> extra = null)
	{
		var main = FirstScene();
		Host.Frame();
		var player = new Player("Ann");
		player.SaveData.Level = level;
		player.SaveData.Difficulty = difficulty;
		setup?.Invoke(player);
		main.SaveData.playerList.Add(player);
		main.SaveData.ActivePlayerIndex = main.SaveData.playerList.Count - 1;
		SceneManager.LoadScene("level");
		var scene = new LevelScene { Board = Board.board, Level = Find<Level>(), Interface = LevelInterface.instance,
			Objectives = LevelObjectives.instance, PowerUpBar = LevelPowerUpBar.instance, Pool = PoolManager.Pools["BoardItems"] };
		scene.Canvas = scene.Interface.GetComponentInParent<Canvas>();
		extra?.Invoke(scene);
		Host.Frame();
		return scene;
	}

	/// <summary>The first component of that type in the scene, on an inactive object too.</summary>
	public static T Find<T>() where T : Component =>
		UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<T>(true)).First();

	// ---- play helpers ----

	public BoardTab Tab(int col, int row) => Board.Tabs[col, row];

	/// <summary>Runs frames until, for a second (blasts land late), the level intro is over, the input is free and
	/// no token moves, appears, dies or is blocked, or until `until` holds (at most `seconds`).</summary>
	public void Settle(float seconds = 8f, Func<bool> until = null)
	{
		int still = 0;
		for (float t = 0; t < seconds && still < 60; t += 1f / 60f)
		{
			Host.Frame();
			if (until != null && until())
				return;
			bool idle = Interface.Playing && !Main.main.IsUiBlocked && Board.ParadoTickCount > 0.5f
				&& Board.TokenList.All(k => !k.Morrendo && !k.Aparecendo && !k.AnimandoTween && !k.Blocked && k.EmMovimento == 0);
			still = idle ? still + 1 : 0;
		}
	}

	/// <summary>Sets the token ids of rows 1.. from strings of digits, column 1 first; '.' keeps a cell.</summary>
	public void Paint(params string[] rows)
	{
		for (int r = 0; r < rows.Length; r++)
			for (int c = 0; c < rows[r].Length; c++)
				if (rows[r][c] != '.')
					Tab(c + 1, r + 1).Token.TrocaTipo("token" + rows[r][c]);
	}

	/// <summary>Loads one cell as a level file's entry does (BoardTabSave.Load), e.g. an obstacle, a key or a lock.</summary>
	public BoardTab Put(int col, int row, TipoToken kind, int locked = 0, TabObstacle preso = TabObstacle.None)
	{
		new BoardTabSave { Coluna = col, Linha = row, TipoToken = kind, Locked = locked, PresoPattern = preso }.Load(Tab(col, row));
		return Tab(col, row);
	}

	/// <summary>Presses on a, drags to b and releases, as the player swaps with the mouse.</summary>
	public static void Drag(Token a, Token b)
	{
		Host.MousePosition = a.transform.position;
		Host.MouseDown(0);
		Host.Frame();
		Host.MousePosition = b.transform.position;
		Host.Frame();
		Host.MouseUp(0);
		Host.Frame();
	}

	public static void Tap(Token token)
	{
		Host.MousePosition = token.transform.position;
		Host.MouseDown(0);
		Host.Frame();
		Host.MouseUp(0);
		Host.Frame();
	}
}
