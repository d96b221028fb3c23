using System.Collections.Generic;
using System.Linq;
using Anima2D;
using I2.TextAnimation;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using static Scenes;

/// <summary>The village scene and Main's book, new-trophy popup and diamond frame, with the fields their scripts use.</summary>
public static class VillageScene
{
	public static DailyBonusList DailyBonus;
	public static LevelButton[] LevelButtons;

	/// <summary>Main with a player "Ann" (set up by setup), then the village loaded; "level" and "demo" stand empty.</summary>
	public static Main Start(System.Action<PlayerSaveData> setup = null)
	{
		var main = FirstScene();
		Host.Build(() => MainParts(main));
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		Host.Frame();
		setup?.Invoke(main.player.SaveData);
		Host.AddScene("village", Build);
		Host.AddScene("level", () => Node("Level"));
		Host.AddScene("demo", () => Node("Demo"));
		SceneManager.LoadScene("village");
		return main;
	}

	static T Labelled<T>(string name, Transform parent) where T : Component => Add<T>(name, Node(name + "Frame", parent).transform);

	static TextMeshProUGUI Animated(string name, Transform parent)
	{
		var label = Add<TextMeshProUGUI>(name, parent);
		label.gameObject.AddComponent<TextAnimation>();
		return label;
	}

	static GameObject DiamondPrefab()
	{
		var bonus = Add<DiamondBonus>("DiamondBonus");
		bonus.labelValue = Add<TextMeshProUGUI>("Value", bonus.transform);
		return Host.Prefab(bonus.gameObject);
	}

	static void MainParts(Main main)
	{
		var canvas = main.Canvas.transform;
		main.DiamondBonus = DiamondPrefab();
		FrameDiamonds(main, canvas);

		var book = Form<Book>("Book", canvas);
		main.Book = main.formBook = book;
		var t = book.transform;
		book.ParticleUnlockGoal = Add<ParticleSystem>("ParticleUnlockGoal", t);
		book.labelNewTrophies = Labelled<TextMeshProUGUI>("NewTrophies", t);
		book.btClainArrow = Add<CanvasGroup>("ClaimArrow", t);
		book.FirstTrophyDialog = Form("FirstTrophyDialog", t);
		book.FirstTrophyDialogBlack = (RectTransform)Node("FirstTrophyBlack", t).transform;
		book.FirstTrophyDialogInfo = Add<CanvasGroup>("FirstTrophyInfo", t);
		var info = book.frameLevelInfo = Add<frameLevelInfo>("frameLevelInfo", t);
		info.gameObject.AddComponent<CanvasGroup>();
		info.framePlay = (RectTransform)Node("Play", info.transform).transform;
		info.frameReplay = (RectTransform)Node("Replay", info.transform).transform;
		info.frameLocked = (RectTransform)Node("Locked", info.transform).transform;
		info.labelLevel1 = Add<TextMeshProUGUI>("Level1", info.framePlay);
		info.labelLevel2 = Add<TextMeshProUGUI>("Level2", info.frameReplay);
		info.labelLevel3 = Add<TextMeshProUGUI>("Level3", info.frameLocked);
		info.labelTime = Add<TextMeshProUGUI>("Time", info.transform);
		info.labelMoves = Add<TextMeshProUGUI>("Moves", info.transform);
		info.labelScore = Add<TextMeshProUGUI>("Score", info.transform);
		info.labelRanking = Add<TextMeshProUGUI>("Ranking", info.transform);
		info.gameObject.SetActive(false);

		var levels = Page(book, BookPageType.Levels);
		levels.LevelsPage1 = (RectTransform)Node("Levels1", levels.transform).transform;
		levels.LevelsPage2 = (RectTransform)Node("Levels2", levels.transform).transform;
		levels.LevelsPage3 = (RectTransform)Node("Levels3", levels.transform).transform;
		LevelButtons = new[] { 1, 2, 3, 21 }.Select(level => LevelButton(level, levels.LevelsPage1)).ToArray();

		var goals = Page(book, BookPageType.Goal);
		goals.GoalsPage1 = (RectTransform)Node("Goals1", goals.transform).transform;
		goals.GoalsPage2 = (RectTransform)Node("Goals2", goals.transform).transform;
		goals.labelGoalsPageNumberLeft = Add<TextMeshProUGUI>("Left", goals.transform);
		goals.labelGoalsPageNumberRight = Add<TextMeshProUGUI>("Right", goals.transform);
		goals.Goals = Enumerable.Range(1, 10).Select(i => Goal("goal" + i, i < 10 ? goals.GoalsPage1 : goals.GoalsPage2)).ToList();

		var trophies = Page(book, BookPageType.Trophies);
		trophies.Tropies1 = (RectTransform)Node("Trophies1", trophies.transform).transform;
		trophies.Tropies2 = (RectTransform)Node("Trophies2", trophies.transform).transform;
		trophies.Tropies3 = (RectTransform)Node("Trophies3", trophies.transform).transform;
		trophies.labelTropiesPageNumberLeft = Add<TextMeshProUGUI>("Left", trophies.transform);
		trophies.labelTropiesPageNumberRight = Add<TextMeshProUGUI>("Right", trophies.transform);
		book.gameObject.SetActive(false);

		main.frameNewTrophy = Add<frameNewTrophy>("frameNewTrophy", canvas);
		main.frameNewTrophy.labelTrophyName = Animated("Name", main.frameNewTrophy.transform);
		main.frameNewTrophy.labelTrophyDescription = Animated("Description", main.frameNewTrophy.transform);
		main.frameNewTrophy.Trophies = new List<Trophy> { Trophy(1, trophies.Tropies1), Trophy(8, trophies.Tropies2) };
		main.frameNewTrophy.gameObject.SetActive(false);
	}

	static BookPage Page(Book book, BookPageType type)
	{
		var page = Add<BookPage>(type + "Page", book.transform);
		page.Book = book;
		page.BookPageType = type;
		page.BookTab = Add<BookTab>(type + "Tab", book.transform);
		page.BookTab.Book = book;
		page.BookTab.BookPage = page;
		page.BookTab.TabSelected = (RectTransform)Node("Selected", page.BookTab.transform).transform;
		foreach (var name in new[] { "Goals", "Tropies", "Tutorial", "Levels" })
		{
			typeof(BookPage).GetField("bt" + name + "Prior").SetValue(page, Add<Button>("Prior", page.transform));
			typeof(BookPage).GetField("bt" + name + "Next").SetValue(page, Add<Button>("Next", page.transform));
		}
		book.Pages.Add(page);
		return page;
	}

	static LevelButton LevelButton(int level, Transform parent)
	{
		var button = Add<LevelButton>("Level" + level, parent);
		button.Level = level;
		button.Selected = Add<Image>("Selected", button.transform);
		button.labelTitle = Add<TextMeshProUGUI>("Title", button.transform);
		button.Locked = Add<Image>("Locked", button.transform);
		Node("Frame", button.transform);
		Add<Image>("Top", button.transform);
		return button;
	}

	static Goal Goal(string tag, Transform parent)
	{
		var goal = Add<Goal>(tag, parent);
		goal.Tag = tag;
		goal.gameObject.AddComponent<CanvasGroup>();
		goal.labelText = Add<TextMeshProUGUI>("Text", goal.transform);
		goal.Check = Add<Image>("Check", goal.transform);
		return goal;
	}

	static Trophy Trophy(int number, Transform parent)
	{
		var trophy = Add<Trophy>("Trophy" + number, parent);
		var t = trophy.transform;
		trophy.Config = ScriptableObject.CreateInstance<TrophyConfig>();
		trophy.Config.TrophyNumber = number;
		(trophy.Config.Progress1, trophy.Config.Progress2, trophy.Config.Progress3) = (3, 10, 20);
		(trophy.Config.Reward1, trophy.Config.Reward2, trophy.Config.Reward3) = (5, 10, 20);
		trophy.TrophyLeft = Add<Image>("Left", t);
		trophy.TrophyCenter = Add<Image>("Center", t);
		trophy.TrophyRight = Add<Image>("Right", t);
		trophy.labelTrophyTitle = Add<TextMeshProUGUI>("Title", t);
		trophy.labelTrophyDesciption = Animated("Description", t);
		trophy.labelProgress = Add<TextMeshProUGUI>("Progress", t);
		trophy.labelCompleted = Animated("Completed", t);
		trophy.labelRewardValue = Add<TextMeshProUGUI>("Reward", Add<CanvasGroup>("RewardFrame", t).transform);
		trophy.ProgressBar = Add<Image>("Bar", Add<CanvasGroup>("ProgressFrame", t).transform);
		trophy.btClaim = Add<Button>("Claim", t);
		trophy.btClaim.gameObject.AddComponent<CanvasGroup>();
		return trophy;
	}

	/// <summary>The village: the hub with its forms and dialogs, four store tiers and the "Village" pool.</summary>
	static void Build()
	{
		var village = Add<Village>("Village");
		var t = village.transform;
		village.TopInterface = (RectTransform)Node("Top", t).transform;
		village.BottomInterface = (RectTransform)Node("Bottom", t).transform;
		village.labelLevel = Add<TextMeshProUGUI>("Level", village.TopInterface);
		village.labelCoin = Add<TextMeshProUGUI>("Coins", village.TopInterface);
		village.labelDiamond = Labelled<TextMeshProUGUI>("Diamonds", village.TopInterface);
		village.btPlay = (RectTransform)Node("btPlay", village.BottomInterface).transform;
		village.btFirstBuilding = (RectTransform)Node("btFirstBuilding", village.BottomInterface).transform;
		village.StoreButtonArrow = Labelled<Animator>("StoreArrow", t);
		village.StoreButtonArrow.transform.parent.gameObject.SetActive(false);
		village.btDailyBonus = Add<Animator>("btDailyBonus", t);
		village.btDailyBonus.gameObject.SetActive(false);
		village.ArrowDailyBonus = Arrow("ArrowDailyBonus", t);
		village.frameGoalCompleted = Add<frameGoalCompleted>("frameGoalCompleted", t);
		village.frameGoalCompleted.RectTransform = (RectTransform)village.frameGoalCompleted.transform;
		village.frameGoalCompleted.Check = Add<Image>("Check", village.frameGoalCompleted.transform);
		village.frameGoalCompleted.labelGoal = Add<TextMeshProUGUI>("Goal", village.frameGoalCompleted.transform);
		village.frameGoalCompleted.gameObject.SetActive(false);
		village.formMenu = Form("formMenu", t);
		village.formDemoEnded = Form("formDemoEnded", t);
		village.DialogChar1 = Character("DialogChar1", t);
		village.DialogChar2 = Character("DialogChar2", t);

		var message = village.frameMessage = Form<frameMessage>("frameMessage", t);
		message.labelMessage = Add<TextMeshProUGUI>("Message", message.transform);
		message.ArrowBook = Arrow("ArrowBook", message.transform);
		message.ArrowPlay = Arrow("ArrowPlay", message.transform);
		message.ArrowFirstBuilding = Arrow("ArrowFirstBuilding", message.transform);
		message.HelpMask = (RectTransform)Add<ToJ.Mask>("HelpMask", message.transform).transform;

		var buy = village.formBuy = Form<formBuy>("formBuy", t);
		buy.labelName = Add<TextMeshProUGUI>("Name", buy.transform);
		buy.labelDesc = Add<TextMeshProUGUI>("Desc", buy.transform);
		buy.ItemImage = Add<Image>("Image", buy.transform);
		buy.btBuy = Add<Button>("btBuy", buy.transform);
		buy.btBuyPrice = Add<CanvasGroup>("Price", buy.btBuy.transform);
		Add<TextMeshProUGUI>("Value", buy.btBuyPrice.transform);
		buy.NeedMoreCoins = Add<CanvasGroup>("NeedMoreCoins", buy.transform);
		buy.NeedMoreCoins.gameObject.AddComponent<TextMeshProUGUI>();
		buy.NeedMoreCoins.gameObject.SetActive(false);
		buy.Bonus1 = Labelled<TextMeshProUGUI>("Bonus1", buy.transform);
		buy.Bonus2 = Labelled<TextMeshProUGUI>("Bonus2", buy.transform);
		buy.Bonus3 = (RectTransform)Node("Bonus3", Node("Bonus3Frame", buy.transform).transform).transform;

		DailyBonus = Form<DailyBonusList>("DailyBonus", t);
		DailyBonus.labelClaim = Add<TextMeshProUGUI>("Claim", DailyBonus.transform);
		DailyBonus.labelClaimBackTomorrow = Add<TextMeshProUGUI>("BackTomorrow", DailyBonus.transform);
		DailyBonus.DailyBonusBonusList = new List<DailyBonusBonus> { DailyBonusBonus.Diamonds32, DailyBonusBonus.Sword2, DailyBonusBonus.Lightning2 };
		var atlas = new SpriteAtlas { Sprites = new[] { "powerup_sword", "powerup_club", "powerup_whirlwind", "powerup_lightning" }.Select(n => new Sprite { name = n }).ToList() };
		for (int i = 0; i < 3; i++)
		{
			var chest = Node("Chest" + i, DailyBonus.transform, typeof(Button), typeof(Animator), typeof(DailyBonus)).GetComponent<DailyBonus>();
			chest.SpriteAtlas = atlas;
			chest.Animator = chest.GetComponent<Animator>();
			chest.Image = Add<Image>("Image", chest.transform);
			chest.Diamond14 = Add<Image>("Diamond14", chest.transform);
			chest.Diamond32 = Add<Image>("Diamond32", chest.transform);
			DailyBonus.DailyBonusChests.Add(chest);
		}

		var groups = Add<StoreGroups>("StoreGroups");
		groups.StoreGroupsList = new List<StoreGroup>
		{
			Group(0, groups.transform, ("stonemine", 100, BoughtBonus.DailyBonus, "goal1"), ("forge", 150, BoughtBonus.PowerupSword, "goal2")),
			Group(1, groups.transform, ("sawmill", 300, BoughtBonus.None, "goal3")),
			Group(2, groups.transform, ("tower", 400, BoughtBonus.None, "goal4")),
			Group(3, groups.transform, ("castle", 500, BoughtBonus.None, "goal5")),
		};
		(village.Group1, village.Group2, village.Group3, village.Group4) = (groups.StoreGroupsList[0], groups.StoreGroupsList[1], groups.StoreGroupsList[2], groups.StoreGroupsList[3]);

		var pool = Add<SpawnPool>("Village");
		pool.poolName = "Village";
		var coin = Add<CoinUse>("CoinUse");
		coin.label = Add<TextMeshPro>("Label", coin.transform);
		pool.prefabs.Add(Host.Prefab(coin.gameObject).transform);
		pool.prefabs.Add(DiamondPrefab().transform);
	}

	static ArrowHelp Arrow(string name, Transform parent)
	{
		var arrow = Node(name, parent, typeof(Image), typeof(ArrowHelp)).GetComponent<ArrowHelp>();
		arrow.gameObject.SetActive(false);
		return arrow;
	}

	static formDialog Character(string name, Transform parent)
	{
		var dialog = Form<formDialog>(name, parent);
		dialog.CanvasGroup = dialog.GetComponent<CanvasGroup>();
		dialog.labelText = Add<TextMeshProUGUI>("Text", dialog.transform);
		dialog.labelClickToContinue = Add<TextMeshProUGUI>("ClickToContinue", dialog.transform);
		dialog.SpriteMeshInstance = Add<SpriteMeshInstance>("Character", dialog.transform);
		return dialog;
	}

	static StoreGroup Group(int index, Transform parent, params (string name, int price, BoughtBonus bonus, string goal)[] items)
	{
		var group = Add<StoreGroup>("Group" + (index + 1), parent);
		group.GroupIndex = index;
		foreach (var (name, price, bonus, goal) in items)
		{
			var item = Node(name, null, typeof(CanvasGroup), typeof(ColliderDetectMouseover), typeof(VillageItem)).GetComponent<VillageItem>();
			item.CanvasGroup = item.GetComponent<CanvasGroup>();
			Add<CanvasGroup>("frameBuilding", item.transform);
			item.ParticlesBuild = new List<ParticleSystem> { Add<ParticleSystem>("Particles", item.transform) };
			(item.ItemName, item.Price, item.BoughtBonus, item.Goal) = (name, price, bonus, goal);
			item.BuySprite = new Sprite { name = name };
			var button = Add<StoreButton>("SB_" + name, group.transform);
			button.VillageItem = item;
			button.Button = button.gameObject.AddComponent<Button>();
			button.Check = Add<Image>("Check", button.transform);
			button.ItemImage = Add<Image>("Image", button.transform);
			button.ItemImageGlow = Add<Image>("Glow", button.transform);
			group.StoreButtonList.Add(button);
		}
		return group;
	}
}
