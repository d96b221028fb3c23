/*
 * Runs the hub screen: every frame it refreshes the coin label, starts the end-game credits when
 * their conditions hold, and calls CheckDialogs. CheckDialogs shows at most one tutorial hint or
 * story dialog per frame, and only when nothing else is open. Each hint or dialog is recorded by
 * tag in the save data so it never repeats. UI buttons call the small public methods to play, open
 * the book, menus and options. Awake sets the static instance and OnDisable clears it, so
 * VillageItem can reach this screen's panels while it is enabled. The interface show and hide
 * tweens move the panels by relative offsets, so the two calls must alternate.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Village : MonoBehaviour
{
	/// <summary>
	/// Tracks whether the play button was last tweened into view or out of it; only ShowbtPlay and
	/// HidebtPlay change it.
	/// </summary>
	[HideInInspector]
	public bool btPlayVisible = true;

	[Header("Editor")]
	public Animator StoreButtonArrow;

	public formBuy formBuy;

	public Dialog frameReward;

	public Animator btDailyBonus;

	public ArrowHelp ArrowDailyBonus;

	public frameGoalCompleted frameGoalCompleted;

	public RectTransform TopInterface;

	public RectTransform BottomInterface;

	public RectTransform btPlay;

	public RectTransform btFirstBuilding;

	public TextMeshProUGUI labelCoin;

	public TextMeshProUGUI labelLevel;

	public Dialog formMenu;

	public Dialog formDemoEnded;

	public formDialog DialogChar1;

	public formDialog DialogChar2;

	public frameMessage frameMessage;

	public StoreGroup Group1;

	public StoreGroup Group2;

	public StoreGroup Group3;

	public StoreGroup Group4;

	public TextMeshProUGUI labelDiamond;

	[Header("Runtime")]
	public VillageItem VillageItemMouseOver;

	public StoreButton StoreButtonCurrentArrow;

	/// <summary>
	/// Set in Awake and cleared in OnDisable. VillageItem reaches frameGoalCompleted, frameMessage,
	/// btDailyBonus and the interface tweens through it, so purchases need this screen enabled.
	/// </summary>
	public static Village instance;

	/// <summary>
	/// Set when the final purchase dialog appears while level 100 is already completed, in place of
	/// the credits jump in Update.
	/// </summary>
	public static bool GoToCredits;

	private void Awake()
	{
		instance = this;
		// The localized term is used as the TextMeshPro format string and the level number is its
		// argument, so the translation must contain the placeholder.
		labelLevel.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level"), Main.main.player.SaveData.Level);
		// Blocks the UI for a second after loading; CheckDialogs and the credits check both wait
		// on IsUiBlocked.
		Main.main.SetBlockedUiTickCount(1f);
	}

	private void OnDisable()
	{
		// Saving happens before the instance is cleared, so progress made on this screen is
		// written whenever the hub goes away.
		Main.main.Save();
		instance = null;
	}

	private void OnEnable()
	{
		// The daily bonus button appears only after the stonemine has been bought and the day
		// difference from the last bonus reference is at least one.
		if (Main.main.player.SaveData.BoughtItems.Contains("stonemine") && GameDate.DaysBetween(new GameDate(System.DateTime.Now), Main.main.player.SaveData.LastDailyBonusReference) >= 1)
		{
			btDailyBonus.gameObject.SetActive(true);
		}
	}

	private void Update()
	{
		// Re-read every frame, so gold changes appear without any explicit refresh.
		labelCoin.text = Main.main.player.SaveData.Gold.ToString();
		CheckDialogs();
		// The flag is set before loading so that a return to the village does not trigger credits
		// again; NeedBackTo sends the credits screen back here.
		if (!Main.main.IsUiBlocked && Main.main.player.SaveData.EverythingIsBought && !Main.main.player.SaveData.AlreadyShowedCreditsEndGame && Main.main.player.SaveData.LevelInfo(100).Completed)
		{
			Main.main.player.SaveData.AlreadyShowedCreditsEndGame = true;
			LoadingScreen.LoadLevel("credits");
			LoadingScreen.NeedBackTo = "village";
		}
	}

	public void CheckDialogs()
	{
		if (!CanShowDialog())
		{
			return;
		}
		// The stored value picks the trophy page: 1–6 gives page 1, 7–12 gives page 2, 13 and
		// above give page 3. For example, 8 gives page 2. The value is then reset to 0 and saved,
		// so this fires once.
		if (Main.main.player.SaveData.NeedShowTrophyHelp >= 1)
		{
			if (Main.main.player.SaveData.NeedShowTrophyHelp <= 6)
			{
				Main.main.formBook.Pages[2].TropiesActivePage = 1;
			}
			else if (Main.main.player.SaveData.NeedShowTrophyHelp <= 12)
			{
				Main.main.formBook.Pages[2].TropiesActivePage = 2;
			}
			else
			{
				Main.main.formBook.Pages[2].TropiesActivePage = 3;
			}
			Main.main.player.SaveData.NeedShowTrophyHelp = 0;
			Main.main.player.SaveData.ActiveBookPageIndex = 2;
			Main.main.formBook.Pages[2].UpdateVisiblePages();
			Main.main.formBook.Show();
			Trophy.FirstTrophyDialogTickCount = 1.1f;
			Dialogs.ShowDialog(Main.main.formBook.FirstTrophyDialog);
			Main.main.Save();
			return;
		}
		if (Main.main.player.SaveData.Level == 1)
		{
			// The || chain shows only the first unseen dialog. CanShowDialog stays false while
			// that dialog is open, so the next one appears on a later frame after it closes.
			if (CheckDialog("dialog1", DialogCharacter.Annabelle, "", FadeInMusicToRegularVolumeOnClose: false) || CheckDialog("dialog2", DialogCharacter.Erik, "goal1", FadeInMusicToRegularVolumeOnClose: false) || CheckDialog("dialog3", DialogCharacter.Annabelle))
			{
				return;
			}
			// Hints are marked as seen before they are shown, so each fires once. The mask sits at
			// a fixed screen position with the arrow on the book.
			if (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("help_village_book"))
			{
				Main.main.player.SaveData.PlayerDialog.Dialogs.Add("help_village_book");
				frameMessage.Show("help_village_book", null, autoClose: false);
				frameMessage.ShowHelpMask(new Vector2(268f, 326f), new Vector2(300f, 300f));
				frameMessage.ArrowBook.Show(1f);
				return;
			}
			if (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("help_village_play"))
			{
				// Hides the book arrow left over from the previous hint.
				frameMessage.ArrowBook.gameObject.SetActive(value: false);
				Main.main.player.SaveData.PlayerDialog.Dialogs.Add("help_village_play");
				frameMessage.Show("help_village_play", null, autoClose: false);
				// The mask is centred on the play button's position shifted by (0, -100, 0)
				// through GameUtils.Translate.
				frameMessage.ShowHelpMask((Vector2)GameUtils.Translate(btPlay.transform.position, 0, -100, 0), new Vector2(400f, 300f));
				frameMessage.ArrowPlay.Show(1f);
				return;
			}
		}
		// Because of the else-if, the level 3 story is checked only when this level 2 branch is
		// not taken.
		if (Main.main.player.SaveData.Level == 2 && !Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("help_first_building"))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("help_first_building");
			frameMessage.Show("help_first_building", null, autoClose: false);
			frameMessage.ShowHelpMask((Vector2)GameUtils.Translate(btFirstBuilding.transform.position, 0, -100, 0), new Vector2(400f, 300f));
			frameMessage.ArrowFirstBuilding.Show(1f);
			MasterAudio.PlaySound("sfx_building_available");
			return;
		}
		else if (Main.main.player.SaveData.Level == 3 && CheckDialog("dialog4", DialogCharacter.Erik, "goal2"))
		{
			return;
		}
		// Each story dialog needs an exact level match, so it can only show while the saved level
		// equals that number.
		if (Main.main.player.SaveData.Level == 5 && CheckDialog("dialog5", DialogCharacter.Annabelle, "goal3"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 8 && CheckDialog("dialog6", DialogCharacter.Erik, "goal4"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 14 && CheckDialog("dialog8", DialogCharacter.Annabelle, "goal5"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 17 && CheckDialog("dialog9", DialogCharacter.Erik, "goal6"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 20 && CheckDialog("dialog10", DialogCharacter.Annabelle, "goal7"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 26 && CheckDialog("dialog11", DialogCharacter.Erik, "goal8"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 36 && CheckDialog("dialog13", DialogCharacter.Annabelle, "goal9"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 40 && CheckDialog("dialog14", DialogCharacter.Erik, "goal10"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 45 && CheckDialog("dialog15", DialogCharacter.Annabelle, "goal11"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 51 && CheckDialog("dialog16", DialogCharacter.Erik, "goal12"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 63 && CheckDialog("dialog19", DialogCharacter.Erik, "goal13"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 68 && CheckDialog("dialog20", DialogCharacter.Annabelle, "goal14"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 74 && CheckDialog("dialog21", DialogCharacter.Erik, "goal15"))
		{
			return;
		}
		if (Main.main.player.SaveData.Level == 82 && CheckDialog("dialog22", DialogCharacter.Annabelle, "goal16"))
		{
			return;
		}
		// These dialogs depend on a store group being completed rather than on the level. Group3
		// plays its two dialogs one after another.
		if (Group1.Completed() && CheckDialog("dialog7", DialogCharacter.Annabelle))
		{
			return;
		}
		if (Group2.Completed() && CheckDialog("dialog12", DialogCharacter.Erik))
		{
			return;
		}
		if (Group3.Completed() && (CheckDialog("dialog17", DialogCharacter.Annabelle) || CheckDialog("dialog18", DialogCharacter.Annabelle)))
		{
			return;
		}
		if (Group4.Completed())
		{
			if (CheckDialog("dialog23", DialogCharacter.Erik, "", FadeInMusicToRegularVolumeOnClose: false) || CheckDialog("dialog24", DialogCharacter.Erik, "", FadeInMusicToRegularVolumeOnClose: false) || CheckDialog("dialog25", DialogCharacter.Annabelle, "", FadeInMusicToRegularVolumeOnClose: false))
			{
				return;
			}
			if (CheckDialog("dialog26", DialogCharacter.Annabelle))
			{
				// EverythingIsBought is set when dialog26 is first shown. If level 100 is already
				// done, the credits flag is set here, so the Update path, which needs that flag
				// false, does not fire.
				Main.main.player.SaveData.EverythingIsBought = true;
				if (Main.main.player.SaveData.LevelInfo(100).Completed)
				{
					Main.main.player.SaveData.AlreadyShowedCreditsEndGame = true;
					GoToCredits = true;
				}
				return;
			}
		}
		// Freeplay starts once the credits have been shown: the level resets to 1. The level 1
		// tags are already recorded, so those tutorials do not replay.
		if (Main.main.player.SaveData.Level >= 100 && Main.main.player.SaveData.AlreadyShowedCreditsEndGame && !Main.main.player.SaveData.PlayerDialog.Dialogs.Contains("help_freeplay") && Main.main.player.SaveData.LevelInfo(100).Completed)
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add("help_freeplay");
			Main.main.player.SaveData.Level = 1;
			frameMessage.ShowHelpMask(new Vector2(268f, 326f), new Vector2(300f, 300f));
			frameMessage.ArrowBook.Show(1f);
			frameMessage.Show("help_freeplay", null, autoClose: false);
		}
	}

	public bool CanShowDialog()
	{
		// Returns false while the UI is blocked or while either character dialog, the book, the
		// message frame or the goal popup is open.
		if (Main.main.IsUiBlocked || DialogChar1.gameObject.activeSelf || DialogChar2.gameObject.activeSelf || Main.main.formBook.gameObject.activeSelf || frameMessage.gameObject.activeSelf || frameGoalCompleted.gameObject.activeSelf)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true only for an unseen tag. It records the tag, shows the dialog on the matching
	/// character form, flags the goal for unlocking if one is named, and saves. An empty
	/// GoalToUnlock means no goal.
	/// </summary>
	private bool CheckDialog(string dialogTag, DialogCharacter character, string GoalToUnlock = "", bool FadeInMusicToRegularVolumeOnClose = true)
	{
		if (!Main.main.player.SaveData.PlayerDialog.Dialogs.Contains(dialogTag))
		{
			Main.main.player.SaveData.PlayerDialog.Dialogs.Add(dialogTag);
			switch (character)
			{
			case DialogCharacter.Annabelle:
				DialogChar1.Show(dialogTag, null, FadeInMusicToRegularVolumeOnClose);
				break;
			case DialogCharacter.Erik:
				DialogChar2.Show(dialogTag, null, FadeInMusicToRegularVolumeOnClose);
				break;
			default:
				throw new System.ArgumentOutOfRangeException("character", character, null);
			}
			if (GoalToUnlock != "")
			{
				Main.main.player.SaveData.GetGoalSave(GoalToUnlock).NeedUnlockNow = true;
			}
			Main.main.Save();
			return true;
		}
		return false;
	}

	public void Menu()
	{
		Dialogs.ShowDialog(formMenu);
	}

	public void Play()
	{
		// In demo builds, trying to play past level 20 (for example at level 21) opens the
		// demo-ended dialog instead of loading a level.
		if (Main.main.Config.Demo && Main.main.player.SaveData.Level > 20)
		{
			Dialogs.ShowDialog(formDemoEnded);
		}
		else
		{
			LoadingScreen.LoadLevel("level");
		}
	}

	public void ShowBook()
	{
		// The book opens on page index 1; the trophy path uses page 2.
		Main.main.player.SaveData.ActiveBookPageIndex = 1;
		Main.main.formBook.Show();
	}

	public void ShowInterface()
	{
		// The moves are relative. Calling this twice without HideInterface in between moves the
		// top panel -400 instead of -200.
		TopInterface.DOAnchorPosY(-200f, 1f).SetRelative().SetEase(Ease.OutSine);
		BottomInterface.DOAnchorPosY(250f, 1f).SetRelative().SetEase(Ease.OutSine);
		ShowbtPlay();
	}

	public void ShowbtPlay()
	{
		btPlayVisible = true;
		// DOKill(true) jumps any running tween to its end. The new absolute tween then always
		// lands at the same Y.
		btPlay.transform.DOKill(true);
		btPlay.DOAnchorPosY(45.5f, 1f).SetEase(Ease.OutSine);
	}

	public void HideInterface()
	{
		TopInterface.DOAnchorPosY(200f, 1f).SetRelative().SetEase(Ease.InSine);
		BottomInterface.DOAnchorPosY(-250f, 1f).SetRelative().SetEase(Ease.InSine);
		HidebtPlay();
	}

	public void HidebtPlay()
	{
		btPlayVisible = false;
		btPlay.transform.DOKill(true);
		btPlay.DOAnchorPosY(-50f, 1f).SetEase(Ease.InSine);
	}

	public void MainMenu()
	{
		LoadingScreen.LoadLevel("mainmenu");
	}

	public void Options()
	{
		Dialogs.ShowDialog(Main.main.formOptions);
	}

	public void QuitGame()
	{
		Dialogs.ShowDialog(Main.main.formQuitGame);
	}

	public void ShowReward()
	{
		Dialogs.ShowDialog(frameReward);
	}

	public void PlaySound(string _sound)
	{
		if (AnimationUtils.CanPlaySound)
		{
			MasterAudio.PlaySound(_sound);
		}
	}

	public void BuyGame()
	{
		Application.OpenURL("http://www.studio.example/shop-storm-tale");
	}
}
