// Stands in for the `editor` scene file and the slot button prefabs it loads, Prefabs/btLoadLevel and Prefabs/btSaveLevel.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static LevelSceneBuilder;
using static Scenes;

public static class EditorSceneBuilder
{
	/// <summary>Registers the "editor" scene and the slot buttons that its load and save dialogs list.</summary>
	public static void Register()
	{
		Host.Build(() =>
		{
			Host.AddResource("Prefabs/btLoadLevel", SlotButton(b => b.LoadLevel));
			Host.AddResource("Prefabs/btSaveLevel", SlotButton(b => b.SaveOk));
		});
		Host.AddScene("editor", Build);
	}

	/// <summary>The level's board in edit mode, the token palette, the load, save and objectives dialogs, the
	/// level item palette and the buttons that open them, the button that starts a new board and the one back to the main menu.</summary>
	static void Build()
	{
		var board = BoardParts();
		var editor = Add<BoardEditor>("BoardEditor");
		(editor.Board, board.Editor, board.EditorMode) = (board, editor, true);
		// The board's size in the inspector, a new board's: every shipped level is 9×9 cells of 80.
		(board.Info.TotalColunas, board.Info.TotalLinhas, board.Info.TabWidth, board.Info.TabHeight) = (9, 9, 80, 80);
		for (int i = 1; i <= 8; i++)
		{
			var toggle = Add<Toggle>("token" + i, editor.transform);
			toggle.onValueChanged.AddPersistentListener(on => editor.TokenToggled(toggle));
			editor.AvailableTokenToggles.Add(toggle);
		}

		var canvas = Add<Canvas>("Canvas").transform;
		var sprites = new[] { "base_blue", "base_yellow", "base_black" }.Select(n => new Sprite { name = n }).ToArray();
		var load = Form<EditorLoadLevel>("formLoadLevel", canvas);
		(load.Buttons, load.ButtonsExpert) = (Panel("Buttons", load.transform), Panel("ButtonsExpert", load.transform));
		(load.base_blue, load.base_yellow, load.base_black) = (sprites[0], sprites[1], sprites[2]);
		var save = Form<EditorSaveLevel>("formSaveLevel", canvas);
		(save.Buttons, save.ButtonsExpert) = (Panel("Buttons", save.transform), Panel("ButtonsExpert", save.transform));
		(save.base_blue, save.base_yellow, save.base_black) = (sprites[0], sprites[1], sprites[2]);
		foreach (var dialog in new Component[] { load, save })
			dialog.GetComponent<Dialog>().EscapeButton = Button("btClose", dialog.transform, dialog.GetComponent<Dialog>().CloseDialog);

		var objectives = Form<EditorLevelObjectives>("formObjectives", canvas);
		// The obstacles' pictures, in BoardObjectiveType's order; the token goals take theirs from the code.
		var obstacles = new[] { "box", "chain", "rock_01", "earth_01", "metal_01", "ice_01", "gold_nugget_big", "golden_tile" };
		objectives.Objectives = Enum.GetValues(typeof(BoardObjectiveType)).Cast<BoardObjectiveType>().Select(type =>
		{
			var o = Add<EditorBoardObjective>(type.ToString(), objectives.transform);
			o.gameObject.AddComponent<Image>().sprite = (int)type < obstacles.Length ? new Sprite { name = obstacles[(int)type] } : null;
			o.ObjectiveType = type;
			o.label = Add<TextMeshProUGUI>("Label", o.transform);
			Button("btPlus", o.transform, o.Plus);
			Button("btMinus", o.transform, o.Minus);
			return o.gameObject;
		}).ToArray();
		objectives.GetComponent<Dialog>().EscapeButton = Button("btClose", objectives.transform, objectives.Close);

		var items = Add<EditorLevelItems>("LevelItems", canvas);
		items.Content = Panel("Content", items.transform);
		items.ToggleGroup = items.gameObject.AddComponent<ToggleGroup>();
		items.Sprites.AddRange(new[] { "chest_closed", "bag_gold" }.Select(n => new Sprite { name = n }));
		var item = Add<EditorLevelItem>("btLevelItem");
		item.Image = Add<Image>("Image", item.transform);
		item.labelLevel = Add<TextMeshProUGUI>("labelLevel", item.transform);
		item.labelToAppear = Add<TextMeshProUGUI>("labelToAppear", item.transform);
		item.gameObject.AddComponent<Toggle>().onValueChanged.AddPersistentListener(item.Click);
		Button("btPlus", item.transform, item.Plus);
		Button("btMinus", item.transform, item.Minus);
		items.Prefab = Host.Prefab(item.gameObject);
		Button("btHide", items.transform, items.Hide);

		Button("btNew", canvas, board.NewBoard);
		Button("btLoad", canvas, () => Dialogs.ShowDialog(load.gameObject));
		Button("btSave", canvas, () => Dialogs.ShowDialog(save.gameObject));
		Button("btObjectives", canvas, () => Dialogs.ShowDialog(objectives.gameObject));
		Button("btLevelItems", canvas, items.Show);
		Button("btMainMenu", canvas, editor.MainMenu);
	}

	static GameObject SlotButton(Func<ButtonSaveLoad, UnityAction> click)
	{
		var button = Add<ButtonSaveLoad>("bt");
		button.gameObject.AddComponent<Image>();
		button.gameObject.AddComponent<Button>().onClick.AddPersistentListener(click(button));
		Add<TextMeshProUGUI>("Label", button.transform);
		return button.gameObject;
	}
}
