// The level's end dialogs, help and power-up bar, added to the `level` scene through LevelScene.Open's
// extra hook, with the fields their scripts use.
using System;
using System.Linq;
using I2.TextAnimation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class LevelEndScene
{
	/// <summary>The level at `mode`, built with these parts; "village" stands empty; runs until play starts.</summary>
	public static LevelScene Open(int level = 1, GameMode mode = GameMode.gmChallenge, Action<PlayerSaveData> setup = null)
	{
		Host.AddScene("village", () => Node("Village"));
		var s = LevelScene.Open(level, Difficulty.Casual, p => { p.SaveData.GameMode = mode; setup?.Invoke(p.SaveData); }, Build);
		for (int i = 0; i < 60 * 5 && !s.Interface.Playing; i++)
			Host.Frame();
		return s;
	}

	static TextMeshProUGUI Label(string name, Transform parent) => Add<TextMeshProUGUI>(name, parent);

	static void Build(LevelScene s)
	{
		var li = s.Interface;
		var t = s.Canvas.transform;
		var main = Main.main;
		FrameDiamonds(main, t);

		li.formMenu = Form("formMenu", t);
		li.formQuitLevel = Form("formQuitLevel", t);
		li.formNoMovesLeft = Form("formNoMovesLeft", t);
		var moves = li.formNoMovesLeft.gameObject.AddComponent<formOutOfMoves>();
		(moves.btBuy, moves.Coin, moves.NeedMoreCoins, moves.labelNeedMoreCoins) = BuyParts(moves.transform);
		li.formTimeOver = Form("formTimeOver", t);
		var time = li.formTimeOver.gameObject.AddComponent<formOutOfTime>();
		(time.btBuy, time.Coin, time.NeedMoreCoins, time.labelNeedMoreCoins) = BuyParts(time.transform);
		var buy = li.formBuyPowerUp = Form<formBuyPowerUp>("formBuyPowerUp", t);
		(_, buy.Coin, buy.NeedMoreCoins, buy.labelNeedMoreCoins) = BuyParts(buy.transform);
		buy.ItemSprite = Add<Image>("Item", buy.transform);
		buy.labelPrice1 = Label("Price1", buy.transform);
		buy.labelPrice3 = Label("Price3", buy.transform);
		buy.labelPrice6 = Label("Price6", buy.transform);

		var help = li.formHelp = Form<formHelp>("formHelp", t);
		help.gameObject.AddComponent<Button>();
		help.Panel = (RectTransform)Node("Panel", help.transform).transform;
		help.labelMessage = Label("Message", help.Panel);
		help.btYesNo = (RectTransform)Node("btYesNo", help.Panel).transform;
		li.formHelpBonusPowerup = Form("formHelpBonusPowerup", t);
		li.formHelpBonusPowerup.gameObject.AddComponent<HelpBonusPowerUp>();
		li.ArrowHelp = Add<ArrowHelp>("ArrowHelp", t);
		li.ArrowHelp.gameObject.AddComponent<Image>();
		li.ArrowHelp.gameObject.SetActive(false);
		li.HelpMask = (RectTransform)Node("HelpMask", t, typeof(ToJ.Mask)).transform;
		li.HelpMask.gameObject.SetActive(false);

		li.formLevelCompleted = LevelCompleted(t);
		PowerUpBar(s);
	}

	static (RectTransform, RectTransform, RectTransform, TextMeshProUGUI) BuyParts(Transform form)
	{
		var bt = (RectTransform)Add<Button>("btBuy", form).transform;
		var need = (RectTransform)Node("NeedMoreCoins", form).transform;
		need.gameObject.SetActive(false);
		return (bt, (RectTransform)Node("Coin", bt).transform, need, Label("Label", need));
	}

	static formLevelCompleted LevelCompleted(Transform t)
	{
		var f = Form<formLevelCompleted>("formLevelCompleted", t);
		var ft = f.transform;
		f.btContinue = Node("btContinue", ft, typeof(CanvasGroup), typeof(Button));
		f.labelScore = Label("Score", ft);
		f.labelTitle = Label("Title", ft);
		f.lbMovements = Label("Movements", ft);
		f.lbTime = Label("Time", ft);
		f.labelScoreRanking = Label("ScoreRanking", ft);
		f.lbRemainingMovements = Label("RemainingMovements", Node("RemainingMovementsPanel", ft).transform);
		f.lbRemainingTime = Label("RemainingTime", Node("RemainingTimePanel", ft).transform);
		f.lbRemainingMovementsScoreBonus = Label("MovementsBonus", ft);
		f.lbRemainingTimeScoreBonus = Label("TimeBonus", ft);
		foreach (var bonus in new[] { f.lbRemainingMovementsScoreBonus, f.lbRemainingTimeScoreBonus })
		{
			bonus.gameObject.AddComponent<TextAnimation>();
			bonus.gameObject.SetActive(false);
		}
		f.RankingPlayerList = Enumerable.Range(1, 6).Select(n =>
		{
			var row = Add<RankingPlayer>("Ranking" + n, ft);
			row.RankingNumber = n;
			row.labelName = Label("Name", row.transform);
			row.labelScore = Label("Score", row.transform);
			row.Name = row.labelName.gameObject.AddComponent<TextAnimation>();
			row.Score = row.labelScore.gameObject.AddComponent<TextAnimation>();
			row.RankingBase = (RectTransform)Node("Base", row.transform).transform;
			return row;
		}).ToList();
		f.LevelRankings = f.RankingPlayerList.ToList();
		f.Objectives = Enumerable.Range(1, 4).Select(n =>
		{
			var slot = Add<ObjectiveCompleted>("Objective" + n, ft);
			slot.spriteObjective = Add<Image>("Sprite", slot.transform);
			slot.labelQtde = Label("Qtde", slot.transform);
			return slot;
		}).ToArray();
		return f;
	}

	static void PowerUpBar(LevelScene s)
	{
		int[][] prices = { new[] { 10, 25, 45 }, new[] { 15, 40, 70 }, new[] { 20, 50, 90 }, new[] { 25, 60, 110 } };
		var kinds = new[] { LevelPowerUps.Sword, LevelPowerUps.Club, LevelPowerUps.Whirlwind, LevelPowerUps.Lightning };
		for (int i = 0; i < 4; i++)
		{
			var p = Add<LevelPowerUp>("PowerUp_" + kinds[i], s.PowerUpBar.transform);
			p.PowerUp = kinds[i];
			p.Sprite = new Sprite { name = "powerup_" + kinds[i].ToString().ToLower() };
			(p.DiamondPrice, p.DiamondPrice3, p.DiamondPrice6) = (prices[i][0], prices[i][1], prices[i][2]);
			p.GameCanvas = (RectTransform)s.Canvas.transform;
			p.PowerUpSprite = Node("PowerUpSprite", p.transform);
			p.ItemSprite = Add<Image>("Item", p.transform);
			p.ItemSpriteRect = p.ItemSprite.rectTransform;
			p.PowerFill = Add<Image>("PowerFill", p.transform);
			p.Locked = Add<Image>("Locked", p.transform);
			p.labelQtde = Label("Qtde", Node("QtdeBadge", p.transform, typeof(CanvasGroup)).transform);
			s.PowerUpBar.LevelPowerUpList.Add(p);
		}
	}
}
