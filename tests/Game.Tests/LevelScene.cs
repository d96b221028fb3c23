// The `level` scene with the objects and fields its scripts use.
// API:
//   LevelScene.Open(level, difficulty, setup, extra): first scene (Main) and one frame, a player "Ann" on
//     `level` at `difficulty` (setup may change the player), registers and loads "level", runs its first
//     frame (Level.Start); returns the scene. `extra` adds objects to the scene build (other helpers).
//   LevelScene.Register(extra) registers "level" alone; Build() builds the objects inside a scene build;
//     Build(boardOnly: true) only the pool, cameras and Board (the editor scene).
//   Fields: Board, Level, Interface, Objectives, PowerUpBar, Pool, Canvas.
//   Play helpers: Settle([seconds, until]) runs until the intro is over and the board is still; Tab(c, r);
//   Paint(rows) sets token ids ("12345" per row from row 1, '.' leaves a cell); Put(c, r, kind[, locked, preso])
//   loads a cell as a level file does; Drag(a, b) swaps through mouse input; Tap(token). Shipped levels have
//   9 x 9 grids whose playable cells are columns and rows 1..7, 80 units apart.
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using I2.TextAnimation;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Scenes;

public class LevelScene
{
	public const float TabSize = 80;
	public Board Board;
	public Level Level;
	public LevelInterface Interface;
	public LevelObjectives Objectives;
	public LevelPowerUpBar PowerUpBar;
	public SpawnPool Pool;
	public Canvas Canvas;

	static readonly string[] SpriteNames = new[] { "tab_grid", "key", "lock", "chain", "ice_01", "ice_02", "rock_01", "rock_02", "stone_lava", "box",
		"metal_01", "metal_02", "metal_03", "imp", "earth_01", "earth_02", "earth_gold_nugget", "earth_bomb", "earth_tnt_barrel", "earth_dynamite",
		"bigrock_09", "dynamite", "bomb", "tnt_barrel", "tnt_barrel_vertical", "powerup_hammer", "powerup_lighning", "powerup_stake", "powerup_torch",
		"powerup_wand", "powerup_whirlwind", "powerup_sword", "powerup_club", "powerup_lightning", "chest_closed", "chest_opened", "bag_gold",
		"gold_nugget_big", "golden_tile" }
		.Concat(Enumerable.Range(1, 17).Select(i => "b" + i)).Concat(Enumerable.Range(1, 8).Select(i => "token" + i))
		.Concat(Enumerable.Range(1, 8).SelectMany(i => new[] { $"bigrock_0{i}_1", $"bigrock_0{i}_2" })).ToArray();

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
		LevelScene scene = null;
		Register(s => { scene = s; extra?.Invoke(s); });
		SceneManager.LoadScene("level");
		Host.Frame();
		return scene;
	}

	public static void Register(Action<LevelScene> extra = null) => Host.AddScene("level", () =>
	{
		var scene = Build();
		extra?.Invoke(scene);
	});

	public static LevelScene Build(bool boardOnly = false)
	{
		var s = new LevelScene();
		for (int n = 1; n <= 4; n++)
			Host.AddResource("Prefabs/Backgrounds/bk" + n, Node("bk" + n));
		Host.AddResource("Prefabs/LevelObjective", ObjectivePrefab().gameObject);
		var start = Add<LevelStartObjective>("LevelStartObjective");
		start.Image = Add<Image>("Image", start.transform);
		start.label = Add<TextMeshProUGUI>("Label", start.transform);
		Host.AddResource("Prefabs/LevelStartObjective", start.gameObject);

		s.Pool = Add<SpawnPool>("BoardItems");
		s.Pool.poolName = "BoardItems";
		s.Pool.prefabs.AddRange(Prefabs().Select(p => Host.Prefab(p).transform));

		var boardCamera = Add<Camera>("BoardCamera");
		boardCamera.gameObject.AddComponent<BoardCamera>();
		var background = Add<Camera>("CameraBackground");
		var interfaceCamera = Add<Camera>("CameraInterface");
		s.Board = Add<Board>("Board");
		s.Board.SpriteAtlas = new SpriteAtlas { Sprites = SpriteNames.Select(n => new Sprite { name = n }).ToList() };
		s.Board.BoardCamera = boardCamera;
		s.Board.CameraBackground = background;
		s.Board.InterfaceCamera = interfaceCamera;
		if (boardOnly) return s;

		s.Canvas = Add<Canvas>("Canvas");
		s.Interface = InterfaceObjects(s.Canvas.transform, interfaceCamera, background);
		s.Objectives = Add<LevelObjectives>("LevelObjectives", s.Canvas.transform);
		s.Objectives.ObjectivesPanel = Node("ObjectivesPanel", s.Objectives.transform);
		s.Objectives.ObjectivesLevelStart = Node("ObjectivesLevelStart", s.Interface.LevelStartCanvasGroup.transform);
		s.PowerUpBar = Add<LevelPowerUpBar>("LevelPowerUpBar", s.Canvas.transform);
		s.PowerUpBar.Help = Add<CanvasGroup>("Help", s.PowerUpBar.transform);
		s.PowerUpBar.HelpDescription = Add<TextMeshProUGUI>("HelpDescription", s.PowerUpBar.Help.transform);
		s.Level = Add<Level>("Level");
		s.Level.btBackToEditor = Node("btBackToEditor", s.Canvas.transform);
		return s;
	}

	static LevelInterface InterfaceObjects(Transform canvas, Camera interfaceCamera, Camera background)
	{
		var li = Add<LevelInterface>("LevelInterface", canvas);
		var t = li.transform;
		li.CameraInterface = interfaceCamera;
		li.CameraBackground = background;
		li.labelLevel = Add<TextMeshProUGUI>("labelLevel", t);
		li.labelCoin = Add<TextMeshProUGUI>("labelCoin", t);
		li.labelScore = Add<AnimatedValue>("labelScore", t);
		li.labelScore.label = li.labelScore.gameObject.AddComponent<TextMeshProUGUI>();
		li.PanelMovements = (RectTransform)Node("PanelMovements", t).transform;
		li.MovementsLeftLabel = Add<TextMeshProUGUI>("MovementsLeft", li.PanelMovements);
		li.MovementsLeftInfinity = Add<Image>("MovementsLeftInfinity", li.PanelMovements);
		li.TimeLeftLabel = Add<TextMeshProUGUI>("TimeLeft", Node("PanelTime", t).transform);
		li.MovesInterface = li.PanelMovements.gameObject;
		li.LevelStartCanvasGroup = Add<CanvasGroup>("LevelStart", t);
		li.LevelStartCanvasGroup.gameObject.SetActive(false);
		li.LevelStartText = Add<TextMeshProUGUI>("LevelStartText", li.LevelStartCanvasGroup.transform);
		li.LevelStartText.gameObject.AddComponent<TextAnimation>().OnAnimationFinished = li.LevelStartCompleted;
		li.LevelStartText.gameObject.SetActive(false);
		li.labelNoValidMoves = Add<TextMeshProUGUI>("labelNoValidMoves", t);
		li.labelNoValidMoves.gameObject.AddComponent<TextAnimation>();
		li.labelNoValidMoves.gameObject.SetActive(false);
		li.HintArrow = Add<HintArrow>("HintArrow", t);
		li.HintArrow.Arrow = Add<SpriteRenderer>("Arrow", li.HintArrow.transform);
		li.HintArrow.Glow = Add<SpriteRenderer>("Glow", li.HintArrow.transform);
		li.HintArrow.gameObject.SetActive(false);
		li.HintArrowPowerUp = Add<Animator>("HintArrowPowerUp", t);
		li.HintArrowPowerUp.gameObject.SetActive(false);
		li.formPowerUpUnlocked = Add<PowerUpUnlocked>("formPowerUpUnlocked", t);
		li.formPowerUpUnlocked.gameObject.SetActive(false);
		li.SoundGroudCreator = Add<DynamicSoundGroupCreator>("SoundGroups", t);
		return li;
	}

	static LevelObjective ObjectivePrefab()
	{
		var o = Add<LevelObjective>("LevelObjective");
		o.ObjectiveSprite = Add<Image>("Sprite", o.transform);
		o.label = Add<TextMeshProUGUI>("Label", o.transform);
		o.Completed = Node("Completed", o.transform);
		o.Completed.SetActive(false);
		o.Help = Add<CanvasGroup>("Help", o.transform);
		o.HelpText = Add<TextMeshProUGUI>("HelpText", o.Help.transform);
		return o;
	}

	static GameObject[] Prefabs()
	{
		var score = Add<ScoreEffect>("prefab_score");
		score.label = Add<TextMeshPro>("Label", score.transform);
		score.label.gameObject.AddComponent<MeshRenderer>();
		score.labelMultiplier = Add<TextMeshPro>("Multiplier", score.transform);
		score.labelMultiplier.gameObject.AddComponent<MeshRenderer>();
		var coin = Add<CoinBonus>("prefab_coinbonus");
		coin.label = Add<TextMeshPro>("Label", coin.transform);
		var coinUse = Add<CoinUse>("CoinUse");
		coinUse.label = Add<TextMeshPro>("Label", coinUse.transform);
		var diamond = Add<DiamondBonus>("DiamondBonus");
		diamond.labelValue = Add<TextMeshProUGUI>("Label", diamond.transform);
		var gold = Node("GoldTokenFound", null, typeof(SpriteRenderer), typeof(GoldTokenFound));
		gold.GetComponent<GoldTokenFound>().Gold = new Sprite { name = "gold" };
		gold.GetComponent<GoldTokenFound>().Metal = new Sprite { name = "metal" };
		var furacao = Node("Furacao", null, typeof(SpriteRenderer));
		Add<ParticleSystem>("Particles", furacao.transform);
		var plain = new[] { "Lightning", "Smoke", "CFX2_SparksHit", "BombParticleExplode", "BombExplosion", "earth_particle", "grass_break",
			"rock_break", "rock_break_big", "chain_break", "ice_break", "box_break", "lavaparticle" }.Select(n => Node(n));
		return new[] { TabPrefab(), TokenPrefab(), score.gameObject, coin.gameObject, coinUse.gameObject, diamond.gameObject, gold, furacao,
			Node("BonusPowerUp", null, typeof(SpriteRenderer), typeof(BonusPowerUp)),
			Node("BombParticle", null, typeof(ParticleSystem), typeof(BombParticle)),
			Node("GoldNuggetFound", null, typeof(SpriteRenderer), typeof(GoldNuggetFound)),
			Node("TokenMatchEffect", null, typeof(SpriteRenderer), typeof(ParticleSystem), typeof(TokenMatchScript)),
			Node("KeyFound", null, typeof(SpriteRenderer)), Node("LevelItemFound", null, typeof(SpriteRenderer)) }.Concat(plain).ToArray();
	}

	static GameObject TabPrefab()
	{
		var go = Node("Tab", null, typeof(BoxCollider2D), typeof(BoardTab));
		go.GetComponent<BoxCollider2D>().size = new Vector2(TabSize, TabSize);
		var tab = go.GetComponent<BoardTab>();
		var t = go.transform;
		tab.GoldEffect = Add<_2dxFX_GoldFX>("GoldEffect", t);
		tab.TabSprite = Add<SpriteRenderer>("TabSprite", t);
		tab.SpriteTokenGold = Add<SpriteRenderer>("Gold", t);
		tab.SpriteTokenGoldCover = Add<SpriteRenderer>("Grass", t);
		tab.border1Sprite = Add<SpriteRenderer>("Border1", t);
		tab.border2Sprite = Add<SpriteRenderer>("Border2", t);
		tab.border3Sprite = Add<SpriteRenderer>("Border3", t);
		tab.border4Sprite = Add<SpriteRenderer>("Border4", t);
		tab.spriteFocused = Add<SpriteRenderer>("Focused", t);
		tab.PortalINSprite = Add<SpriteRenderer>("PortalIN", t);
		tab.PortalOUTSprite = Add<SpriteRenderer>("PortalOUT", t);
		tab.labelEmptyEditor = Add<TextMeshPro>("Empty", t);
		tab.labelNoSpawnEditor = Add<TextMeshPro>("NoSpawn", t);
		tab.EditorLabel = Add<TextMeshPro>("EditorLabel", t);
		tab.PortalInLabel = Add<TextMeshPro>("PortalInLabel", tab.PortalINSprite.transform);
		tab.PortalOUTLabel = Add<TextMeshPro>("PortalOutLabel", tab.PortalOUTSprite.transform);
		tab.TabSprite1 = new Sprite { name = "tab_1" };
		tab.TabSprite2 = new Sprite { name = "tab_2" };
		return go;
	}

	static GameObject TokenPrefab()
	{
		var go = Node("Token", null, typeof(BoxCollider2D), typeof(Token), typeof(TokenSelecionadoEffect));
		go.tag = "Token";
		go.GetComponent<BoxCollider2D>().size = new Vector2(TabSize, TabSize);
		var token = go.GetComponent<Token>();
		var t = go.transform;
		token.tokenSprite = Add<SpriteRenderer>("tokenSprite", t);
		token.TokenSpritePowerUpAnimation = token.tokenSprite.gameObject.AddComponent<TokenPowerUpAnimation>();
		go.GetComponent<TokenSelecionadoEffect>().ObjectToScale = token.tokenSprite.gameObject;
		token.tokenSpriteUpLayer = Add<SpriteRenderer>("UpLayer", t);
		token.ItemSprite = Add<SpriteRenderer>("ItemSprite", t);
		token.LevelItemParticle = Add<ParticleSystem>("LevelItemParticle", t);
		token.FocoPoder = Node("FocoPoder", t);
		token.FocoPoderTop = Node("FocoPoderTop", t);
		token.NotValid = Node("NotValid", t);
		token.EditorLabel = Add<TextMeshPro>("EditorLabel", t);
		token.LabelDebug = Add<TextMeshPro>("LabelDebug", t);
		token.LockMask = Add<SpriteRenderer>("LockMask", t);
		token.Rock = Add<SpriteRenderer>("Rock", t);
		token.StoneLava = Add<SpriteRenderer>("StoneLava", t);
		token.LockGlow = Add<SpriteRenderer>("LockGlow", t);
		token.Key = Add<SpriteRenderer>("Key", t);
		Add<SpriteRenderer>("KeyShadow", token.Key.transform);
		token.Obstacle = Add<SpriteRenderer>("Obstacle", t);
		return go;
	}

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
