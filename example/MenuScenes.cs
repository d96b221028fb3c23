// Stands in for the scene files splash, loading and mainmenu (the menu with its players, new-player, delete and
// error dialogs).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The Logo sprite is created without a parent, so it is a root object of its own rather than a
	/// child of Splash.
	/// </summary>
	static void SplashScene() => Add<Splash>("Splash").Logo = Add<SpriteRenderer>("Logo");

	static void LoadingScene() => Add<LoadingScreen>("LoadingScreen");

	/// <summary>The main menu with the objects and fields its scripts use, its buttons wired.</summary>
	public static MainMenu MainMenuScene()
	{
		// Every form below is parented to this canvas, so the forms are siblings of the menu
		// rather than children of it.
		var canvas = Add<Canvas>("Canvas").transform;
		var menu = Add<MainMenu>("MainMenu", canvas);
		var t = menu.transform;
		menu.edWelcomeBack = Add<Image>("WelcomeBack", t);
		menu.edWelcome = Add<TextMeshProUGUI>("Welcome", t);
		menu.BuildVersion = Add<TextMeshProUGUI>("BuildVersion", t);
		menu.Animator = menu.gameObject.AddComponent<Animator>();
		Button("btPlay", t, menu.Play);
		Button("btOptions", t, menu.Options);
		Button("btChangePlayer", t, menu.ChangePlayer);
		// The cast to RectTransform holds because Node gives every object it makes a
		// RectTransform.
		menu.btExtras = (RectTransform)Button("btExtras", t, menu.Extras).transform;
		menu.btExtras.gameObject.AddComponent<CanvasGroup>();
		menu.btAchievements = Add<CanvasGroup>("btAchievements", t);
		menu.btLevelEditor = Button("btLevelEditor", t, menu.LevelEditor).gameObject;
		// The four bottom buttons are children of this bar, so moving or hiding the bar carries
		// them with it.
		menu.BottomBar = (RectTransform)Node("BottomBar", t).transform;
		menu.btBuy = (RectTransform)Button("btBuy", menu.BottomBar, menu.BuyNow).transform;
		menu.btUnlockNow = (RectTransform)Button("btUnlockNow", menu.BottomBar, menu.UnlockNow).transform;
		menu.btQuit = (RectTransform)Button("btQuit", menu.BottomBar, menu.Quit).transform;
		menu.btMoreGames = (RectTransform)Button("btMoreGames", menu.BottomBar, menu.MoreGames).transform;

		// Form<T> adds the formError component to the object that already holds the hidden Dialog,
		// so GetComponent<Dialog> finds that dialog.
		menu.formError = Form<formError>("formError", canvas);
		menu.formError.labelMessage = Add<TextMeshProUGUI>("Message", menu.formError.transform);
		var error = menu.formError.GetComponent<Dialog>();
		// One button serves as both Ok and Escape, so either way out runs formError.Close.
		error.OkButton = error.EscapeButton = Button("btOk", error.transform, menu.formError.Close);

		menu.formCreatePlayer = Form("formCreatePlayer", canvas);
		var create = menu.formCreatePlayer.gameObject.AddComponent<interfaceCreatePlayer>();
		create.edName = Add<TMP_InputField>("Name", create.transform);
		menu.formCreatePlayer.OkButton = Button("btOk", create.transform, create.NewPlayerOk);
		// The Cancel button is stored twice: once as the dialog's Escape button and once as the
		// script's btCancel.
		menu.formCreatePlayer.EscapeButton = create.btCancel = Button("btCancel", create.transform, create.CloseNewPlayer);

		var players = Form<MainMenu_Players>("formPlayers", canvas);
		menu.formPlayers = (RectTransform)players.transform;
		players.ToggleGroup = players.gameObject.AddComponent<ToggleGroup>();
		for (int i = 0; i < 5; i++)
		{
			// All five slots share one ToggleGroup, so only one player can be selected at a time.
			var slot = Add<Toggle>("Player" + i, players.transform);
			slot.group = players.ToggleGroup;
			Add<TextMeshProUGUI>("ButtonLabel", slot.transform);
			// Each pass copies the loop counter. A listener that captured i itself would read 5
			// after the loop, for every slot.
			int index = i;
			// The listener ignores the toggle's new value, so SetSelectedIndex runs when a slot
			// turns off as well as when it turns on.
			slot.onValueChanged.AddPersistentListener(on => players.SetSelectedIndex(index));
			players.PlayersList.Add(slot);
		}
		players.btNew = Button("btNew", players.transform, players.New);
		players.btDelete = Button("btDelete", players.transform, players.Delete);
		var list = players.GetComponent<Dialog>();
		list.OkButton = Button("btOk", players.transform, players.Ok);
		CloseButton(list);

		// The delete confirmation hangs under the canvas, not under the players form, and players
		// reaches it only through dialogDeletePlayer.
		var confirm = players.dialogDeletePlayer = Form("dialogDeletePlayer", canvas);
		players.deleteplayertext = Add<TextMeshProUGUI>("Text", confirm.transform);
		confirm.OkButton = Button("btOk", confirm.transform, confirm.OkClick);
		// CloseDialog is added after OkClick, so the Ok button carries both calls.
		confirm.OkButton.onClick.AddPersistentListener(confirm.CloseDialog);
		CloseButton(confirm);
		return menu;
	}
}
