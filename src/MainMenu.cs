/*
 * Runs the main menu scene. Awake writes the version label, shown only with cheats enabled, and
 * parks the bottom bar off screen before fading in from black. Start makes sure a player is active
 * or asks for one. It then staggers the intro animations behind a 1.5 s delay, blocks input for 2
 * s, and picks which purchase or quit buttons to show. The buttons open dialogs or call
 * LoadingScreen.LoadLevel. OnEnable syncs the logo animation with the Loading screen.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

	public static MainMenu instance;
	[Header("Config")]
	public Image edWelcomeBack;
	public TextMeshProUGUI edWelcome;
	public TextMeshProUGUI BuildVersion;
	public Animator Animator;

	[Header("Dialogs")]
	public Dialog formCreatePlayer;
	public formError formError;
	public RectTransform formPlayers;
	public RectTransform btExtras;
	public CanvasGroup btAchievements;
	public GameObject btLevelEditor;
	public RectTransform BottomBar;
	public RectTransform btBuy;
	public RectTransform btUnlockNow;
	public RectTransform btQuit;
	public RectTransform btMoreGames;

	private void Awake() {
		instance = this;
		BuildVersion.text = "<color=white>Version</color> " + MainBase.Version + " <color=white>- Build</color> " + MainBase.VersionDate;
		BuildVersion.gameObject.SetActive(Main.main.IsCheatEnabled());
		// Starts 151 units below the anchor; Start bounces it up to 49 after the delay.
		BottomBar.anchoredPosition = new Vector2(0, -151);
		Main.main.FadeOutBlack();
	}

	private void OnEnable() {
		if (Loading.instance) {
			// Mirrors Loading.OnEnable so the logo continues from the loading screen's animation
			// time.
			Animator.Play("Logo", 0, Loading.instance.Animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
		}
	}
	void OnDisable() {
		// Clearing the instance stops Loading.OnEnable from reading the animator of a menu that is
		// no longer enabled.
		instance = null;
	}

	void Start() {
		LoadingScreen.LasttLevelLoaded = "mainmenu";
        // An editor placeholder name is blanked, so the next check treats this player as unnamed.
        if (Main.main.player != null && Main.main.player.Name == "Player(Editor)") {
            Main.main.player.Name = "";            
        }

        // With no usable player, an empty list opens the create-player dialog. Otherwise the first
        // saved player becomes active.
        if (Main.main.player == null || Main.main.SaveData.ActivePlayerIndex == -1 || Main.main.player.Name == "") {
			if (Main.main.SaveData.playerList.Count == 0) {
				Dialogs.ShowDialog(formCreatePlayer, 2);
			} else {
				Main.main.SaveData.ActivePlayerIndex = 0;
			}

		}

		btExtras.GetComponent<CanvasGroup>().alpha = 0;
		btExtras.GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(1.5f).SetEase(Ease.OutSine);

		edWelcomeBack.color = new Color(0, 0, 0, 0);
		edWelcomeBack.DOFade(0.4f, 0.2f).SetDelay(1.5f);

		edWelcome.transform.localScale = new Vector3(0, 0, 1);
		edWelcome.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(1.5f);

		BottomBar.DOAnchorPosY(49, 1).SetDelay(1.5f).SetEase(Ease.InBounce);

		MasterAudio.PlaySound("sfx_menu_in", 1f, null, 1.5f);
		// Covers the 1.5 s delay and the short fades that follow it.
		Main.main.SetBlockedUiTickCount(2);

        if (!Main.main.Config.LevelEditor) {
            btLevelEditor.gameObject.SetActive(false);
        }

        if (Main.main.SaveData.UnlockedGame) {
			btUnlockNow.gameObject.SetActive(false);
			btQuit.gameObject.SetActive(true);
			btMoreGames.gameObject.SetActive(false);
		} else {
			// UnlockedGame is false in this branch, so the unlock button shows and more-games
			// stays hidden.
			btQuit.gameObject.SetActive(false);
			btUnlockNow.gameObject.SetActive(!Main.main.SaveData.UnlockedGame);
			btMoreGames.gameObject.SetActive(Main.main.SaveData.UnlockedGame);
		}
	}


	public void ChangePlayer() {
		Dialogs.ShowDialog(formPlayers);
	}

	public void Quit() {
		Dialogs.ShowDialog(Main.main.formQuitGame);
	}

	public void Options() {
		Dialogs.ShowDialog(Main.main.formOptions);

	}

	public void Play() {
		Main.main.Save();
		// Saves first, then loads the intro when the player still needs it, otherwise the village.
		LoadingScreen.LoadLevel(Main.main.player.SaveData.NeedShowIntro ? "intro" : "village");
	}
	public void LevelEditor() {
        Main.main.Save();
		LoadingScreen.LoadLevel("editor");
	}


	public void Extras() {
		Dialogs.ShowDialog(Main.main.formExtras);

	}

	void FixedUpdate() {
		// Rebuilt every physics step from the active player's name. Without a player it uses the
		// translated "player", or an empty string when that translation is null.
		edWelcome.text = string.Format(LocalizationManager.GetTranslation("welcome"), Main.main.player != null ? Main.main.player.Name : LocalizationManager.GetTranslation("player") != null ? LocalizationManager.GetTranslation("player") : "");
	}

	public void BuyNow() {
		LoadingScreen.LoadLevel("demo");
	}

	public void UnlockNow() {
		LoadingScreen.LoadLevel("paywall");
	}

	public void MoreGames() {
		Application.OpenURL("http://www.studio.example");
	}



}
