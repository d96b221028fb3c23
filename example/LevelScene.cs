// Stands in for the `level` scene file and the prefabs it loads: Prefabs/Backgrounds/bk1..4, Prefabs/LevelObjective,
// Prefabs/LevelStartObjective, and the BoardItems pool's prefabs (Tab, Token, effects and particles).
using System.Linq;
using DarkTonic.MasterAudio;
using I2.TextAnimation;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the level scene and the resources it loads; BoardParts is public because the editor's
/// builder makes its board through it too, so a change there reaches both scenes.
/// </summary>
public static class LevelSceneBuilder
{
	/// <summary>Shipped levels have 9 x 9 grids whose cells are 80 units apart.</summary>
	public const float TabSize = 80;

	/// <summary>
	/// The names of the sprites put into the board's atlas: 39 listed by hand, then b1..b17,
	/// token1..token8 and bigrock_01_1..bigrock_08_2, 80 in all. Being static readonly, the array
	/// is built once, and each BoardParts call makes new Sprite objects from it.
	/// </summary>
	static readonly string[] SpriteNames = new[] { "tab_grid", "key", "lock", "chain", "ice_01", "ice_02", "rock_01", "rock_02", "stone_lava", "box",
		"metal_01", "metal_02", "metal_03", "imp", "earth_01", "earth_02", "earth_gold_nugget", "earth_bomb", "earth_tnt_barrel", "earth_dynamite",
		"bigrock_09", "dynamite", "bomb", "tnt_barrel", "tnt_barrel_vertical", "powerup_hammer", "powerup_lighning", "powerup_stake", "powerup_torch",
		"powerup_wand", "powerup_whirlwind", "powerup_sword", "powerup_club", "powerup_lightning", "chest_closed", "chest_opened", "bag_gold",
		"gold_nugget_big", "golden_tile" }
		.Concat(Enumerable.Range(1, 17).Select(i => "b" + i)).Concat(Enumerable.Range(1, 8).Select(i => "token" + i))
		.Concat(Enumerable.Range(1, 8).SelectMany(i => new[] { $"bigrock_0{i}_1", $"bigrock_0{i}_2" })).ToArray();

	/// <summary>Registers the "level" scene and the resources that the board and the objectives load.</summary>
	public static void Register()
	{
		// Registers the resources that the board and the objectives load by path: bk1..bk4 as
		// plain nodes with no components, then the two objective prefabs.
		Host.Build(() =>
		{
			for (int n = 1; n <= 4; n++)
				Host.AddResource("Prefabs/Backgrounds/bk" + n, Node("bk" + n));
			Host.AddResource("Prefabs/LevelObjective", ObjectivePrefab().gameObject);
			// Both objective resources are registered as built, while the pool's prefabs pass
			// through Host.Prefab.
			var start = Add<LevelStartObjective>("LevelStartObjective");
			start.Image = Add<Image>("Image", start.transform);
			start.label = Add<TextMeshProUGUI>("Label", start.transform);
			Host.AddResource("Prefabs/LevelStartObjective", start.gameObject);
		});
		// Build is only handed over here, not called.
		Host.AddScene("level", Build);
	}

	/// <summary>The BoardItems pool, the cameras and the Board with its atlas (the level and the editor share them).</summary>
	public static Board BoardParts()
	{
		// The pool's name is set to BoardItems, the same as its object's; each call builds a new
		// pool whose prefabs come fresh from Prefabs(), each passed through Host.Prefab and listed
		// by its transform.
		var pool = Add<SpawnPool>("BoardItems");
		pool.poolName = "BoardItems";
		pool.prefabs.AddRange(Prefabs().Select(p => Host.Prefab(p).transform));
		var boardCamera = Add<Camera>("BoardCamera");
		boardCamera.gameObject.AddComponent<BoardCamera>();
		var background = Add<Camera>("CameraBackground");
		var interfaceCamera = Add<Camera>("CameraInterface");
		// The board gets a new atlas of named sprites and the three cameras; Interface later takes
		// the interface and background cameras from the board, so BoardParts has to run first.
		var board = Add<Board>("Board");
		board.SpriteAtlas = new SpriteAtlas { Sprites = SpriteNames.Select(n => new Sprite { name = n }).ToList() };
		(board.BoardCamera, board.CameraBackground, board.InterfaceCamera) = (boardCamera, background, interfaceCamera);
		return board;
	}

	static void Build()
	{
		// The order matters: Interface needs the board's cameras, LevelObjectives needs the
		// LevelStart group that Interface makes, and the continue wiring needs formLevelCompleted,
		// which Forms sets.
		var board = BoardParts();
		var canvas = Add<Canvas>("Canvas").transform;
		var li = Interface(canvas, board);
		Forms(li, canvas);
		var objectives = Add<LevelObjectives>("LevelObjectives", canvas);
		objectives.ObjectivesPanel = Node("ObjectivesPanel", objectives.transform);
		objectives.ObjectivesLevelStart = Node("ObjectivesLevelStart", li.LevelStartCanvasGroup.transform);
		PowerUpBar(canvas);
		var level = Add<Level>("Level");
		level.btBackToEditor = Button("btBackToEditor", canvas, level.BackToEditor).gameObject;
		// The results' continue button and btBackToEditor both call Level.BackToEditor; the
		// continue button has no click action before this.
		li.formLevelCompleted.btContinue.GetComponent<Button>().onClick.AddPersistentListener(level.BackToEditor);
	}

	static LevelInterface Interface(Transform canvas, Board board)
	{
		var li = Add<LevelInterface>("LevelInterface", canvas);
		var t = li.transform;
		// The interface's cameras are the board's, set by BoardParts.
		li.CameraInterface = board.InterfaceCamera;
		li.CameraBackground = board.CameraBackground;
		li.labelLevel = Label("labelLevel", t);
		li.labelCoin = Label("labelCoin", t);
		// The score is an AnimatedValue of the Score type with its TextMeshPro on the same object,
		// not on a child as the diamond counter's is.
		li.labelScore = Add<AnimatedValue>("labelScore", t);
		li.labelScore.ValueType = AnimatedValueEnum.Score;
		li.labelScore.label = li.labelScore.gameObject.AddComponent<TextMeshProUGUI>();
		// PanelMovements holds the moves label and the infinity picture and is also
		// MovesInterface, one object under two fields; no field keeps the time label's PanelTime
		// node.
		li.PanelMovements = Panel("PanelMovements", t);
		li.MovementsLeftLabel = Label("MovementsLeft", li.PanelMovements);
		li.MovementsLeftInfinity = Picture("MovementsLeftInfinity", li.PanelMovements, "∞");
		li.TimeLeftLabel = Label("TimeLeft", Node("PanelTime", t).transform);
		li.MovesInterface = li.PanelMovements.gameObject;
		// The level-start group and its text both start inactive; the text's TextAnimation calls
		// LevelStartCompleted when it finishes.
		li.LevelStartCanvasGroup = Add<CanvasGroup>("LevelStart", t);
		li.LevelStartCanvasGroup.gameObject.SetActive(false);
		li.LevelStartText = Label("LevelStartText", li.LevelStartCanvasGroup.transform);
		li.LevelStartText.gameObject.AddComponent<TextAnimation>().OnAnimationFinished = li.LevelStartCompleted;
		li.LevelStartText.gameObject.SetActive(false);
		// The no-valid-moves label uses the term novalidmoves, gets its own TextAnimation and
		// starts inactive.
		li.labelNoValidMoves = Label("labelNoValidMoves", t, "novalidmoves");
		li.labelNoValidMoves.gameObject.AddComponent<TextAnimation>();
		li.labelNoValidMoves.gameObject.SetActive(false);
		// The hint arrow starts inactive; the typed look command reports a hint only while it is
		// active and its Arrow is not fully transparent.
		li.HintArrow = Add<HintArrow>("HintArrow", t);
		li.HintArrow.Arrow = Add<SpriteRenderer>("Arrow", li.HintArrow.transform);
		li.HintArrow.Glow = Add<SpriteRenderer>("Glow", li.HintArrow.transform);
		li.HintArrow.gameObject.SetActive(false);
		li.HintArrowPowerUp = ShowHide(Add<Animator>("HintArrowPowerUp", t));
		li.HintArrowPowerUp.gameObject.SetActive(false);
		li.SoundGroudCreator = Add<DynamicSoundGroupCreator>("SoundGroups", t);
		// The three buttons open the menu, the map and the book through LevelInterface.
		Button("btMenu", t, li.Menu);
		Button("btMap", t, li.Map);
		Button("btBook", t, li.ShowBook);
		return li;
	}

	static void Forms(LevelInterface li, Transform t)
	{
		var menu = li.formMenu = Form("formMenu", t);
		menu.gameObject.AddComponent<formMenu>();
		// btRestart carries two actions, closing the menu and restarting the level; the menu's
		// btClose is its EscapeButton.
		Button("btRestart", menu.transform, menu.CloseDialog, li.RestartLevel);
		Button("btBackToMap", menu.transform, li.BackToMap);
		Button("btMainMenu", menu.transform, li.MainMenu);
		Button("btOptions", menu.transform, li.Options);
		Button("btQuit", menu.transform, li.QuitGame);
		menu.EscapeButton = Button("btClose", menu.transform, menu.CloseDialog);

		var quit = li.formQuitLevel = Form("formQuitLevel", t);
		Label("Message", quit.transform, "quitlevel");
		// OK runs OkClick and closes the dialog; Cancel, the EscapeButton, only closes it.
		quit.OkButton = Button("btOk", quit.transform, quit.OkClick, quit.CloseDialog);
		quit.EscapeButton = Button("btCancel", quit.transform, quit.CloseDialog);

		li.formNoMovesLeft = Form("formNoMovesLeft", t);
		// The out-of-moves and out-of-time forms are built alike: a message, the four parts from
		// BuyParts deconstructed into the script's fields, and a refuse button calling the same
		// BackToMap as the menu's btBackToMap.
		var moves = li.formNoMovesLeft.gameObject.AddComponent<formOutOfMoves>();
		Label("Message", moves.transform, "outofmoves");
		(moves.btBuy, moves.Coin, moves.NeedMoreCoins, moves.labelNeedMoreCoins) = BuyParts(moves.transform, moves.Buy);
		Button("btRefuse", moves.transform, li.BackToMap);
		li.formTimeOver = Form("formTimeOver", t);
		var time = li.formTimeOver.gameObject.AddComponent<formOutOfTime>();
		Label("Message", time.transform, "outoftime");
		(time.btBuy, time.Coin, time.NeedMoreCoins, time.labelNeedMoreCoins) = BuyParts(time.transform, time.Buy);
		Button("btRefuse", time.transform, li.BackToMap);

		// The first slot of the BuyParts tuple is discarded: that btBuy buys one charge, while
		// btBuy3 and btBuy6 buy three and six and carry their price labels inside them.
		var buy = li.formBuyPowerUp = Form<formBuyPowerUp>("formBuyPowerUp", t);
		Label("Title", buy.transform, "buypowerup");
		(_, buy.Coin, buy.NeedMoreCoins, buy.labelNeedMoreCoins) = BuyParts(buy.transform, () => buy.Buy(1));
		buy.ItemSprite = Add<Image>("Item", buy.transform);
		buy.labelPrice1 = Label("Price1", buy.transform);
		buy.labelPrice3 = Label("Price3", Button("btBuy3", buy.transform, () => buy.Buy(3)).transform);
		buy.labelPrice6 = Label("Price6", Button("btBuy6", buy.transform, () => buy.Buy(6)).transform);
		// Its close button calls formBuyPowerUp.Close rather than the Dialog's CloseDialog.
		buy.GetComponent<Dialog>().EscapeButton = Button("btClose", buy.transform, buy.Close);

		var help = li.formHelp = Form<formHelp>("formHelp", t);
		// The whole help form is a Button that closes it, and btYes closes it too; only btNo calls
		// No.
		help.gameObject.AddComponent<Button>().onClick.AddPersistentListener(help.Close);
		help.Panel = Panel("Panel", help.transform);
		help.labelMessage = Label("Message", help.Panel);
		help.btYesNo = Panel("btYesNo", help.Panel);
		Button("btYes", help.btYesNo, help.Close);
		Button("btNo", help.btYesNo, help.No);
		var bonus = li.formHelpBonusPowerup = Form("formHelpBonusPowerup", t);
		bonus.gameObject.AddComponent<HelpBonusPowerUp>();
		Label("Message", bonus.transform, "Bonus_PoweUp");
		bonus.OkButton = Button("btOk", bonus.transform, bonus.CloseDialog);
		li.ArrowHelp = Arrow("ArrowHelp", t);
		// Both masks are ToJ.Mask nodes cast to RectTransform; the help mask starts inactive.
		li.HelpMask = (RectTransform)Node("HelpMask", t, typeof(ToJ.Mask)).transform;
		li.HelpMask.gameObject.SetActive(false);

		var unlocked = li.formPowerUpUnlocked = Form<PowerUpUnlocked>("formPowerUpUnlocked", t);
		unlocked.labelText = Label("Text", unlocked.transform);
		unlocked.Arrow = Arrow("Arrow", unlocked.transform);
		unlocked.Mask = (RectTransform)Node("Mask", unlocked.transform, typeof(ToJ.Mask)).transform;
		Button("btOk", unlocked.transform, unlocked.Close);

		// Set last, and read by Build to wire the continue button.
		li.formLevelCompleted = LevelCompleted(t);
	}

	/// <summary>A form's buy button with its coin, and the shortfall message that it pops up.</summary>
	static (RectTransform, RectTransform, RectTransform, TextMeshProUGUI) BuyParts(Transform form, UnityAction buy)
	{
		// The buy button and the NeedMoreCoins panel are siblings on the form; the coin sits
		// inside the button and the label inside the panel, which starts hidden. The tuple's
		// order, button, coin, panel, label, is the order every caller deconstructs.
		var bt = (RectTransform)Button("btBuy", form, buy).transform;
		var need = Panel("NeedMoreCoins", form);
		need.gameObject.SetActive(false);
		return (bt, Panel("Coin", bt), need, Label("Label", need));
	}

	/// <summary>The results with 6 ranking rows and 4 objective slots; Build wires its continue button.</summary>
	static formLevelCompleted LevelCompleted(Transform t)
	{
		var f = Form<formLevelCompleted>("formLevelCompleted", t);
		var ft = f.transform;
		// A bare node with a CanvasGroup and a Button, not made by the Button helper, so it has no
		// click action until Build adds one.
		f.btContinue = Node("btContinue", ft, typeof(CanvasGroup), typeof(Button));
		f.labelScore = Label("Score", ft);
		f.labelTitle = Label("Title", ft);
		f.lbMovements = Label("Movements", ft);
		f.lbTime = Label("Time", ft);
		f.labelScoreRanking = Label("ScoreRanking", ft);
		// Only the remaining-moves and remaining-time labels get panels of their own, and no field
		// keeps those panels.
		f.lbRemainingMovements = Label("RemainingMovements", Node("RemainingMovementsPanel", ft).transform);
		f.lbRemainingTime = Label("RemainingTime", Node("RemainingTimePanel", ft).transform);
		f.lbRemainingMovementsScoreBonus = Label("MovementsBonus", ft);
		f.lbRemainingTimeScoreBonus = Label("TimeBonus", ft);
		// Both bonus labels get a TextAnimation and start inactive.
		foreach (var bonus in new[] { f.lbRemainingMovementsScoreBonus, f.lbRemainingTimeScoreBonus })
		{
			bonus.gameObject.AddComponent<TextAnimation>();
			bonus.gameObject.SetActive(false);
		}
		// Six ranking rows numbered 1 to 6; each row's Name and Score TextAnimations sit on its
		// name and score labels.
		f.RankingPlayerList = Enumerable.Range(1, 6).Select(n =>
		{
			var row = Add<RankingPlayer>("Ranking" + n, ft);
			row.RankingNumber = n;
			row.labelName = Label("Name", row.transform);
			row.labelScore = Label("Score", row.transform);
			row.Name = row.labelName.gameObject.AddComponent<TextAnimation>();
			row.Score = row.labelScore.gameObject.AddComponent<TextAnimation>();
			row.RankingBase = Panel("Base", row.transform);
			return row;
		}).ToList();
		// ToList makes a second list of the same six rows, so adding to or removing from one list
		// leaves the other as it is.
		f.LevelRankings = f.RankingPlayerList.ToList();
		// Four objective slots, each an Image with a quantity label.
		f.Objectives = Enumerable.Range(1, 4).Select(n =>
		{
			var slot = Add<ObjectiveCompleted>("Objective" + n, ft);
			slot.spriteObjective = Add<Image>("Sprite", slot.transform);
			slot.labelQtde = Label("Qtde", slot.transform);
			return slot;
		}).ToArray();
		return f;
	}

	/// <summary>The four power-ups with their prices for 1, 3 and 6 charges; the charge badge buys more.</summary>
	static void PowerUpBar(Transform canvas)
	{
		var bar = Add<LevelPowerUpBar>("LevelPowerUpBar", canvas);
		bar.Help = Add<CanvasGroup>("Help", bar.transform);
		bar.HelpDescription = Label("HelpDescription", bar.Help.transform);
		// Row i holds the 1, 3 and 6 charge prices of kinds[i], so the two arrays must stay in the
		// same order: Sword costs 10, 25 and 45, Lightning 25, 60 and 110.
		int[][] prices = { new[] { 10, 25, 45 }, new[] { 15, 40, 70 }, new[] { 20, 50, 90 }, new[] { 25, 60, 110 } };
		var kinds = new[] { LevelPowerUps.Sword, LevelPowerUps.Club, LevelPowerUps.Whirlwind, LevelPowerUps.Lightning };
		for (int i = 0; i < 4; i++)
		{
			var p = Add<LevelPowerUp>("PowerUp_" + kinds[i], bar.transform);
			p.PowerUp = kinds[i];
			// The sprite's name comes from the enum name in lower case, e.g. Whirlwind gives
			// powerup_whirlwind.
			p.Sprite = new Sprite { name = "powerup_" + kinds[i].ToString().ToLower() };
			(p.DiamondPrice, p.DiamondPrice3, p.DiamondPrice6) = (prices[i][0], prices[i][1], prices[i][2]);
			p.GameCanvas = (RectTransform)canvas;
			p.PowerUpSprite = Node("PowerUpSprite", p.transform);
			p.ItemSprite = Add<Image>("Item", p.transform);
			p.ItemSpriteRect = p.ItemSprite.rectTransform;
			p.PowerFill = Add<Image>("PowerFill", p.transform);
			// The typed look command lists a power-up as locked while this image is active.
			p.Locked = Add<Image>("Locked", p.transform);
			// The charge badge is a button calling BuyMore, with its own CanvasGroup and the
			// charge count label inside it.
			var badge = Button("QtdeBadge", p.transform, p.BuyMore);
			badge.gameObject.AddComponent<CanvasGroup>();
			p.labelQtde = Label("Qtde", badge.transform);
			bar.LevelPowerUpList.Add(p);
		}
	}

	static LevelObjective ObjectivePrefab()
	{
		// Completed starts inactive; the help text sits in a CanvasGroup of its own.
		var o = Add<LevelObjective>("LevelObjective");
		o.ObjectiveSprite = Add<Image>("Sprite", o.transform);
		o.label = Label("Label", o.transform);
		o.Completed = Node("Completed", o.transform);
		o.Completed.SetActive(false);
		o.Help = Add<CanvasGroup>("Help", o.transform);
		o.HelpText = Label("HelpText", o.Help.transform);
		return o;
	}

	static GameObject[] Prefabs()
	{
		// Each of the two score labels gets its own MeshRenderer, while the coin bonus label gets
		// none.
		var score = Add<ScoreEffect>("prefab_score");
		score.label = Add<TextMeshPro>("Label", score.transform);
		score.label.gameObject.AddComponent<MeshRenderer>();
		score.labelMultiplier = Add<TextMeshPro>("Multiplier", score.transform);
		score.labelMultiplier.gameObject.AddComponent<MeshRenderer>();
		var coin = Add<CoinBonus>("prefab_coinbonus");
		coin.label = Add<TextMeshPro>("Label", coin.transform);
		// Gold and Metal are named sprites made here, not taken from the atlas.
		var gold = Node("GoldTokenFound", null, typeof(SpriteRenderer), typeof(GoldTokenFound));
		gold.GetComponent<GoldTokenFound>().Gold = new Sprite { name = "gold" };
		gold.GetComponent<GoldTokenFound>().Metal = new Sprite { name = "metal" };
		var furacao = Node("Furacao", null, typeof(SpriteRenderer));
		Add<ParticleSystem>("Particles", furacao.transform);
		// Select is lazy: these thirteen component-less nodes are made only when ToArray at the
		// return walks the sequence, after all other prefabs in the array; walking plain a second
		// time would make a second set.
		var plain = new[] { "Lightning", "Smoke", "CFX2_SparksHit", "BombParticleExplode", "BombExplosion", "earth_particle", "grass_break",
			"rock_break", "rock_break_big", "chain_break", "ice_break", "box_break", "lavaparticle" }.Select(n => Node(n));
		// The pool's list holds fourteen built prefabs followed by the thirteen plain nodes, 27 in
		// all; DiamondPrefab here builds a DiamondBonus separate from Main's.
		return new[] { TabPrefab(), TokenPrefab(), score.gameObject, coin.gameObject, CoinUsePrefab(), DiamondPrefab(), gold, furacao,
			Node("BonusPowerUp", null, typeof(SpriteRenderer), typeof(BonusPowerUp)),
			Node("BombParticle", null, typeof(ParticleSystem), typeof(BombParticle)),
			Node("GoldNuggetFound", null, typeof(SpriteRenderer), typeof(GoldNuggetFound)),
			Node("TokenMatchEffect", null, typeof(SpriteRenderer), typeof(ParticleSystem), typeof(TokenMatchScript)),
			Node("KeyFound", null, typeof(SpriteRenderer)), Node("LevelItemFound", null, typeof(SpriteRenderer)) }.Concat(plain).ToArray();
	}

	static GameObject TabPrefab()
	{
		var go = Node("Tab", null, typeof(BoxCollider2D), typeof(BoardTab));
		// The collider covers the whole cell, TabSize by TabSize, so a pointer anywhere in it hits
		// the tab; the typed commands point at any object with a Collider2D through the world and
		// leave tabs out of the buttons they list.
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
		// The portal labels are children of their portal sprites, so deactivating a sprite's
		// object hides its label too.
		tab.PortalInLabel = Add<TextMeshPro>("PortalInLabel", tab.PortalINSprite.transform);
		tab.PortalOUTLabel = Add<TextMeshPro>("PortalOutLabel", tab.PortalOUTSprite.transform);
		// TabSprite1 and TabSprite2 are named sprites made here, outside the atlas.
		tab.TabSprite1 = new Sprite { name = "tab_1" };
		tab.TabSprite2 = new Sprite { name = "tab_2" };
		return go;
	}

	static GameObject TokenPrefab()
	{
		var go = Node("Token", null, typeof(BoxCollider2D), typeof(Token), typeof(TokenSelecionadoEffect));
		// Tagged Token, with a collider the same size as the tab's.
		go.tag = "Token";
		go.GetComponent<BoxCollider2D>().size = new Vector2(TabSize, TabSize);
		var token = go.GetComponent<Token>();
		var t = go.transform;
		token.tokenSprite = Add<SpriteRenderer>("tokenSprite", t);
		token.TokenSpritePowerUpAnimation = token.tokenSprite.gameObject.AddComponent<TokenPowerUpAnimation>();
		// TokenSelecionadoEffect scales the tokenSprite child, which also carries
		// TokenPowerUpAnimation, not the root with the collider.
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
		// KeyShadow is a child of Key that no field keeps.
		Add<SpriteRenderer>("KeyShadow", token.Key.transform);
		// The typed look command checks this renderer, together with PresoPattern, to list chains.
		token.Obstacle = Add<SpriteRenderer>("Obstacle", t);
		return go;
	}
}
