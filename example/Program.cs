// The start: plays the host's part (what Unity does). It builds the first scene's objects the way the
// scene file would, registers the prefabs and scenes that the start reaches, then runs the frame loop:
// publisher splash, splash, loading screen, main menu. The game's own classes do the rest.
using System;
using System.IO;
using System.Linq;
using Anima2D;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public static GameObject Node(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component => Node(name, parent, typeof(T)).GetComponent<T>();

	/// <summary>A hidden dialog with its overlay, as the forms of the scenes are.</summary>
	public static Dialog Form(string name, Transform parent)
	{
		var dialog = Add<Dialog>(name, parent);
		dialog.Black = Add<Image>("Black", dialog.transform);
		dialog.gameObject.AddComponent<CanvasGroup>();
		dialog.gameObject.SetActive(false);
		return dialog;
	}

	public static T Form<T>(string name, Transform parent) where T : Component => Form(name, parent).gameObject.AddComponent<T>();

	/// <summary>Main's diamond counter, which the village and the level show.</summary>
	public static void FrameDiamonds(Main main, Transform parent)
	{
		main.frameDiamonds = Add<frameDiamonds>("frameDiamonds", parent);
		main.frameDiamonds.Animator = main.frameDiamonds.gameObject.AddComponent<Animator>();
		main.frameDiamonds.labelDiamonds = Add<AnimatedValue>("Diamonds", main.frameDiamonds.transform);
		main.frameDiamonds.labelDiamonds.ValueType = AnimatedValueEnum.Diamond;
		main.frameDiamonds.labelDiamonds.label = Add<TextMeshProUGUI>("Label", main.frameDiamonds.labelDiamonds.transform);
		main.frameDiamonds.gameObject.SetActive(false);
	}

	/// <summary>The first scene: the game controller with its canvases, and the publisher splash.</summary>
	public static Main FirstScene()
	{
		Main main = null;
		Host.Build(() =>
		{
			RegisterPrefabs();
			var go = Node("Main");
			main = go.AddComponent<Main>();
			main.Canvas = Add<Canvas>("Canvas", go.transform);
			main.CanvasFront = Add<Canvas>("CanvasFront", go.transform);
			main.CanvasLoading = Add<Canvas>("CanvasLoading", go.transform);
			main.CanvasCursor = Add<Canvas>("CanvasCursor", go.transform);
			main.BlackFront = Add<Image>("BlackFront", main.CanvasFront.transform);
			main.BlackFront.gameObject.SetActive(false);
			var panel = Node("BuildPanel", main.CanvasFront.transform);
			main.BuildVersion = Add<TextMeshProUGUI>("BuildVersion", panel.transform);
			main.BuildFPS = Add<TextMeshProUGUI>("BuildFPS", panel.transform);
			Node("EventSystem", go.transform, typeof(EventSystem), typeof(StandaloneInputModule));
			LoadingVisuals(main.CanvasLoading.transform);

			var splash = Add<PublisherSplash>("PublisherSplash");
			splash.SplashSprites = Add<SpriteRenderer>("SplashSprites", splash.transform);
			var black = Node("Black", splash.transform, typeof(SpriteRenderer));
			black.GetComponent<SpriteRenderer>().color = Color.black;
			splash.Black = black.AddComponent<SpriteFadeInOut>();
		});
		AddScenes();
		return main;
	}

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

	/// <summary>The prefabs that Main.LoadPrefabs loads: a Dialog on each form, GameCursor on the cursor.</summary>
	static void RegisterPrefabs()
	{
		foreach (var form in new[] { "formOptions", "formQuitGame", "formGameMode", "formDifficulty", "formExtras", "formMoreGamesBigFish" })
		{
			var dialog = Add<Dialog>(form);
			dialog.Black = Add<Image>("Black", dialog.transform);
			Host.AddResource("Prefabs/" + form, dialog.gameObject);
		}
		var cursor = Add<GameCursor>("Cursor");
		cursor.Image = cursor.gameObject.AddComponent<Image>();
		Host.AddResource("Prefabs/Cursor", cursor.gameObject);
	}

	static void AddScenes()
	{
		Host.AddScene("splash", () => Add<Splash>("Splash").Logo = Add<SpriteRenderer>("Logo"));
		Host.AddScene("loading", () => Add<LoadingScreen>("LoadingScreen"));
		Host.AddScene("mainmenu", () => MainMenuScene());
		LevelSceneBuilder.Register();
		EditorSceneBuilder.Register();
	}

	/// <summary>The main menu with the objects and fields its scripts use.</summary>
	public static MainMenu MainMenuScene()
	{
		var canvas = Add<Canvas>("Canvas");
		var menu = Add<MainMenu>("MainMenu", canvas.transform);
		menu.edWelcomeBack = Add<Image>("WelcomeBack", menu.transform);
		menu.edWelcome = Add<TextMeshProUGUI>("Welcome", menu.transform);
		menu.BuildVersion = Add<TextMeshProUGUI>("BuildVersion", menu.transform);
		menu.Animator = menu.gameObject.AddComponent<Animator>();
		menu.formError = Form<formError>("formError", canvas.transform);
		menu.formError.labelMessage = Add<TextMeshProUGUI>("Message", menu.formError.transform);
		menu.formCreatePlayer = Form("formCreatePlayer", canvas.transform);
		var create = menu.formCreatePlayer.gameObject.AddComponent<interfaceCreatePlayer>();
		create.edName = Add<TMP_InputField>("Name", create.transform);
		create.btCancel = Add<Button>("btCancel", create.transform);
		var players = Form<MainMenu_Players>("formPlayers", canvas.transform);
		menu.formPlayers = (RectTransform)players.transform;
		players.ToggleGroup = players.gameObject.AddComponent<ToggleGroup>();
		for (int i = 0; i < 5; i++)
		{
			var slot = Add<Toggle>("Player" + i, players.transform);
			slot.group = players.ToggleGroup;
			Add<TextMeshProUGUI>("ButtonLabel", slot.transform);
			int index = i;
			slot.onValueChanged.AddPersistentListener(on => players.SetSelectedIndex(index));
			players.PlayersList.Add(slot);
		}
		players.btNew = Add<Button>("btNew", players.transform);
		players.btDelete = Add<Button>("btDelete", players.transform);
		players.dialogDeletePlayer = Form("dialogDeletePlayer", canvas.transform);
		players.deleteplayertext = Add<TextMeshProUGUI>("Text", players.dialogDeletePlayer.transform);
		players.dialogDeletePlayer.OkButton = Add<Button>("btOk", players.dialogDeletePlayer.transform);
		players.dialogDeletePlayer.OkButton.onClick.AddPersistentListener(players.dialogDeletePlayer.OkClick);
		players.dialogDeletePlayer.OkButton.onClick.AddPersistentListener(players.dialogDeletePlayer.CloseDialog);
		menu.btExtras = (RectTransform)Add<CanvasGroup>("btExtras", menu.transform).transform;
		menu.btAchievements = Add<CanvasGroup>("btAchievements", menu.transform);
		menu.btLevelEditor = Node("btLevelEditor", menu.transform);
		menu.BottomBar = (RectTransform)Node("BottomBar", menu.transform).transform;
		foreach (var name in new[] { "btBuy", "btUnlockNow", "btQuit", "btMoreGames" })
			typeof(MainMenu).GetField(name).SetValue(menu, Node(name, menu.BottomBar).transform);
		return menu;
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length > 0) Host.DataPath = Path.GetFullPath(args[0]);
		var main = Scenes.FirstScene();
		for (int frame = 0; frame < 60 * 60 && SceneManager.GetActiveScene().name != "mainmenu"; frame++)
			Host.Frame();
		Host.Run(3f);
		foreach (var line in Host.Logs) Console.WriteLine(line);
		Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("Players: " + string.Join(", ", main.SaveData.playerList.Select(p => p.Name)));
		Console.WriteLine("Save folder: " + main.SaveFolder);
		Console.WriteLine("Errors logged: " + Host.Errors.Count);
		return Host.Errors.Count == 0 ? 0 : 1;
	}
}
