// Test scenes of the menu jobs: the game started on a save, the options and quit forms as the prefabs
// Main loads (with their scripts), and the intro, demo and paywall scenes.
using System.IO;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MenuScene
{
	/// <summary>Starts the game (Main loads the save and its prefabs); the players are then in its save, none active yet.</summary>
	public static Main Start(params string[] players)
	{
		var main = Scenes.FirstScene();
		Host.Build(() =>
		{
			Host.AddResource("Prefabs/formOptions", OptionsPrefab());
			Host.AddResource("Prefabs/formQuitGame", QuitPrefab());
			Object.DontDestroyOnLoad(Scenes.Add<MasterAudio>("MasterAudio"));
		});
		Host.AddScene("intro", IntroScene);
		Host.AddScene("demo", PaywallScene);
		Host.AddScene("paywall", PaywallScene);
		Host.AddScene("village", () => { });
		Host.Frame();
		foreach (var name in players) main.SaveData.playerList.Add(new Player(name));
		return main;
	}

	/// <summary>Opens the main menu and lets its opening animations and input block run out.</summary>
	public static MainMenu Menu()
	{
		SceneManager.LoadScene("mainmenu");
		Host.Run(2.5f);
		return MainMenu.instance;
	}

	/// <summary>Runs until the loading screen has brought up the scene asked for.</summary>
	public static void RunUntil(string scene)
	{
		for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != scene; i++) Host.Frame();
	}

	public static string SaveFile => File.ReadAllText(Path.Combine(Main.main.SaveFolder, "save.sav"));

	static GameObject OptionsPrefab()
	{
		var dialog = Scenes.Add<Dialog>("formOptions");
		dialog.Black = Scenes.Add<Image>("Black", dialog.transform);
		var o = dialog.gameObject.AddComponent<interfaceOptions>();
		// A toggle, saved on or off, wired to its handler.
		Toggle Check(string name, bool on, UnityAction<bool> call = null, ToggleGroup group = null)
		{
			var toggle = Scenes.Add<Toggle>(name, group != null ? group.transform : o.transform);
			toggle.group = group;
			toggle.isOn = on;
			if (call != null) toggle.onValueChanged.AddPersistentListener(call);
			return toggle;
		}
		o.SFXVolume = Scenes.Add<Slider>("SFXVolume", o.transform);
		o.SFXVolume.onValueChanged.AddPersistentListener(o.SetSFXVolume);
		o.MusicVolume = Scenes.Add<Slider>("MusicVolume", o.transform);
		o.MusicVolume.onValueChanged.AddPersistentListener(o.SetMusicVolume);
		o.cbCustomCursor = Check("cbCustomCursor", true, o.CustomCursor);
		o.cbFullScreen = Check("cbFullScreen", true, o.FullScreen);
		o.cbShowHelp = Check("cbShowHelp", true, o.ShowHelp);
		o.cbShowHint = Check("cbShowHint", true, o.ShowHint);
		var modes = Scenes.Add<ToggleGroup>("Modes", o.transform);
		o.cbChallenge = Check("cbChallenge", true, null, modes);
		o.cbTimed = Check("cbTimed", false, null, modes);
		o.cbRelaxed = Check("cbRelaxed", false, null, modes);
		var levels = Scenes.Add<ToggleGroup>("Difficulty", o.transform);
		o.cbCasual = Check("cbCasual", true, null, levels);
		o.cbExpert = Check("cbExpert", false, null, levels);
		o.btFlag = Scenes.Add<Image>("btFlag", o.transform);
		foreach (var flag in new[] { "Usa", "Germany", "Poland" }) o.SpriteFlags.Add(new Sprite { name = flag });
		o.LanguageGameObject = Scenes.Add<Image>("Language", o.transform).rectTransform;
		var languages = o.LanguageGameObject.gameObject.AddComponent<ToggleGroup>();
		foreach (var call in new UnityAction<bool>[] { o.English, o.Polish, o.German, o.Czech, o.Russian })
			o.LanguageToggles.Add(Check(call.Method.Name, false, call, languages));
		o.LanguageGameObject.gameObject.SetActive(false);
		return dialog.gameObject;
	}

	static GameObject QuitPrefab()
	{
		var dialog = Scenes.Add<Dialog>("formQuitGame");
		dialog.Black = Scenes.Add<Image>("Black", dialog.transform);
		dialog.gameObject.AddComponent<formQuitGame>();
		return dialog.gameObject;
	}

	static void IntroScene()
	{
		var intro = Scenes.Add<Intro>("Intro");
		intro.PlayableDirector = intro.gameObject.AddComponent<PlayableDirector>();
		intro.Black = Scenes.Add<Image>("Black", intro.transform);
	}

	static void PaywallScene() => Scenes.Add<BuyNow>("BuyNow").labelTitle = Scenes.Add<TextMeshProUGUI>("Title");
}
