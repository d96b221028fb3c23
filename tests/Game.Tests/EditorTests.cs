/*
 * Tests the level editor scene opened through EditorScene.Open: saving and loading levels in
 * normal and expert slots, slot markers, objective steps, level items, refused loads and scene
 * changes. LevelFile writes a level into the levels folder as a copy of the bundled level 1 with
 * literal text edits. OpenWith opens the editor, writes that file and loads it through the load
 * dialog. Cells turns the visible cells into one string, so a board can be compared before and
 * after a save and load.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EditorTests : EngineTest
{
	/// <summary>Writes levels/name.txt from the bundled level 1, the first `count` matches of `from` replaced by `to`.</summary>
	static void LevelFile(string name, string from = "", string to = "", int count = 0)
	{
		// The folder is created per call because each test gets a fresh save folder.
		Directory.CreateDirectory(EditorScene.LevelsFolder);
		var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "001.txt"));
		// Regex.Escape makes `from` a literal, and Replace changes only its first `count` matches.
		// With count 0 the text is copied unchanged. For example, from "\"Linha\":1}" with count 1
		// adds a PortalIN to the first cell whose entry ends with Linha 1.
		if (count > 0) text = new Regex(Regex.Escape(from)).Replace(text, to, count);
		File.WriteAllText(Path.Combine(EditorScene.LevelsFolder, name + ".txt"), text);
	}

	/// <summary>Opens the editor with that level file and loads it through the load dialog.</summary>
	static EditorScene OpenWith(string name, string from = "", string to = "", int count = 0)
	{
		// LevelsFolder reads Main.main.SaveFolder, so the editor is opened before the file is
		// written.
		var s = EditorScene.Open();
		LevelFile(name, from, to, count);
		// The load dialog is shown after the file exists, so its slot button is listed.
		Show(s.Load);
		EditorScene.Click(s.Load.Buttons, name);
		return s;
	}

	static void Show(Component dialog)
	{
		Dialogs.ShowDialog(dialog.gameObject);
		// A tenth of a second lets the dialog finish showing before its buttons are clicked.
		Host.Run(0.1f);
	}

	// A plain token keeps its colour in the file only when fixed; the others are drawn again on load.
	static string Cells(Board board) => string.Join(";", board.Tabs.Cast<BoardTab>().Where(t => t.Visible).Select(t =>
		$"{t.Coluna},{t.Linha},{t.Token.Info.TipoToken},{(t.Token.TokenFixo ? t.Token.tokenSprite.sprite.name : "")},{t.Locked},{t.Token.TokenFixo},{t.PortalIN}"));

	[Fact]
	public void ABoardSavedToASlotLoadsBackEqual()
	{
		var s = OpenWith("001", "\"Linha\":1}", "\"Linha\":1,\"PortalIN\":0}", 1);
		Assert.Equal(1, s.Board.Info.Level);
		Assert.True(s.Editor.AvailableTokenToggles[4].isOn && !s.Editor.AvailableTokenToggles[5].isOn);

		var tab = s.Board.Tabs[1, 1];
		Host.MousePosition = tab.transform.position;
		// The keys are held over cell [1,1] during the frame, and the frame after releasing Alpha2
		// is needed for the asserted result.
		Host.Press(KeyCode.Alpha2);
		Host.Press(KeyCode.F);
		Host.Press(KeyCode.UpArrow);
		Host.Frame();
		Host.Release(KeyCode.Alpha2);
		Host.Frame();
		// Alpha2, F and UpArrow are expected to give Locked 2, TokenFixo and PortalIN 1.
		Assert.Equal((2, true, 1), (tab.Locked, tab.Token.TokenFixo, tab.PortalIN));
		s.Item("chest_closed").Plus();
		Show(s.Objectives);
		s.Objective(BoardObjectiveType.Token1).Plus();
		var cells = Cells(s.Board);

		Show(s.Save);
		// The expert list holds 150 slots.
		Assert.Equal(150, s.Save.ButtonsExpert.childCount);
		EditorScene.Click(s.Save.ButtonsExpert, "5");
		Assert.True(File.Exists(Path.Combine(EditorScene.LevelsFolder, "005e.txt")));

		Show(s.Load);
		EditorScene.Click(s.Load.Buttons, "001");
		// Loading 001 first changes the board, so the later equality proves that slot 5 restored
		// it.
		Assert.NotEqual(cells, Cells(s.Board));
		Show(s.Load);
		EditorScene.Click(s.Load.ButtonsExpert, "005");
		Assert.Equal((5, true), (s.Board.Info.Level, s.Board.Info.Expert));
		Assert.Equal(cells, Cells(s.Board));
		// The count set by the Plus before saving comes back with the level.
		Assert.Equal(13, s.Board.Objectives.Token1.Qtde);
		Assert.Equal(1, s.Board.LevelItems.GetItem("chest_closed").Qtde);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ObjectivesStepBy1ShiftBy10AltBy100AndAreCappedAtTheBoardsCount()
	{
		// Adds TipoToken 4 to the first 30 cells, so the board is expected to report 30 boxes.
		var s = OpenWith("003", "\"Linha\":", "\"TipoToken\":4,\"Linha\":", 30);
		Show(s.Objectives);
		Assert.Equal(30, s.Board.Info.TotalBox);
		var box = s.Objective(BoardObjectiveType.Box);
		box.Plus();
		Host.Press(KeyCode.LeftShift);
		Host.Frame();
		box.Plus();
		// Plus adds 1, then with Shift held adds 10, giving 11.
		Assert.Equal(11, box.Objective.Qtde);
		Host.Press(KeyCode.LeftAlt);
		Host.Frame();
		box.Plus();
		// With Alt also held the step is 100: 11 + 100 = 111.
		Assert.Equal(111, box.Objective.Qtde);
		Host.Run(0.1f);
		// Within a tenth of a second the value is capped to the board's 30 boxes.
		Assert.Equal(30, box.Objective.Qtde);
		Assert.Equal("x 30", box.label.text);
		box.Minus();
		// Shift and Alt are still held, so the step of 100 takes 30 below zero and the value
		// floors at 0.
		Assert.Equal(0, box.Objective.Qtde);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SlotsAreMarkedByTheirFileAndExpertSlotsWriteAnEFile()
	{
		var s = EditorScene.Open();
		LevelFile("001");
		LevelFile("007e");
		File.WriteAllText(Path.Combine(EditorScene.LevelsFolder, "readme.txt"), "notes");
		Show(s.Load);
		// Only numbered files are listed: 007e.txt appears as "007" in the expert list, and
		// readme.txt is ignored.
		Assert.Equal(new[] { "001" }, s.Load.Buttons.GetComponentsInChildren<Button>().Select(b => b.name));
		Assert.Equal(new[] { "007" }, s.Load.ButtonsExpert.GetComponentsInChildren<Button>().Select(b => b.name));
		EditorScene.Click(s.Load.Buttons, "001");

		Show(s.Save);
		Sprite Slot(RectTransform list, int level) => list.GetChild(level - 1).GetComponent<Image>().sprite;
		// Normal slot 1 holds the loaded level and shows yellow, expert slot 7 has only a file and
		// shows blue, and slots with no file show black.
		Assert.Equal(new[] { "base_yellow", "base_black" }, new[] { Slot(s.Save.Buttons, 1), Slot(s.Save.ButtonsExpert, 1) }.Select(x => x.name));
		Assert.Equal(new[] { "base_black", "base_blue" }, new[] { Slot(s.Save.Buttons, 7), Slot(s.Save.ButtonsExpert, 7) }.Select(x => x.name));
		EditorScene.Click(s.Save.ButtonsExpert, "12");
		Assert.True(File.Exists(Path.Combine(EditorScene.LevelsFolder, "012e.txt")));
		Assert.False(File.Exists(Path.Combine(EditorScene.LevelsFolder, "012.txt")));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AMissingLevelFileIsRefusedAndTheBoardStays()
	{
		var s = OpenWith("001");
		LevelFile("002");
		var cells = Cells(s.Board);
		Show(s.Load);
		// The slot was listed while the file existed; deleting it now makes the click hit a
		// missing file.
		File.Delete(Path.Combine(EditorScene.LevelsFolder, "002.txt"));
		EditorScene.Click(s.Load.Buttons, "002");
		Assert.Equal(1, s.Board.Info.Level);
		Assert.Equal(cells, Cells(s.Board));
		Assert.False(BoardSaveLoad.Load(2, true));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALevelItemSelectedInThePaletteIsPlacedOnTheClickedCellsAndSavedWithTheLevel()
	{
		var s = OpenWith("001");
		s.Item("chest_closed").GetComponent<Toggle>().isOn = true;
		foreach (var tab in new[] { s.Board.Tabs[2, 2], s.Board.Tabs[4, 5] })
		{
			Host.MousePosition = tab.transform.position;
			// Each cell gets a down and an up in separate frames, as one click is read across
			// frames.
			Host.MouseDown(0);
			Host.Frame();
			Host.MouseUp(0);
			Host.Frame();
		}
		Host.Run(0.1f);
		// The palette label counts the two placed items.
		Assert.Equal("2", s.Item("chest_closed").labelLevel.text);

		Show(s.Save);
		EditorScene.Click(s.Save.Buttons, "5");
		Show(s.Load);
		EditorScene.Click(s.Load.Buttons, "005");
		// The items come back at the clicked cells, in placement order.
		Assert.Equal(new[] { "2,2,chest_closed", "4,5,chest_closed" }, s.Board.LevelItemsList.Select(t => $"{t.AnexadoEm.Coluna},{t.AnexadoEm.Linha},{t.ItemSprite.sprite.name}"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheEditorLeadsBackToTheMainMenuWithTheLevelLastLoadedToPlay()
	{
		OpenWith("003");
		UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == "btMainMenu").onClick.Invoke();
		MenuScene.RunUntil("mainmenu");
		Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
		// The level last loaded in the editor becomes the player's level.
		Assert.Equal(3, Main.main.player.SaveData.Level);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ALevelPlayedWhileTheEditorRunsGoesBackToIt()
	{
		EditorScene.Open();
		// The level file is written before the level scene loads.
		LevelFile("001");
		SceneManager.LoadScene("level");
		Host.Frame();
		var level = UnityEngine.Object.FindObjectOfType<Level>();
		Assert.True(level.btBackToEditor.activeSelf);
		level.BackToEditor();
		MenuScene.RunUntil("editor");
		Assert.Equal("editor", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}
}
