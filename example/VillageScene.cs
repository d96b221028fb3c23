// Stands in for the scene file village: the hub (Village) with its labels, buttons and forms, the story
// dialogs, the store's four tiers of buildings, the daily bonus chests and the "Village" pool.
using System.Collections.Generic;
using System.Linq;
using Anima2D;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The store, tier by tier: each building with its price and bonus; building n completes goal n.</summary>
	static readonly (string name, int price, BoughtBonus bonus)[][] Store =
	{
		new[] { ("stonemine", 100, BoughtBonus.DailyBonus), ("forge", 150, BoughtBonus.PowerupSword), ("well", 200, BoughtBonus.None), ("bakery", 250, BoughtBonus.None) },
		new[] { ("sawmill", 400, BoughtBonus.PowerupClub), ("farm", 450, BoughtBonus.None), ("tavern", 500, BoughtBonus.None), ("market", 550, BoughtBonus.None) },
		new[] { ("windmill", 700, BoughtBonus.PowerupWhirlwind), ("chapel", 750, BoughtBonus.None), ("stables", 800, BoughtBonus.None), ("library", 850, BoughtBonus.None) },
		new[] { ("wizardtower", 1000, BoughtBonus.PowerupLightning), ("harbour", 1100, BoughtBonus.None), ("lighthouse", 1200, BoughtBonus.None), ("castle", 1500, BoughtBonus.None) },
	};

	public static Village VillageScene()
	{
		// The Village is the only child of a fresh Canvas root. All of the hub's labels, buttons
		// and forms hang under it.
		var village = Add<Village>("Village", Add<Canvas>("Canvas").transform);
		var t = village.transform;
		village.TopInterface = Panel("Top", t);
		village.BottomInterface = Panel("Bottom", t);
		village.labelLevel = Add<TextMeshProUGUI>("Level", village.TopInterface);
		village.labelCoin = Add<TextMeshProUGUI>("Coins", village.TopInterface);
		village.labelDiamond = Framed<TextMeshProUGUI>("Diamonds", village.TopInterface);
		// The AnimatedValue sits on the diamond label's own object and is pointed back at that
		// same label, with the Diamond value type.
		var diamonds = village.labelDiamond.gameObject.AddComponent<AnimatedValue>();
		(diamonds.label, diamonds.ValueType) = (village.labelDiamond, AnimatedValueEnum.Diamond);
		Button("btMenu", village.TopInterface, village.Menu);
		Button("btBook", village.BottomInterface, village.ShowBook);
		// The cast to RectTransform works because Node adds a RectTransform to every object.
		village.btPlay = (RectTransform)Button("btPlay", village.BottomInterface, village.Play).transform;
		village.btFirstBuilding = Panel("btFirstBuilding", village.BottomInterface);
		village.StoreButtonArrow = ShowHide(Framed<Animator>("StoreArrow", t));
		// Only the arrow's parent is deactivated here. The arrow keeps its own active flag, so
		// reactivating that parent is enough to show it again.
		village.StoreButtonArrow.transform.parent.gameObject.SetActive(false);
		// ShowHide gives the button Show and Hide clips that scale it to full size and to nothing.
		// The button starts inactive, and a click runs ShowReward.
		village.btDailyBonus = ShowHide(Add<Animator>("btDailyBonus", t));
		village.btDailyBonus.gameObject.AddComponent<Button>().onClick.AddPersistentListener(village.ShowReward);
		village.btDailyBonus.gameObject.SetActive(false);
		// Arrow returns an inactive Image with an ArrowHelp on it, so every help arrow starts
		// hidden.
		village.ArrowDailyBonus = Arrow("ArrowDailyBonus", t);
		village.frameGoalCompleted = Add<frameGoalCompleted>("frameGoalCompleted", t);
		village.frameGoalCompleted.RectTransform = (RectTransform)village.frameGoalCompleted.transform;
		village.frameGoalCompleted.Check = Picture("Check", village.frameGoalCompleted.transform, "check");
		village.frameGoalCompleted.labelGoal = Add<TextMeshProUGUI>("Goal", village.frameGoalCompleted.transform);
		village.frameGoalCompleted.gameObject.SetActive(false);

		// The menu's buttons call methods on the Village, not on the formMenu component added
		// beside the dialog.
		village.formMenu = Form("formMenu", t);
		village.formMenu.gameObject.AddComponent<formMenu>();
		Button("btMainMenu", village.formMenu.transform, village.MainMenu);
		Button("btOptions", village.formMenu.transform, village.Options);
		Button("btQuitGame", village.formMenu.transform, village.QuitGame);
		CloseButton(village.formMenu);
		village.formDemoEnded = Form("formDemoEnded", t);
		Label("Text", village.formDemoEnded.transform, "demoended");
		// Ok here means buying the game. The close button added next becomes the Escape button.
		village.formDemoEnded.OkButton = Button("btBuyGame", village.formDemoEnded.transform, village.BuyGame);
		CloseButton(village.formDemoEnded);
		village.DialogChar1 = Character("DialogChar1", t);
		village.DialogChar2 = Character("DialogChar2", t);

		var message = village.frameMessage = Form<frameMessage>("frameMessage", t);
		message.labelMessage = Add<TextMeshProUGUI>("Message", message.transform);
		// The three arrows are children of the message form, so they are only seen while that form
		// is active, and each one starts hidden.
		message.ArrowBook = Arrow("ArrowBook", message.transform);
		message.ArrowPlay = Arrow("ArrowPlay", message.transform);
		message.ArrowFirstBuilding = Arrow("ArrowFirstBuilding", message.transform);
		message.HelpMask = (RectTransform)Add<ToJ.Mask>("HelpMask", message.transform).transform;
		var messageDialog = message.GetComponent<Dialog>();
		// One close button is both Ok and Escape.
		messageDialog.OkButton = messageDialog.EscapeButton = Button("btClose", message.transform, message.Close);

		var buy = village.formBuy = Form<formBuy>("formBuy", t);
		buy.labelName = Add<TextMeshProUGUI>("Name", buy.transform);
		buy.labelDesc = Add<TextMeshProUGUI>("Desc", buy.transform);
		buy.ItemImage = Add<Image>("Image", buy.transform);
		// btBuy runs buy.Buy when clicked and also becomes the dialog's Ok button further down.
		buy.btBuy = Button("btBuy", buy.transform, buy.Buy);
		buy.btBuyPrice = Add<CanvasGroup>("Price", buy.btBuy.transform);
		Add<TextMeshProUGUI>("Value", buy.btBuyPrice.transform);
		buy.NeedMoreCoins = Add<CanvasGroup>("NeedMoreCoins", buy.transform);
		// The text sits on the same object as the NeedMoreCoins CanvasGroup, which starts
		// inactive.
		buy.NeedMoreCoins.gameObject.AddComponent<TextMeshProUGUI>();
		buy.NeedMoreCoins.gameObject.SetActive(false);
		buy.Bonus1 = Framed<TextMeshProUGUI>("Bonus1", buy.transform);
		buy.Bonus2 = Framed<TextMeshProUGUI>("Bonus2", buy.transform);
		// Bonus3 is built inside its own Bonus3Frame node, and the localized daily-bonus label is
		// placed inside Bonus3.
		buy.Bonus3 = Panel("Bonus3", Node("Bonus3Frame", buy.transform).transform);
		Label("Label", buy.Bonus3, "dailybonus");
		buy.GetComponent<Dialog>().OkButton = buy.btBuy;
		CloseButton(buy.GetComponent<Dialog>());

		// The reward of the daily bonus button: three chests.
		var chests = Form<DailyBonusList>("frameReward", t);
		// The Dialog and the DailyBonusList share one object. The Village keeps the dialog and the
		// chests keep the list.
		village.frameReward = chests.GetComponent<Dialog>();
		chests.labelClaim = Label("Claim", chests.transform, "claim");
		chests.labelClaimBackTomorrow = Label("BackTomorrow", chests.transform, "backtomorrow");
		chests.labelClaimBackTomorrow.gameObject.SetActive(false);
		// These are six bonus kinds for three chests.
		chests.DailyBonusBonusList = new List<DailyBonusBonus> { DailyBonusBonus.Diamonds32, DailyBonusBonus.Diamonds14, DailyBonusBonus.Sword2,
			DailyBonusBonus.Club2, DailyBonusBonus.Whirlwind2, DailyBonusBonus.Lightning2 };
		// All three chests share one atlas, whose four sprites are named after the powerups.
		var atlas = new SpriteAtlas { Sprites = new[] { "powerup_sword", "powerup_club", "powerup_whirlwind", "powerup_lightning" }.Select(n => new Sprite { name = n }).ToList() };
		for (int i = 0; i < 3; i++)
		{
			// A single object carries the chest's Button, Animator and DailyBonus. That is why the
			// GetComponent calls on the following lines find them.
			var chest = Node("Chest" + i, chests.transform, typeof(Button), typeof(Animator), typeof(DailyBonus)).GetComponent<DailyBonus>();
			chest.GetComponent<Button>().onClick.AddPersistentListener(chest.Click);
			chest.SpriteAtlas = atlas;
			chest.Animator = ShowHide(chest.GetComponent<Animator>());
			// What the chest holds lies inside it until its Open (clicked) or OpenNotClicked clip opens it.
			var contents = Node("Contents", chest.transform).transform;
			// Because Contents starts at scale zero, what lies inside the chest is invisible. The
			// chest's own Show and Hide clips scale the chest, while Open and OpenNotClicked scale
			// only this child to one.
			contents.localScale = Vector3.zero;
			chest.Animator.Scales["Open"] = chest.Animator.Scales["OpenNotClicked"] = (contents, Vector3.one);
			chest.Image = Add<Image>("Image", contents);
			chest.Diamond14 = Picture("Diamond14", contents, "diamonds_14");
			chest.Diamond32 = Picture("Diamond32", contents, "diamonds_32");
			chests.DailyBonusChests.Add(chest);
		}

		var groups = Add<StoreGroups>("StoreGroups", t);
		// The buildings live under a separate root, Buildings, outside the canvas. Only their
		// store buttons go under the StoreGroups object.
		var buildings = Node("Buildings").transform;
		// Select passes the tier's index, 0 to 3, so the four groups come out in Store order and
		// fill Group1 through Group4.
		groups.StoreGroupsList = Store.Select((tier, index) => Group(index, groups.transform, buildings, tier)).ToList();
		(village.Group1, village.Group2, village.Group3, village.Group4) = (groups.StoreGroupsList[0], groups.StoreGroupsList[1], groups.StoreGroupsList[2], groups.StoreGroupsList[3]);

		// This pool is named "Village" and holds the floating-coin prefab and the diamond prefab.
		var pool = Add<SpawnPool>("Village");
		pool.poolName = "Village";
		pool.prefabs.Add(CoinUsePrefab().transform);
		pool.prefabs.Add(DiamondPrefab().transform);
		return village;
	}

	/// <summary>The floating "-N" coins (CoinUse) of the Village and BoardItems pools.</summary>
	public static GameObject CoinUsePrefab()
	{
		var coin = Add<CoinUse>("CoinUse");
		// This label is a TextMeshPro rather than a TextMeshProUGUI.
		coin.label = Add<TextMeshPro>("Label", coin.transform);
		return Host.Prefab(coin.gameObject);
	}

	public static ArrowHelp Arrow(string name, Transform parent)
	{
		var arrow = Node(name, parent, typeof(Image), typeof(ArrowHelp)).GetComponent<ArrowHelp>();
		arrow.gameObject.SetActive(false);
		return arrow;
	}

	static formDialog Character(string name, Transform parent)
	{
		var dialog = Form<formDialog>(name, parent);
		// DialogPrefab, which Form calls, has already put a CanvasGroup on the dialog's object, so
		// this lookup finds it.
		dialog.CanvasGroup = dialog.GetComponent<CanvasGroup>();
		dialog.labelText = Add<TextMeshProUGUI>("Text", dialog.transform);
		dialog.labelClickToContinue = Label("ClickToContinue", dialog.transform, "clicktocontinue");
		dialog.SpriteMeshInstance = Add<SpriteMeshInstance>("Character", dialog.transform);
		var eyes = dialog.SpriteMeshInstance.gameObject.AddComponent<Eyes>();
		(eyes.SpriteMeshInstance, eyes.EyesObject) = (dialog.SpriteMeshInstance, Node("Eyes", eyes.transform));
		return dialog;
	}

	/// <summary>A tier of store buttons, each with its building: a collider under the mouse (the name frame, and the
	/// clicks that the forge and the sawmill answer) and the scripts that animate it.</summary>
	static StoreGroup Group(int index, Transform parent, Transform buildings, (string name, int price, BoughtBonus bonus)[] tier)
	{
		// The group is named from the zero-based index plus one, so tier 0 becomes Group1.
		var group = Add<StoreGroup>("Group" + (index + 1), parent);
		group.GroupIndex = index;
		foreach (var (name, price, bonus) in tier)
		{
			// The building's number counts across tiers. StoreButtonList grows by one each pass,
			// at the end of the loop, so in tier 1 the third building gets 1*4 + 2 + 1 = 7, which
			// is the tavern with goal7. This assumes every tier holds four buildings, as Store
			// does.
			int number = index * 4 + group.StoreButtonList.Count + 1;
			var item = Node(name, buildings, typeof(CanvasGroup), typeof(BoxCollider2D), typeof(ColliderDetectMouseover), typeof(VillageItem)).GetComponent<VillageItem>();
			// The buildings sit in two rows of eight. The x value is (160*(number-1)) % 1280 -
			// 600, so number 1 gives -600, number 8 gives 520, and number 9 wraps back to -600.
			// Numbers 1 to 8 take y 150, and 9 to 16 take y 350.
			item.transform.localPosition = new Vector3(160 * (number - 1) % 1280 - 600, number <= 8 ? 150 : 350, 0);
			// The 120 by 120 collider is the area that ColliderDetectMouseover reacts to.
			item.GetComponent<BoxCollider2D>().size = new Vector2(120, 120);
			item.CanvasGroup = item.GetComponent<CanvasGroup>();
			Add<CanvasGroup>("frameBuilding", item.transform);
			item.ParticlesBuild = new List<ParticleSystem> { Add<ParticleSystem>("Particles", item.transform) };
			(item.ItemName, item.Price, item.BoughtBonus, item.Goal) = (name, price, bonus, "goal" + number);
			item.BuySprite = new Sprite { name = name };
			// Inhabitant must run after ItemName is set, because it chooses by that name.
			Inhabitant(item);
			// The store button goes under the tier's group, and its VillageItem links it to the
			// building placed under Buildings.
			var button = Add<StoreButton>("SB_" + name, group.transform);
			button.VillageItem = item;
			button.Button = button.gameObject.AddComponent<Button>();
			button.Button.onClick.AddPersistentListener(button.Buy);
			button.Check = Picture("Check", button.transform, "check");
			button.ItemImage = Add<Image>("Image", button.transform);
			button.ItemImageGlow = Add<Image>("Glow", button.transform);
			group.StoreButtonList.Add(button);
		}
		return group;
	}

	/// <summary>The worker of the buildings that have one: the forge's blacksmith, the sawmill's lumberjack, the tower's wizard.</summary>
	static void Inhabitant(VillageItem item)
	{
		var t = item.transform;
		// Names other than these three get no worker.
		switch (item.ItemName)
		{
			case "forge":
				var forge = item.gameObject.AddComponent<Forge>();
				forge.ForgeAnimator = item.gameObject.AddComponent<Animator>();
				forge.BlackSmith = Add<Animator>("Blacksmith", t);
				// Both fields end up pointing at the same child, one through its Animator and the
				// other through its GameObject.
				forge.Blacksmith = forge.BlackSmith.gameObject;
				break;
			case "sawmill":
				var sawmill = item.gameObject.AddComponent<Sawmill>();
				sawmill.SawmilAnimator = item.gameObject.AddComponent<Animator>();
				sawmill.LumberJackAnimator = Add<Animator>("LumberJack", t);
				sawmill.LumberJack = sawmill.LumberJackAnimator.gameObject;
				sawmill.ParticleSystem = Add<ParticleSystem>("Sawdust", t);
				break;
			case "wizardtower":
				// The Wizard is a child object, while its first Animator goes on the tower itself
				// and Animator2 on the wizard child.
				var wizard = Add<Wizard>("Wizard", t);
				wizard.Animator = item.gameObject.AddComponent<Animator>();
				wizard.Animator2 = wizard.gameObject.AddComponent<Animator>();
				var magic = Add<WizardMagic>("Magic", t);
				(magic.Wizard, magic.ParticleSystem) = (wizard, magic.gameObject.AddComponent<ParticleSystem>());
				break;
		}
	}
}
