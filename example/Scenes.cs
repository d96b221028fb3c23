// Shared by the builders that stand in for the scene files: the helpers that make objects as a scene holds
// them, the settings the start reads, and the list of scenes the start registers (each built in its own file).
using System;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Settings (README): the addresses that crosspromotion.UpdateUrl and CrossPromotion.baseurl take
	/// instead of the ones their code sets; null keeps those.</summary>
	public static string CrossPromotionUrl, MoreGamesUrl;

	public static GameObject Node(string name, Transform parent = null, params Type[] components)
	{
		var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null) where T : Component => Node(name, parent, typeof(T)).GetComponent<T>();

	/// <summary>A label; one given a term shows the term's text in the current language, as a scene's Localize component does.</summary>
	public static TextMeshProUGUI Label(string name, Transform parent, string term = null)
	{
		var label = Add<TextMeshProUGUI>(name, parent);
		if (term != null)
		{
			var localize = label.gameObject.AddComponent<Localize>();
			localize.Term = term;
			localize.OnLocalize();
		}
		return label;
	}

	/// <summary>An image showing a blank placeholder sprite named for what it shows.</summary>
	public static Image Picture(string name, Transform parent, string sprite)
	{
		var image = Add<Image>(name, parent);
		image.sprite = new Sprite { name = sprite };
		return image;
	}

	/// <summary>An animator whose Show and Hide clips scale its object to full size and to nothing.</summary>
	public static Animator ShowHide(Animator animator)
	{
		animator.Scales["Show"] = (animator.transform, Vector3.one);
		animator.Scales["Hide"] = (animator.transform, Vector3.zero);
		return animator;
	}

	/// <summary>A button whose click runs these calls, wired as a scene wires it.</summary>
	public static Button Button(string name, Transform parent, params UnityAction[] calls)
	{
		var button = Add<Button>(name, parent);
		foreach (var call in calls)
			button.onClick.AddPersistentListener(call);
		return button;
	}

	/// <summary>A hidden dialog with its overlay, as the forms of the scenes are.</summary>
	public static Dialog Form(string name, Transform parent)
	{
		var dialog = DialogPrefab(name, parent);
		dialog.gameObject.SetActive(false);
		return dialog;
	}

	public static T Form<T>(string name, Transform parent) where T : Component => Form(name, parent).gameObject.AddComponent<T>();

	/// <summary>The dialog's close button, which Escape also presses (MainBase.Update).</summary>
	public static Button CloseButton(Dialog dialog) => dialog.EscapeButton = Button("btClose", dialog.transform, dialog.CloseDialog);

	/// <summary>Every scene that the game loads by name.</summary>
	static void AddScenes()
	{
		Host.AddScene("splash", SplashScene);
		Host.AddScene("loading", LoadingScene);
		Host.AddScene("mainmenu", () => MainMenuScene());
		Host.AddScene("intro", IntroScene);
		Host.AddScene("demo", PaywallScene);
		Host.AddScene("paywall", PaywallScene);
		Host.AddScene("credits", CreditsScene);
		Host.AddScene("village", () => VillageScene());
		LevelSceneBuilder.Register();
		EditorSceneBuilder.Register();
	}
}
