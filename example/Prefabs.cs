// Stands in for the prefabs that Main.LoadPrefabs loads: Prefabs/formOptions, formQuitGame, formGameMode,
// formDifficulty, formExtras, formMoreGamesBigFish (each a Dialog at its root) and Prefabs/Cursor.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	static void RegisterPrefabs()
	{
		Prefab(Options("formOptions", "Modes", "Difficulty"));
		// The game mode and difficulty choices are the options' own controls and Ok, with only that group shown.
		Prefab(Options("formGameMode", "Modes"));
		Prefab(Options("formDifficulty", "Difficulty"));
		Prefab(QuitForm());
		var extras = Prefab(DialogPrefab("formExtras"));
		extras.OkButton = CloseButton(extras);
		Prefab(MoreGamesForm());
		var cursor = Add<GameCursor>("Cursor");
		cursor.Image = cursor.gameObject.AddComponent<Image>();
		Host.AddResource("Prefabs/Cursor", cursor.gameObject);
	}

	/// <summary>A dialog prefab, saved with its root inactive (as LoadPrefab keeps it): instantiating it wakes
	/// nothing until it is shown.</summary>
	static Dialog Prefab(Dialog form)
	{
		form.gameObject.SetActive(false);
		Host.AddResource("Prefabs/" + form.name, form.gameObject);
		return form;
	}

	/// <summary>A dialog with its overlay.</summary>
	static Dialog DialogPrefab(string name, Transform parent = null)
	{
		var dialog = Add<Dialog>(name, parent);
		dialog.Black = Add<Image>("Black", dialog.transform);
		dialog.gameObject.AddComponent<CanvasGroup>();
		return dialog;
	}

	/// <summary>The options dialog (interfaceOptions): volumes, toggles, the flag and language panel, the game mode
	/// and difficulty groups, Ok and Cancel. Of the groups, only those named are shown.</summary>
	static Dialog Options(string name, params string[] shown)
	{
		var dialog = DialogPrefab(name);
		var o = dialog.gameObject.AddComponent<interfaceOptions>();
		// A toggle, saved on or off, wired to its handler.
		Toggle Check(string label, Transform parent, bool on, UnityAction<bool> call = null)
		{
			var toggle = Add<Toggle>(label, parent);
			toggle.group = parent.GetComponent<ToggleGroup>();
			toggle.isOn = on;
			if (call != null) toggle.onValueChanged.AddPersistentListener(call);
			return toggle;
		}
		var general = Node("General", o.transform).transform;
		o.SFXVolume = Add<Slider>("SFXVolume", general);
		o.SFXVolume.onValueChanged.AddPersistentListener(o.SetSFXVolume);
		o.MusicVolume = Add<Slider>("MusicVolume", general);
		o.MusicVolume.onValueChanged.AddPersistentListener(o.SetMusicVolume);
		o.cbCustomCursor = Check("cbCustomCursor", general, true, o.CustomCursor);
		o.cbFullScreen = Check("cbFullScreen", general, true, o.FullScreen);
		o.cbShowHelp = Check("cbShowHelp", general, true, o.ShowHelp);
		o.cbShowHint = Check("cbShowHint", general, true, o.ShowHint);
		Button("btGameMode", general, o.ChangeGameMode);
		o.btFlag = Button("btFlag", general, o.Language).gameObject.AddComponent<Image>();
		foreach (var flag in new[] { "Usa", "Brazil", "France", "Germany", "Italy", "Netherlands", "Japan", "Russia", "Spain", "Poland", "Czech-Republic" })
			o.SpriteFlags.Add(new Sprite { name = flag });
		general.gameObject.SetActive(name == "formOptions");

		var modes = Add<ToggleGroup>("Modes", o.transform).transform;
		o.cbChallenge = Check("cbChallenge", modes, true);
		o.cbTimed = Check("cbTimed", modes, false);
		o.cbRelaxed = Check("cbRelaxed", modes, false);
		var levels = Add<ToggleGroup>("Difficulty", o.transform).transform;
		o.cbCasual = Check("cbCasual", levels, true);
		o.cbExpert = Check("cbExpert", levels, false);
		modes.gameObject.SetActive(System.Array.IndexOf(shown, "Modes") >= 0);
		levels.gameObject.SetActive(System.Array.IndexOf(shown, "Difficulty") >= 0);

		// Language.Language() switches the first five on by index: English, Polish, German, Czech, Russian.
		o.LanguageGameObject = Add<Image>("Language", o.transform).rectTransform;
		var languages = o.LanguageGameObject.gameObject.AddComponent<ToggleGroup>().transform;
		foreach (var call in new UnityAction<bool>[] { o.English, o.Polish, o.German, o.Czech, o.Russian, o.Portuguese, o.French, o.Italian, o.Japanese, o.Dutch, o.Spanish })
			o.LanguageToggles.Add(Check(call.Method.Name, languages, false, call));
		Button("btClose", languages, o.LanguageClose);
		o.LanguageGameObject.gameObject.SetActive(false);

		dialog.OkButton = Button("btOk", o.transform, o.Ok);
		dialog.EscapeButton = Button("btCancel", o.transform, o.Cancel);
		return dialog;
	}

	static Dialog QuitForm()
	{
		var dialog = DialogPrefab("formQuitGame");
		var quit = dialog.gameObject.AddComponent<formQuitGame>();
		Label("Text", dialog.transform, "quitgame");
		dialog.OkButton = Button("btYes", dialog.transform, quit.QuitGame);
		dialog.EscapeButton = Button("btNo", dialog.transform, quit.CloseQuitGame);
		return dialog;
	}

	/// <summary>The publisher's other games (loaded only for BigFish): each opens its store page.</summary>
	static Dialog MoreGamesForm()
	{
		var dialog = DialogPrefab("formMoreGamesBigFish");
		foreach (var game in new[] { "game1", "game2", "game3" })
		{
			var more = Add<MoreGamesGame>(game, dialog.transform);
			more.Image = more.gameObject.AddComponent<Image>();
			more.gameObject.AddComponent<Button>().onClick.AddPersistentListener(more.OpenGame);
			more.LinkWindows = "https://www.bigfish.example/games/" + game;
			more.LinkWindowsDE = "https://www.bigfish.example/de/games/" + game;
			more.LinkMac = "https://www.bigfish.example/mac/games/" + game;
		}
		CloseButton(dialog);
		return dialog;
	}
}
