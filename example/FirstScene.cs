// Stands in for the first scene: the Main controller with its GameConfig, SaveData, canvases, overlay, build
// texts and loading visuals, MasterAudio, the diamond frame, the book, the new-trophy popup, and the splash.
using System.Linq;
using Anima2D;
using DarkTonic.MasterAudio;
using I2.TextAnimation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The first scene, built and awake; the start's first frame runs Main.Start.</summary>
	public static Main FirstScene()
	{
		// Assigned inside the callback below and read after Host.Build and AddScenes have
		// returned; whatever it holds then is what the caller gets.
		Main main = null;
		Host.Build(() =>
		{
			RegisterPrefabs();
			var go = Node("Main");
			// Main sits on the root node, and every canvas and the event system below hang under
			// it; its fields are filled in one by one from here on.
			main = go.AddComponent<Main>();
			// Four canvases under Main: CanvasFront takes the black cover and the build texts,
			// CanvasLoading the loading visuals, and Canvas the diamond counter, the book and the
			// trophy popup; CanvasCursor gets no children here.
			main.Canvas = Add<Canvas>("Canvas", go.transform);
			main.CanvasFront = Add<Canvas>("CanvasFront", go.transform);
			main.CanvasLoading = Add<Canvas>("CanvasLoading", go.transform);
			main.CanvasCursor = Add<Canvas>("CanvasCursor", go.transform);
			main.BlackFront = Add<Image>("BlackFront", main.CanvasFront.transform);
			main.BlackFront.gameObject.SetActive(false);
			// BuildVersion and BuildFPS share this panel rather than hanging straight on the front
			// canvas.
			var panel = Node("BuildPanel", main.CanvasFront.transform);
			main.BuildVersion = Add<TextMeshProUGUI>("BuildVersion", panel.transform);
			main.BuildFPS = Add<TextMeshProUGUI>("BuildFPS", panel.transform);
			// Unity's UI receives pointer events through an EventSystem and its input module; this
			// node supplies both.
			Node("EventSystem", go.transform, typeof(EventSystem), typeof(StandaloneInputModule));
			LoadingVisuals(main.CanvasLoading.transform);
			// DontDestroyOnLoad keeps the MasterAudio object alive when later scenes are loaded.
			Object.DontDestroyOnLoad(Add<MasterAudio>("MasterAudio"));
			// DiamondPrefab builds a new prefab on each call; the BoardItems pool in the level
			// builds its own through the same method.
			main.DiamondBonus = DiamondPrefab();
			FrameDiamonds(main, main.Canvas.transform);
			// BookForm has to run before NewTrophyPopup: it returns the 18 trophy cards that the
			// popup lists, so the popup and the book's Trophies page hold the same card objects.
			var trophies = BookForm(main);
			NewTrophyPopup(main, trophies);

			// The splash draws with SpriteRenderers, not UI; its Black child is painted black, so
			// the sprite SpriteFadeInOut works on is a black one.
			var splash = Add<PublisherSplash>("PublisherSplash");
			splash.SplashSprites = Add<SpriteRenderer>("SplashSprites", splash.transform);
			var black = Node("Black", splash.transform, typeof(SpriteRenderer));
			black.GetComponent<SpriteRenderer>().color = Color.black;
			splash.Black = black.AddComponent<SpriteFadeInOut>();
		});
		AddScenes();
		return main;
	}

	/// <summary>
	/// The Animator and CanvasGroup sit on the Loading object itself, the other visuals on children
	/// of their own, and the halo's renderer on the halo's object.
	/// </summary>
	static void LoadingVisuals(Transform canvas)
	{
		var loading = Add<Loading>("Loading", canvas);
		loading.Animator = loading.gameObject.AddComponent<Animator>();
		loading.label = Add<TextMeshProUGUI>("Label", loading.transform);
		loading.FillBar = Add<Image>("FillBar", loading.transform);
		loading.CanvasGroup = loading.gameObject.AddComponent<CanvasGroup>();
		loading.Black = Add<Image>("Black", loading.transform);
		loading.SpriteMeshInstance = Add<SpriteMeshInstance>("Logo", loading.transform);
		loading.SpriteRenderer = Add<SpriteRenderer>("Sprite", loading.transform);
		loading.ParticleHalo = Add<ParticleSystem>("Halo", loading.transform);
		loading.ParticleHaloRenderer = loading.ParticleHalo.gameObject.AddComponent<SpriteRenderer>();
	}

	/// <summary>The "+N" diamond that flies to a counter (Main.DiamondBonus and the pools' DiamondBonus).</summary>
	public static GameObject DiamondPrefab()
	{
		var bonus = Add<DiamondBonus>("DiamondBonus");
		bonus.labelValue = Add<TextMeshProUGUI>("Value", bonus.transform);
		// The result is what Host.Prefab returns for the freshly built DiamondBonus, so no two
		// calls share one.
		return Host.Prefab(bonus.gameObject);
	}

	/// <summary>Main's diamond counter, which the book and the level show.</summary>
	static void FrameDiamonds(Main main, Transform parent)
	{
		// The counter hangs on the parent given; its label is an AnimatedValue of the Diamond type
		// whose text is a TextMeshPro child, and the whole frame starts inactive.
		main.frameDiamonds = Add<frameDiamonds>("frameDiamonds", parent);
		main.frameDiamonds.Animator = ShowHide(main.frameDiamonds.gameObject.AddComponent<Animator>());
		main.frameDiamonds.labelDiamonds = Add<AnimatedValue>("Diamonds", main.frameDiamonds.transform);
		main.frameDiamonds.labelDiamonds.ValueType = AnimatedValueEnum.Diamond;
		main.frameDiamonds.labelDiamonds.label = Add<TextMeshProUGUI>("Label", main.frameDiamonds.labelDiamonds.transform);
		main.frameDiamonds.gameObject.SetActive(false);
	}

	/// <summary>
	/// The cast requires Node to give a RectTransform and throws InvalidCastException otherwise.
	/// </summary>
	public static RectTransform Panel(string name, Transform parent) => (RectTransform)Node(name, parent).transform;

	/// <summary>A label under a frame of its own (the scripts show or move the frame).</summary>
	static T Framed<T>(string name, Transform parent) where T : Component => Add<T>(name, Node(name + "Frame", parent).transform);

	/// <summary>
	/// Like Label, with the same optional term, plus a TextAnimation on the label's own object.
	/// </summary>
	static TextMeshProUGUI Animated(string name, Transform parent, string term = null)
	{
		var label = Label(name, parent, term);
		label.gameObject.AddComponent<TextAnimation>();
		return label;
	}

	/// <summary>The book (Main.Book and Main.formBook): the pages Levels, Goals and Trophies with their tabs and page
	/// turns, the level info popup and the first-trophy help. Returns the trophy cards, 1..18.</summary>
	static Trophy[] BookForm(Main main)
	{
		var book = Form<Book>("Book", main.Canvas.transform);
		// Book and formBook are the same component.
		main.Book = main.formBook = book;
		var t = book.transform;
		// The close button goes on the Dialog that the book carries.
		CloseButton(book.GetComponent<Dialog>());
		book.ParticleUnlockGoal = Add<ParticleSystem>("ParticleUnlockGoal", t);
		book.labelNewTrophies = Framed<TextMeshProUGUI>("NewTrophies", t);
		book.btClainArrow = Add<CanvasGroup>("ClaimArrow", t);
		// A dialog nested in the book, closed by its own OK button.
		book.FirstTrophyDialog = Form("FirstTrophyDialog", t);
		book.FirstTrophyDialog.OkButton = CloseButton(book.FirstTrophyDialog);
		book.FirstTrophyDialogBlack = Panel("FirstTrophyBlack", t);
		book.FirstTrophyDialogInfo = Add<CanvasGroup>("FirstTrophyInfo", t);
		// Three frames for a level that can be played, replayed or is locked, each with its own
		// level label; the time, moves, score and ranking labels are shared, and the whole popup
		// starts inactive.
		var info = book.frameLevelInfo = Add<frameLevelInfo>("frameLevelInfo", t);
		info.gameObject.AddComponent<CanvasGroup>();
		info.framePlay = Panel("Play", info.transform);
		info.frameReplay = Panel("Replay", info.transform);
		info.frameLocked = Panel("Locked", info.transform);
		info.labelLevel1 = Add<TextMeshProUGUI>("PlayLevel", info.framePlay);
		info.labelLevel2 = Add<TextMeshProUGUI>("ReplayLevel", info.frameReplay);
		info.labelLevel3 = Add<TextMeshProUGUI>("LockedLevel", info.frameLocked);
		info.labelTime = Add<TextMeshProUGUI>("Time", info.transform);
		info.labelMoves = Add<TextMeshProUGUI>("Moves", info.transform);
		info.labelScore = Add<TextMeshProUGUI>("Score", info.transform);
		info.labelRanking = Add<TextMeshProUGUI>("Ranking", info.transform);
		info.gameObject.SetActive(false);

		// The map: levels 1 to 100 (the village's end needs level 100) over three spreads.
		var levels = Page(book, BookPageType.Levels);
		(levels.btLevelsPrior, levels.btLevelsNext) = PageTurns(levels);
		var maps = new[] { levels.LevelsPage1 = Panel("Levels1", levels.transform), levels.LevelsPage2 = Panel("Levels2", levels.transform), levels.LevelsPage3 = Panel("Levels3", levels.transform) };
		// Integer division picks the spread: level 34 gives 99 / 100 = 0, level 35 gives 102 / 100
		// = 1, level 68 gives 201 / 100 = 2, so the spreads hold 34, 33 and 33 buttons.
		for (int level = 1; level <= 100; level++)
			LevelButton(level, maps[(level - 1) * 3 / 100]);

		// The goals of the store's sixteen buildings: goal1..goal9 on the first spread, the rest on the second.
		var goals = Page(book, BookPageType.Goal);
		(goals.btGoalsPrior, goals.btGoalsNext) = PageTurns(goals);
		goals.GoalsPage1 = Panel("Goals1", goals.transform);
		goals.GoalsPage2 = Panel("Goals2", goals.transform);
		goals.labelGoalsPageNumberLeft = Add<TextMeshProUGUI>("Left", goals.transform);
		goals.labelGoalsPageNumberRight = Add<TextMeshProUGUI>("Right", goals.transform);
		// The test i < 10 puts nine goals on GoalsPage1 and the other seven on GoalsPage2; each
		// goal's object name and Tag are the same string.
		goals.Goals = Enumerable.Range(1, 16).Select(i => Goal("goal" + i, i < 10 ? goals.GoalsPage1 : goals.GoalsPage2)).ToList();

		// Trophies 1..18, six a spread (as Village.CheckDialogs turns to them).
		var trophies = Page(book, BookPageType.Trophies);
		(trophies.btTropiesPrior, trophies.btTropiesNext) = PageTurns(trophies);
		var spreads = new[] { trophies.Tropies1 = Panel("Trophies1", trophies.transform), trophies.Tropies2 = Panel("Trophies2", trophies.transform), trophies.Tropies3 = Panel("Trophies3", trophies.transform) };
		trophies.labelTropiesPageNumberLeft = Add<TextMeshProUGUI>("Left", trophies.transform);
		trophies.labelTropiesPageNumberRight = Add<TextMeshProUGUI>("Right", trophies.transform);
		// Integer division picks the spread: trophy 6 gives 5 / 6 = 0, trophy 7 gives 6 / 6 = 1;
		// the returned array holds trophy n at index n - 1.
		return Enumerable.Range(1, 18).Select(n => Trophy(n, spreads[(n - 1) / 6])).ToArray();
	}

	static BookPage Page(Book book, BookPageType type)
	{
		// Read before the page is added, so it is the page's place in book.Pages: Levels 0, Goal
		// 1, Trophies 2 in BookForm's call order. The tab's listener captures this value, so
		// reordering the Page calls changes which page each tab opens.
		int index = book.Pages.Count;
		var page = Add<BookPage>(type + "Page", book.transform);
		page.Book = book;
		page.BookPageType = type;
		// The tab is a sibling of the page under the book, not its child, and the two refer to
		// each other.
		var tab = page.BookTab = Add<BookTab>(type + "Tab", book.transform);
		tab.Book = book;
		tab.BookPage = page;
		tab.TabSelected = Panel("Selected", tab.transform);
		tab.gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => book.ShowPage(index));
		book.Pages.Add(page);
		return page;
	}

	/// <summary>
	/// Returns (prior, next) in that order, matching the deconstruction at each call.
	/// </summary>
	static (Button, Button) PageTurns(BookPage page) => (Button("Prior", page.transform, page.PriorPage), Button("Next", page.transform, page.NextPage));

	static void LevelButton(int level, Transform map)
	{
		// Named Level1 to Level100, the names a typed click finds them by.
		var button = Add<LevelButton>("Level" + level, map);
		button.Level = level;
		button.Selected = Picture("Selected", button.transform, "selected");
		button.labelTitle = Add<TextMeshProUGUI>("Title", button.transform);
		button.Locked = Picture("Locked", button.transform, "locked");
		// This frame fills the fourth child's place after Selected, Title and Locked, so Top,
		// added next, becomes the fifth.
		Node("Frame", button.transform);
		// LevelButton.Awake takes the top mark from the fifth child.
		Picture("Top", button.transform, "top");
	}

	static Goal Goal(string tag, Transform parent)
	{
		var goal = Add<Goal>(tag, parent);
		// One string names the object, sets Goal.Tag and is passed to Label as its term.
		goal.Tag = tag;
		goal.gameObject.AddComponent<CanvasGroup>();
		goal.labelText = Label("Text", goal.transform, tag);
		goal.Check = Picture("Check", goal.transform, "check");
		return goal;
	}

	/// <summary>A trophy card; its claim button is wired by Trophy.Awake.</summary>
	static Trophy Trophy(int number, Transform parent)
	{
		var trophy = Add<Trophy>("Trophy" + number, parent);
		var t = trophy.transform;
		// One config per card, made in memory with CreateInstance rather than loaded as an asset.
		trophy.Config = ScriptableObject.CreateInstance<TrophyConfig>();
		trophy.Config.TrophyNumber = number;
		(trophy.Config.Progress1, trophy.Config.Progress2, trophy.Config.Progress3) = number == 4 ? (3, 10, 16) : (3, 10, 20); // trophy 4 counts the sixteen buildings bought
		(trophy.Config.Reward1, trophy.Config.Reward2, trophy.Config.Reward3) = (5, 10, 20);
		// The pictures are not in tier order across the card: Left shows tier 1, Center tier 3,
		// Right tier 2.
		trophy.TrophyLeft = Picture("Left", t, "trophy_tier1");
		trophy.TrophyCenter = Picture("Center", t, "trophy_tier3");
		trophy.TrophyRight = Picture("Right", t, "trophy_tier2");
		trophy.labelTrophyTitle = Add<TextMeshProUGUI>("Title", t);
		trophy.labelTrophyDesciption = Animated("Description", t);
		trophy.labelCompleted = Animated("Completed", t, "trophycompleted");
		trophy.labelRewardValue = Add<TextMeshProUGUI>("Reward", Add<CanvasGroup>("RewardFrame", t).transform);
		trophy.ProgressBar = Add<Image>("Bar", Add<CanvasGroup>("ProgressFrame", t).transform);
		// The progress label is a sibling of the bar inside ProgressFrame, not a child of the bar.
		trophy.labelProgress = Add<TextMeshProUGUI>("Progress", trophy.ProgressBar.transform.parent);
		trophy.btClaim = Add<Button>("Claim", t);
		trophy.btClaim.gameObject.AddComponent<CanvasGroup>();
		return trophy;
	}

	static void NewTrophyPopup(Main main, Trophy[] trophies)
	{
		var popup = main.frameNewTrophy = Add<frameNewTrophy>("frameNewTrophy", main.Canvas.transform);
		popup.labelTrophyName = Animated("Name", popup.transform);
		popup.labelTrophyDescription = Animated("Description", popup.transform);
		// ToList copies the array into a new list holding the same Trophy objects the book shows;
		// the popup then starts inactive.
		popup.Trophies = trophies.ToList();
		popup.gameObject.SetActive(false);
	}
}
