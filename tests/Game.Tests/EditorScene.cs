// The `editor` scene with the objects and fields its scripts use: LevelScene's pool, cameras and Board in
// edit mode, the BoardEditor, the load, save and objectives dialogs, the level item palette and the slot
// button prefabs Prefabs/btLoadLevel and Prefabs/btSaveLevel.
// API:
//   EditorScene.Open(): first scene (Main), a player "Ann" and Config.LevelEditor set, loads "editor" and
//     runs its first frame; returns the scene. LevelsFolder is <SaveFolder>/levels.
//   Fields: Board, Editor, Load, Save, Objectives (the dialogs), Objective(type), LevelItems.
//   Click(list, name) clicks the slot button of that name in a dialog's Buttons or ButtonsExpert.
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Scenes;

public class EditorScene
{
	public Board Board;
	public BoardEditor Editor;
	public EditorLoadLevel Load;
	public EditorSaveLevel Save;
	public EditorLevelObjectives Objectives;
	public EditorLevelItems LevelItems;

	public static string LevelsFolder => Path.Combine(Main.main.SaveFolder, "levels");

	public static EditorScene Open()
	{
		var main = FirstScene();
		Host.Frame();
		main.Config.LevelEditor = true;
		main.SaveData.playerList.Add(new Player("Ann"));
		main.SaveData.ActivePlayerIndex = 0;
		EditorScene scene = null;
		Host.AddScene("editor", () => scene = Build());
		SceneManager.LoadScene("editor");
		Host.Frame();
		return scene;
	}

	static EditorScene Build()
	{
		var s = new EditorScene { Board = LevelScene.Build(boardOnly: true).Board };
		s.Editor = Add<BoardEditor>("BoardEditor");
		s.Editor.Board = s.Board;
		s.Board.Editor = s.Editor;
		s.Board.EditorMode = true;
		for (int i = 1; i <= 8; i++)
			s.Editor.AvailableTokenToggles.Add(Add<Toggle>("token" + i, s.Editor.transform));

		var canvas = Add<Canvas>("Canvas").transform;
		var sprites = new[] { "base_blue", "base_yellow", "base_black" }.Select(n => new Sprite { name = n }).ToArray();
		s.Load = Form<EditorLoadLevel>("formLoadLevel", canvas);
		(s.Load.Buttons, s.Load.ButtonsExpert) = (List("Buttons", s.Load.transform), List("ButtonsExpert", s.Load.transform));
		(s.Load.base_blue, s.Load.base_yellow, s.Load.base_black) = (sprites[0], sprites[1], sprites[2]);
		s.Save = Form<EditorSaveLevel>("formSaveLevel", canvas);
		(s.Save.Buttons, s.Save.ButtonsExpert) = (List("Buttons", s.Save.transform), List("ButtonsExpert", s.Save.transform));
		(s.Save.base_blue, s.Save.base_yellow, s.Save.base_black) = (sprites[0], sprites[1], sprites[2]);
		Host.AddResource("Prefabs/btLoadLevel", SlotButton(b => b.LoadLevel));
		Host.AddResource("Prefabs/btSaveLevel", SlotButton(b => b.SaveOk));

		s.Objectives = Form<EditorLevelObjectives>("formObjectives", canvas);
		s.Objectives.Objectives = System.Enum.GetValues(typeof(BoardObjectiveType)).Cast<BoardObjectiveType>().Select(type =>
		{
			var o = Add<EditorBoardObjective>(type.ToString(), s.Objectives.transform);
			o.gameObject.AddComponent<Image>();
			o.ObjectiveType = type;
			o.label = Add<TextMeshProUGUI>("Label", o.transform);
			return o.gameObject;
		}).ToArray();

		s.LevelItems = Add<EditorLevelItems>("LevelItems", canvas);
		s.LevelItems.Content = (RectTransform)Node("Content", s.LevelItems.transform).transform;
		s.LevelItems.ToggleGroup = s.LevelItems.gameObject.AddComponent<ToggleGroup>();
		s.LevelItems.Sprites.AddRange(new[] { "b1", "b2" }.Select(n => new Sprite { name = n }));
		var item = Add<EditorLevelItem>("btLevelItem");
		item.Image = Add<Image>("Image", item.transform);
		item.labelLevel = Add<TextMeshProUGUI>("labelLevel", item.transform);
		item.labelToAppear = Add<TextMeshProUGUI>("labelToAppear", item.transform);
		item.gameObject.AddComponent<Toggle>().onValueChanged.AddPersistentListener(on => item.Click());
		s.LevelItems.Prefab = Host.Prefab(item.gameObject);
		return s;
	}

	static T Form<T>(string name, Transform canvas) where T : Component
	{
		var dialog = Add<Dialog>(name, canvas);
		dialog.Black = Add<Image>("Black", dialog.transform);
		dialog.gameObject.SetActive(false);
		return dialog.gameObject.AddComponent<T>();
	}

	static RectTransform List(string name, Transform parent) => (RectTransform)Node(name, parent).transform;

	static GameObject SlotButton(System.Func<ButtonSaveLoad, UnityEngine.Events.UnityAction> click)
	{
		var button = Add<ButtonSaveLoad>("bt");
		button.gameObject.AddComponent<Image>();
		button.gameObject.AddComponent<Button>().onClick.AddPersistentListener(click(button));
		Add<TextMeshProUGUI>("Label", button.transform);
		return button.gameObject;
	}

	public EditorLevelItem Item(string sprite) => LevelItems.LevelItems.First(i => i.Image.sprite.name == sprite);

	public EditorBoardObjective Objective(BoardObjectiveType type) =>
		Objectives.Objectives.Select(o => o.GetComponent<EditorBoardObjective>()).First(o => o.ObjectiveType == type);

	/// <summary>Clicks the slot button of that name in a dialog's list and waits for the dialog to close.</summary>
	public static void Click(RectTransform list, string name)
	{
		list.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();
		Host.Run(0.5f);
	}
}
