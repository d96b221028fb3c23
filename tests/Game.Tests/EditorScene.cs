// Opens the `editor` scene that the start registers (example/EditorScene.cs).
// API:
//   EditorScene.Open(): first scene (Main), a player "Ann" and Config.LevelEditor set, loads "editor" and
//     runs its first frame; returns the scene. LevelsFolder is <SaveFolder>/levels.
//   Fields: Board, Editor, Load, Save, Objectives (the dialogs), Objective(type), LevelItems, Item(sprite).
//   Click(list, name) clicks the slot button of that name in a dialog's Buttons or ButtonsExpert.
using System.IO;
using System.Linq;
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
		SceneManager.LoadScene("editor");
		var scene = new EditorScene { Board = Board.board, Editor = BoardEditor.instance, Load = LevelScene.Find<EditorLoadLevel>(),
			Save = LevelScene.Find<EditorSaveLevel>(), Objectives = LevelScene.Find<EditorLevelObjectives>(), LevelItems = EditorLevelItems.instance };
		Host.Frame();
		return scene;
	}

	public EditorLevelItem Item(string sprite) => LevelItems.LevelItems.First(i => i.Image.sprite.name == sprite);

	public EditorBoardObjective Objective(BoardObjectiveType type) =>
		Objectives.Objectives.Select(o => o.GetComponent<EditorBoardObjective>()).First(o => o.ObjectiveType == type);

	/// <summary>Clicks the slot button of that name in a dialog's list and waits for the dialog to fade out.</summary>
	public static void Click(RectTransform list, string name)
	{
		list.GetComponentsInChildren<Button>().First(b => b.name == name).onClick.Invoke();
		Host.Run(1f);
	}
}
