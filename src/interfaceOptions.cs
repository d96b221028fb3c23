/*
 * Options dialog for game mode, difficulty, help, hints, volume, cursor, fullscreen and language.
 * OnEnable loads the controls from the global and per-player save data, then takes a SaveData
 * backup. Volume, cursor, fullscreen and language take effect at once, while mode and difficulty
 * are only written in Ok. Cancel restores the backup. Ok saves and closes the dialog, and reloads
 * the "level" scene if the game mode changed while it is open.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class interfaceOptions : MonoBehaviour
{
    public Slider SFXVolume;
    public Slider MusicVolume;

    [Header("Buttons")]
    public Toggle cbCustomCursor;
    public Toggle cbFullScreen;
    public Toggle cbShowHelp;
    public Toggle cbShowHint;
    public Toggle cbChallenge;
    public Toggle cbTimed;
    public Toggle cbRelaxed;
    public Toggle cbExpert;
    public Toggle cbCasual;
    [Header("Language")]
    public List<Sprite> SpriteFlags = new List<Sprite>();
    public List<Toggle> LanguageToggles = new List<Toggle>();
    public Image btFlag;
    public RectTransform LanguageGameObject;

    /// <summary>
    /// Cursor and fullscreen toggles are hidden on mobile platforms. OnEnable still sets them,
    /// because hiding does not clear the references.
    /// </summary>
    public void Awake()
    {
        cbCustomCursor.gameObject.SetActive(!Application.isMobilePlatform);
        cbFullScreen.gameObject.SetActive(!Application.isMobilePlatform);
    }

    /// <summary>
    /// Always false.
    /// </summary>
    public static bool IsWindowsMobile
    {
        get
        {
            return false;
        }
    }

    void Start()
    {

    }

    private void OnEnable()
    {

        // Unity's bool conversion is false for an unassigned or destroyed toggle, so these
        // assignments are skipped in that case.
        if (cbCustomCursor)
        {
            cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
        }
        if (cbFullScreen)
        {
            cbFullScreen.isOn = Main.main.SaveData.FullScreen;
        }

        // Help, hint, mode and difficulty toggles are only loaded when a player is active.
        if (Main.main.player != null)
        {
            cbShowHelp.isOn = Main.main.player.SaveData.ShowHelp;
            cbShowHint.isOn = Main.main.player.SaveData.ShowHint;

            // Each toggle is on only when the saved value matches it, so at most one mode toggle and
            // at most one difficulty toggle start on.
            cbChallenge.isOn = Main.main.player.SaveData.GameMode == GameMode.gmChallenge;
            cbTimed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmTimed;
            cbRelaxed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmRelaxed;
            cbExpert.isOn = Main.main.player.SaveData.Difficulty == Difficulty.Expert;
            cbCasual.isOn = Main.main.player.SaveData.Difficulty == Difficulty.Casual;
        }

        SFXVolume.value = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;

        UpdateFlagSprite();

        // The backup is taken after the controls are loaded, each time the screen opens. Cancel
        // restores it, undoing changes written to SaveData while the screen was open, such as
        // GameLanguage.
        if (!Underneath) Main.main.SaveData.Backup();
    }

    /// <summary>
    /// The options beneath a dialog opened from them (the game-mode dialog), else null: that dialog
    /// keeps the options' backup, so their Cancel undoes everything changed since they opened.
    /// </summary>
    interfaceOptions Underneath
    {
        get
        {
            Dialog options = Dialogs.Modals.Find(modal => modal && modal != GetComponent<Dialog>() && modal.GetComponent<interfaceOptions>());
            return options ? options.GetComponent<interfaceOptions>() : null;
        }
    }
    /// <summary>
    /// Matches by substring, and the first match wins. For example, "Portuguese (Brazil)" contains
    /// "Portuguese" and gets the "Brazil" sprite. Any language not listed, English included, falls
    /// through to "Usa".
    /// </summary>
    public void UpdateFlagSprite()
    {
        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
        {
            btFlag.sprite = getFlagSprite("Brazil");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("French"))
        {
            btFlag.sprite = getFlagSprite("France");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            btFlag.sprite = getFlagSprite("Germany");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Italian"))
        {
            btFlag.sprite = getFlagSprite("Italy");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
        {
            btFlag.sprite = getFlagSprite("Netherlands");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Japanese"))
        {
            btFlag.sprite = getFlagSprite("Japan");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            btFlag.sprite = getFlagSprite("Russia");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
        {
            btFlag.sprite = getFlagSprite("Spain");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            btFlag.sprite = getFlagSprite("Poland");
        }
        else if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            btFlag.sprite = getFlagSprite("Czech-Republic");
        }
        else
        {
            btFlag.sprite = getFlagSprite("Usa");
        }
    }

    /// <summary>
    /// Linear search by sprite asset name. When no name matches it returns null, and the flag image
    /// is left with no sprite.
    /// </summary>
    Sprite getFlagSprite(string sprite)
    {
        foreach (Sprite item in SpriteFlags)
        {
            if (item.name == sprite)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Toggle callbacks. Help and hint write straight into the active player's data, while cursor,
    /// fullscreen and volume go to Main.main at once.
    /// </summary>
    public void ShowHelp(bool _value)
    {
        Main.main.player.SaveData.ShowHelp = _value;
    }
    public void ShowHint(bool _value)
    {
        Main.main.player.SaveData.ShowHint = _value;
    }
    public void CustomCursor(bool _value)
    {
        Main.main.SetCustomCursor(_value);
    }

    public void FullScreen(bool _value)
    {
        Main.main.SetFullScreen(_value);
    }

    public void SetSFXVolume(float _Volume)
    {
        Main.main.SetSFXVolume(_Volume);
    }
    public void SetMusicVolume(float _Volume)
    {
        Main.main.SetMusicVolume(_Volume);
    }
    void Update()
    {

    }

    /// <summary>
    /// The toggles are checked in order, so if several are on the last one wins: Relaxed over Timed
    /// over Challenge, and Casual over Expert. If none is on, or no player is active, the saved
    /// value stays unchanged.
    /// </summary>
    public void Ok()
    {
        if (cbChallenge.isOn && Main.main.player != null)
        {
            Main.main.player.SaveData.GameMode = GameMode.gmChallenge;
        }
        if (cbTimed.isOn && Main.main.player != null)
        {
            Main.main.player.SaveData.GameMode = GameMode.gmTimed;
        }
        if (cbRelaxed.isOn && Main.main.player != null)
        {
            Main.main.player.SaveData.GameMode = GameMode.gmRelaxed;
        }
        if (cbExpert.isOn && Main.main.player != null)
        {
            Main.main.player.SaveData.Difficulty = Difficulty.Expert;
        }
        if (cbCasual.isOn && Main.main.player != null)
        {
            Main.main.player.SaveData.Difficulty = Difficulty.Casual;
        }

        Main.main.Save();
        Dialogs.CloseDialog(GetComponent<Dialog>());

        // The level is reloaded only when SaveData reports a changed game mode and the active
        // scene is named "level".
        if (Main.main.SaveData.ChangedGameMode())
        {
            if (SceneManager.GetActiveScene().name == "level")
            {
                // UI input is blocked for 1 s, the same length as the delay before the modals
                // close and the level reloads.
                Main.main.SetBlockedUiTickCount(1f);
                DOVirtual.DelayedCall(1f, () =>
                {
                    Dialogs.CloseModals();
                    LoadingScreen.LoadLevel(Main.main.Config.Demo && Main.main.player.SaveData.Level > 20 ? "demo" : "level");
                });
            }
        }

        // The options dialog that opened this game-mode dialog shows the mode saved here, so its Ok
        // saves it.
        interfaceOptions underneath = Underneath;
        if (underneath && Main.main.player != null)
        {
            underneath.cbChallenge.isOn = Main.main.player.SaveData.GameMode == GameMode.gmChallenge;
            underneath.cbTimed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmTimed;
            underneath.cbRelaxed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmRelaxed;
        }
    }
    /// <summary>
    /// Discards changes by restoring the backup taken in OnEnable, then closes without saving. The
    /// game-mode dialog has nothing to restore, as it writes only in Ok.
    /// </summary>
    public void Cancel()
    {
        if (!Underneath) Main.main.SaveData.Restore();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    #region LANGUAGE

    /// <summary>
    /// Toggles also call this when switched off, so only the newly selected language is applied.
    /// CurrentLanguage is set only when it differs. The save data and flag are always updated. The
    /// handlers below all follow this pattern.
    /// </summary>
    public void Portuguese(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
        }
        Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";
        UpdateFlagSprite();
    }
    public void English(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "English (United States)")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";
        }
        Main.main.SaveData.GameLanguage = "English (United States)";
        UpdateFlagSprite();
    }


    public void German(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "German")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "German";
        }
        Main.main.SaveData.GameLanguage = "German";
        UpdateFlagSprite();
    }
    public void Italian(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Italian")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Italian";
        }
        Main.main.SaveData.GameLanguage = "Italian";
        UpdateFlagSprite();
    }
    public void Japanese(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Japanese")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Japanese";
        }
        Main.main.SaveData.GameLanguage = "Japanese";
        UpdateFlagSprite();
    }

    public void French(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "French")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "French";
        }
        Main.main.SaveData.GameLanguage = "French";
        UpdateFlagSprite();
    }

    public void Dutch(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Dutch")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Dutch";
        }
        Main.main.SaveData.GameLanguage = "Dutch";
        UpdateFlagSprite();
    }
    public void Russian(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Russian")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Russian";
        }
        Main.main.SaveData.GameLanguage = "Russian";
        UpdateFlagSprite();
    }
    public void Polish(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Polish")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Polish";
        }
        Main.main.SaveData.GameLanguage = "Polish";
        UpdateFlagSprite();
    }

    public void Spanish(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Spanish")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
        }
        Main.main.SaveData.GameLanguage = "Spanish";
        UpdateFlagSprite();
    }

    public void Czech(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Czech")
        {
            I2.Loc.LocalizationManager.CurrentLanguage = "Czech";
        }
        Main.main.SaveData.GameLanguage = "Czech";
        UpdateFlagSprite();
    }
    /// <summary>
    /// Opens the language panel by scaling it up from zero. Its Image stays disabled until the grow
    /// tween completes.
    /// </summary>
    public void Language()
    {
        LanguageGameObject.GetComponent<Image>().enabled = false;
        LanguageGameObject.transform.localScale = new Vector3(0, 0, 1);
        LanguageGameObject.gameObject.SetActive(true);

        LanguageGameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            LanguageGameObject.GetComponent<Image>().enabled = true;
        });

        // Only five languages are mapped, to indexes 0 to 4, so LanguageToggles must be ordered
        // English, Polish, German, Czech, Russian. Other languages leave every toggle unchanged.
        if (Main.main.SaveData.GameLanguage.Contains("English"))
        {
            LanguageToggles[0].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            LanguageToggles[1].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            LanguageToggles[2].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            LanguageToggles[3].isOn = true;
        }
        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            LanguageToggles[4].isOn = true;
        }

        MasterAudio.PlaySound("sfx_menu_in");
    }
    /// <summary>
    /// The Image is disabled at once, and the panel is deactivated only after the 0.5 s shrink
    /// finishes.
    /// </summary>
    public void LanguageClose()
    {
        LanguageGameObject.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            LanguageGameObject.gameObject.SetActive(false);
        });

        LanguageGameObject.GetComponent<Image>().enabled = false;

        MasterAudio.PlaySound("sfx_menu_out");
    }
    #endregion

    #region Perfomance
    /// <summary>
    /// Opens the game-mode dialog with a fade, on top of this screen.
    /// </summary>
    public void ChangeGameMode()
    {
        Dialogs.ShowDialog(Main.main.formGameMode, 0f, ShowDialogEffect.Fade);
    }

    public void FixedUpdate()
    {

    }

    #endregion

}
