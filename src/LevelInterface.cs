/*
 * Drives the level HUD from FixedUpdate. Each physics tick it refreshes the moves, time and score
 * readouts from Board.board, advances two help timers, asks CheckHelp for a tutorial hint, and
 * ends play with a no-moves or time-over dialog once the board has settled. Start plays the intro,
 * and LevelStartCompleted is the only place that sets Playing and CanShowHelp, so hints and
 * end-of-level checks wait for the intro fade-out. Each hint is keyed by a tag that
 * CheckNeedShowHelp records in SaveData.Help the first time it fires. While a hint is open its
 * target pieces sit on the UIGlobal layer, and the hint's callback moves them back to Board.
 * OnEnable and OnDisable bracket the level by snapshotting and then restoring the gold balance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Timers;
using TMPro;
using System.Linq;
using ToJ;
using UnityEngine.SceneManagement;
using I2.TextAnimation;
using DG.Tweening;

public class LevelInterface : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake and set back to null in OnDisable, so other code reading it after the
	/// level screen is disabled gets null.
	/// </summary>
	public static LevelInterface instance;

    public Camera CameraInterface;
    public Camera CameraBackground;

    [Header("Editor")]
    public formLevelCompleted formLevelCompleted;
    public Dialog formMenu;
    public Dialog formQuitLevel;
    public Dialog formNoMovesLeft;
    public Dialog formTimeOver;
    public formBuyPowerUp formBuyPowerUp;
    public formHelp formHelp;
    public Dialog formHelpBonusPowerup;
    public ArrowHelp ArrowHelp;
    public RectTransform HelpMask;
    public PowerUpUnlocked formPowerUpUnlocked;
    public GameObject MovesInterface;
    public TextMeshProUGUI LevelStartText;
    public CanvasGroup LevelStartCanvasGroup;
    public DarkTonic.MasterAudio.DynamicSoundGroupCreator SoundGroudCreator;

    [Header("Config")]

    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelCoin;
    public AnimatedValue labelScore;

    public TextMeshProUGUI MovementsLeftLabel;
    public TextMeshProUGUI TimeLeftLabel;

    public RectTransform PanelMovements;
    public Image MovementsLeftInfinity;

    public RectTransform LeftBarLayout;

    public TextMeshProUGUI labelNoValidMoves;

    public HintArrow HintArrow;
    public Animator HintArrowPowerUp;

    /// <summary>
    /// Countdown in seconds before the one-time bonus power-up hint. Any value at or below zero,
    /// such as the default -1, leaves the countdown off. Example: set to 3, it loses fixedDeltaTime
    /// on each eligible tick, and on the tick it drops below zero formHelpBonusPowerup is shown
    /// once.
    /// </summary>
    public float TemBonusPowerUp = -1;
    /// <summary>
    /// While true, OnDisable writes GoldOnLevelStart back into the save and undoes every gold
    /// change made during the level. It must be false before the screen is disabled for earned or
    /// spent gold to persist.
    /// </summary>
    public bool NeedResetGold = true;

    [Header("Runtime")]
    public bool Playing;
    /// <summary>
    /// Seconds of play counted only while no modal is open and hints are allowed; CheckHelp waits
    /// until it passes 1.
    /// </summary>
    public float PlayingTickCount;
    /// <summary>
    /// Seconds since the last hint opened, counted on the same clock as PlayingTickCount.
    /// CheckNeedShowHelp resets it to 0, and every hint needs it above 2.
    /// </summary>
    public float LastHelpTickCount;
    /// <summary>
    /// False during the intro. While it is false, neither timer advances and neither CheckHelp nor
    /// the bonus countdown runs.
    /// </summary>
    bool CanShowHelp = false;
    public RectTransform CanvasFront;
    /// <summary>
    /// When set, FixedUpdate moves the help mask to this token's world position every tick.
    /// </summary>
    Token HelpMaskToFollow;

    [Header("Status")]
    public int GoldOnLevelStart = 0;


    public void Awake()
    {
        instance = this;
        // Seeding with 2 means the two-second gap between hints is already almost met, so the
        // first hint is held back only by PlayingTickCount.
        LastHelpTickCount = 2;
    }

    public void OnEnable()
    {
        // The snapshot is retaken every time the component is enabled, so a disable and re-enable
        // moves the restore point to the balance at that moment.
        GoldOnLevelStart = Main.main.player.SaveData.Gold;

    }

    public void OnDisable()
    {

        // Because the restore and save run here, leaving the level any way (restart, map or main
        // menu) rolls the balance back. Example: 500 at start and 620 after pickups saves 500,
        // unless NeedResetGold was turned off first.
        if (NeedResetGold)
        {
            Main.main.player.SaveData.Gold = GoldOnLevelStart;
            Main.main.Save();
        }

        // Clearing the static reference means code that reaches for the instance after teardown
        // sees null instead of a disabled screen.
        instance = null;
    }

	public void FixedUpdate(){

        // Both help timers stand still while any dialog is open or during the intro, so time spent
        // reading a hint or a menu does not count toward the next hint.
        if(Dialogs.Modals.Count == 0 && CanShowHelp)
        {
            PlayingTickCount += Time.fixedDeltaTime;
            LastHelpTickCount += Time.fixedDeltaTime;
        }

        // Unity's bool conversion on a Token is false for both null and a destroyed object, so a
        // removed target simply stops being followed.
        if (HelpMaskToFollow)
        {
            HelpMask.transform.position = HelpMaskToFollow.transform.position;
        }

        // CheckHelp can open a dialog and reset LastHelpTickCount, so the bonus check below tests
        // the same gates again instead of relying on the outer test.
        if (Board.board.isPlaying() && CanShowHelp)
        {
            CheckHelp();

            // The bonus countdown only runs in the same windows that allow a normal hint, so a
            // hint that was just shown pauses it for two seconds of unpaused play.
            if (Board.board.isPlaying() && Main.main.player.SaveData.ShowHelp && Dialogs.Modals.Count == 0 && PlayingTickCount > 1 && LastHelpTickCount > 2 && TemBonusPowerUp > 0)
            {
                TemBonusPowerUp -= Time.fixedDeltaTime;
                // The tag is recorded before the dialog opens, so the bonus hint appears at most
                // once per save even if TemBonusPowerUp is set positive again.
                if(TemBonusPowerUp < 0 && !Main.main.player.SaveData.Help.Contains("Bonus_PoweUp"))
                {
                    Main.main.player.SaveData.Help.Add("Bonus_PoweUp");
                    Dialogs.ShowDialog(formHelpBonusPowerup);
                }
            }
        }

        // The moves panel appears in Challenge and Relaxed modes, but its number appears only in
        // Challenge; Relaxed shows the infinity image, switched on below, instead.
        MovementsLeftLabel.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge || Main.main.player.SaveData.GameMode == GameMode.gmRelaxed);
        MovementsLeftLabel.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);
        // Remaining moves are the limit minus the moves made, for example 20 - 7 shows 13. The
        // text is written in every mode, even when hidden.
        MovementsLeftLabel.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();

        TimeLeftLabel.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmTimed);
        // Remaining time is rounded to whole seconds and clamped to 0..999999 before formatting.
        // Example: 90 - 12.6 gives 77.4, shown as 77. Once play time passes the limit the label
        // stays at 0 rather than going negative.
        TimeLeftLabel.text = GameUtils.SecondsToTimeTextWithOutLabels(Mathf.Clamp(Mathf.RoundToInt(Board.board.Info.TimeLimit - Board.board.Statistics.TimePlaying),0,999999));

        MovementsLeftInfinity.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmRelaxed);

        // The live score is pushed every tick rather than on score events.
        labelScore.SetValue(Board.board.Statistics.Score);

        // End-of-level checks run only after the intro, with no dialog open and the board status
        // at bsPlaying.
        if (Playing && Dialogs.Modals.Count == 0 && Board.board.Status == BoardStatus.bsPlaying)
        {
            {
                // The board must also have gone more than a second without a move or a spawn, and
                // EstaTudoRealmenteParado() must return true. This stops a cascade that is still
                // falling from raising the dialog early.
                if (!Board.board.HasMovementsAvailable() && Board.board.LastMovementTickCount > 1 && Board.board.EstaTudoRealmenteParado() && Board.board.LastSpawnTickCount > 1)
                {
                    // Playing is cleared before the dialog opens, so later ticks skip this block
                    // and the dialog is not reopened.
                    Playing = false;
                    Dialogs.ShowDialog(formNoMovesLeft);
                }

                // Uses the same settle conditions as the no-moves case, but is triggered by
                // HasTimeLeft() returning false.
                if (!Board.board.HasTimeLeft() && Board.board.LastMovementTickCount > 1 && Board.board.EstaTudoRealmenteParado() && Board.board.LastSpawnTickCount > 1)
                {
                    Playing = false;
                    Dialogs.ShowDialog(formTimeOver);
                }
            }
        }

    }

	public void Start(){

        labelLevel.text = Main.main.player.SaveData.Level.ToString();
        // The localized levelstart term acts as a TextMeshPro format string, with the current
        // level number as its argument.
        LevelStartText.SetText(I2.Loc.LocalizationManager.GetTermTranslation("levelstart"), Main.main.player.SaveData.Level);

        // Hints stay off until LevelStartCompleted runs at the end of the intro.
        CanShowHelp = false;

        // The intro group is made active but fully transparent, then after a one-second delay
        // fades to full opacity over half a second.
        LevelStartCanvasGroup.gameObject.SetActive(true);
        LevelStartCanvasGroup.alpha = 0;

        LevelStartCanvasGroup.DOFade(1, 0.5f).SetDelay(1f);

        // At the same one-second mark the level text is activated and its TextAnimation is played.
        this.DelayedEvent(1, () => {
            LevelStartText.gameObject.SetActive(true);
            LevelStartText.GetComponent<TextAnimation>().PlayAnim();
        });

        // One manual call fills in the labels and panel visibility before the first physics tick,
        // so the HUD does not show its editor values for a frame.
        FixedUpdate();

    }

    /// <summary>
    /// Fades the intro out over half a second and enables Playing and CanShowHelp only in the
    /// completion callback, so play checks and hints start once the overlay is gone.
    /// </summary>
    public void LevelStartCompleted(SE_Animation anim)
    {
        LevelStartCanvasGroup.DOFade(0, 0.5f).OnComplete(() => {
            LevelStartCanvasGroup.gameObject.SetActive(false);
            Playing = true;
            CanShowHelp = true;
            LevelStartText.gameObject.SetActive(false);
        });
    }

    public void Hide()
    {

    }

    public void Show()
    {
        FadeIn();
    }

    void FadeIn()
    {
        // The level text is activated only inside the callback handed to Board.board.FadeIn.
        Board.board.FadeIn(() => {
            LevelStartText.gameObject.SetActive(true);
        });
    }

    public void RestartLevel()
    {
        // Stops Master Audio from removing these dynamic sound groups when the scene changes, so
        // the groups survive the reload that follows.
        SoundGroudCreator.removeGroupsOnSceneChange = false;
        Board.board.FadeOut();
        // Reloading the level scene disables this component, so OnDisable's gold restore applies
        // to a restart as well. Past level 20 a demo build goes to the demo screen instead.
        LoadingScreen.LoadLevel(Main.main.Config.Demo && Main.main.player.SaveData.Level > 20 ? "demo" : "level");
    }

    public void BackToMap()
    {
        // Open modals are closed first so the quit confirmation stands alone. The scene load is
        // passed to formQuitLevel.Show as a callback and runs only when that dialog invokes it.
        Dialogs.CloseModals();
        formQuitLevel.Show(() => {
            LoadingScreen.LoadLevel("village");
        });
    }

	public void Menu(){
        Dialogs.ShowDialog(formMenu);
	}

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void Map(){
        // Same flow as BackToMap, loading the village scene.
        Dialogs.CloseModals();
        formQuitLevel.Show(() => {
			LoadingScreen.LoadLevel("village");
		});
	}

	public void MainMenu(){
        // Same confirmation flow, but the callback loads the main menu scene.
        Dialogs.CloseModals();
        formQuitLevel.Show(() => {
			LoadingScreen.LoadLevel("mainmenu");
		});
	}

    /// <summary>
    /// Called every physics tick once hints are allowed, and offers at most one hint per call. It
    /// requires active play, no modal, more than 1 second of play and more than 2 seconds since the
    /// last hint. Per-level checks run in order; the first one whose tag is new shows its hint and
    /// returns, and CheckUnlockedPowerups is reached only when none fires.
    /// </summary>
    public void CheckHelp()
    {
        if (Board.board.isPlaying() && Dialogs.Modals.Count == 0 && PlayingTickCount > 1 && LastHelpTickCount > 2)
        {
            // With help turned off, all level hints are skipped, but CheckUnlockedPowerups below
            // still runs and still records its tags.
            if (Main.main.player.SaveData.ShowHelp)
            {
                //Level 1
                if (Main.main.player.SaveData.Level == 1)
                {

                    //1ª Jogada
                    if (CheckNeedShowHelp(new string[] { "showtutorial" }, 0, 0, () => {
                        HideArrowHelp();
                        HideHelpMask();
                    }, true))
                    {
                        // The opening hint is the only one passed FirstHelp = true, so formHelp
                        // shows its yes/no buttons for it. The mask and arrow stay up until the
                        // callback hides them.
                        ShowHelpMask(new Vector2(478,340), new Vector2(200, 200));
                        ShowArrowHelp(new Vector3(470, 160, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                        return;
                    }

                    // X and Y (190, 51 here) go to formHelp.Show along with the tags. The callback
                    // returns formHelp.HelpTokens and their sprites to the Board layer.
                    if (CheckNeedShowHelp(new string[] { "help_swapmode" }, 190, 51, () => {
                        HideHelpMask();
                        foreach (Token e in formHelp.HelpTokens)
                        {
                            e.gameObject.layer = LayerMask.NameToLayer("Board");
                            e.tokenSprite.gameObject.layer = LayerMask.NameToLayer("Board");
                        }
                    }))
                    {
                        ShowHelpMask(new Vector2(-320, 75), new Vector2(300, 200));
                        // Flags the board for the swap-mode hint and asks it to display a hint
                        // move under the mask.
                        Board.board.ShowingHelpSwapMode = true;
                        Board.board.ShowHint();
                        return;
                    }

                    if (CheckNeedShowHelp(new string[] { "help_goldnugget" }, 40, 100, () =>
                    {
                        foreach (Token e in Board.board.TokenList.Where(t => t.Info.TipoToken == TipoToken.EarthGoldNugget))
                        {
                            e.gameObject.layer = LayerMask.NameToLayer("Board");
                            foreach (Transform ef in e.transform.GetComponentsInChildren<Transform>())
                            {
                                ef.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }))
                    {
                        // Every gold nugget and all of its child transforms move to UIGlobal while
                        // the hint is open, with no help mask for this hint; the callback moves
                        // them back to Board.
                        foreach (Token e in Board.board.TokenList.Where(t => t.Info.TipoToken == TipoToken.EarthGoldNugget))
                        {
                            e.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            foreach (Transform ef in e.transform.GetComponentsInChildren<Transform>())
                            {
                                ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }

                    //moves, time
                    if (Board.board.Statistics.Movements >= 6 && CheckNeedShowHelp(new string[] { "help_taskbar" }, 150, 0, () => {
                        HideHelpMask();
                        HideArrowHelp();
                    }))
                    {
                        // The move count is tested before CheckNeedShowHelp because that call
                        // records the tag. The taskbar hint therefore stays available until the
                        // sixth move instead of firing at once.
                        ShowHelpMask(new Vector2(250, 352), new Vector2(665, 180));
                        ShowArrowHelp(new Vector3(300, 230, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                        return;
                    }

                }

                //Level 2
                if (Main.main.player.SaveData.Level == 2)
                {
                    if (CheckNeedShowHelp(new string[] { "help_keylock" }, -235, 80, () =>
                    {
                        foreach (Token e in Board.board.TokenList)
                        {
                            if (e.Info.TipoToken == TipoToken.Key1 || e.Info.TipoToken == TipoToken.Lock1)
                            {
                                e.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in e.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }

                            HideHelpMask();
                            HideArrowHelp();
                        }
                    }))
                    {
                        // Tokens of type Key1 or Lock1, including all child transforms, are lifted
                        // to UIGlobal for the key-and-lock hint; the callback returns them to
                        // Board.
                        foreach (Token e in Board.board.TokenList)
                        {
                            if (e.Info.TipoToken == TipoToken.Key1 || e.Info.TipoToken == TipoToken.Lock1)
                            {
                                e.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in e.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }

                        ShowHelpMask(new Vector2(306, 185), new Vector2(200, 200));
                        ShowArrowHelp(new Vector3(80, 50, 0), new Vector2(0, 90), new Vector3(0, 0, 90));

                        return;
                    }

                    // The moves and time hints share one position and both wait for four moves.
                    // The game-mode test comes before CheckNeedShowHelp, so only the tag for the
                    // current mode is recorded, and the other remains for a later play in that
                    // mode.
                    if (Board.board.Statistics.Movements >= 4)
                    { 
                        //moves
                        if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge && CheckNeedShowHelp(new string[] { "help_moves" }, 40, 0, () => {
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            ShowHelpMask(new Vector2(-338, 348), new Vector2(240, 162));
                            ShowArrowHelp(new Vector3(-318, 235, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                            return;
                        }

                        //time
                        if (Main.main.player.SaveData.GameMode == GameMode.gmTimed && CheckNeedShowHelp(new string[] { "help_time" }, 40, 0, () => {
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            ShowHelpMask(new Vector2(-338, 348), new Vector2(240, 162));
                            ShowArrowHelp(new Vector3(-318, 235, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                            return;
                        }
                    }

                }

                //Level 3
                if (Main.main.player.SaveData.Level == 3)
                {

                    //crate
                    if (CheckNeedShowHelp(new string[] { "help_crate_1" }, 70, -265, () =>
                    {
                        foreach (Token token in Board.board.TokenList.Where(t => t.Info.TipoToken == TipoToken.Box))
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("Board");
                            foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                            {
                                ef.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }

                        HideHelpMask();
                    }))
                    {
                        // Every Box token and its children are lifted to UIGlobal beside the mask;
                        // the callback returns them to Board and hides the mask.
                        ShowHelpMask(new Vector2(20, 400), new Vector2(450, 300));
                        foreach (Token token in Board.board.TokenList.Where(t => t.Info.TipoToken == TipoToken.Box))
                        {
                            token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                            {
                                ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }
                }

                //Level 4
                if (Main.main.player.SaveData.Level == 4)
                {

                    if (CheckNeedShowHelp(new string[] { "help_goldentile" }, 50, -265, () =>
                    {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.AnexadoEm.GoldTile > 0)
                            {
                                token.AnexadoEm.SpriteTokenGold.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }))
                    {
                        // On this level only the SpriteTokenGold of tokens whose
                        // AnexadoEm.GoldTile is above 0 is lifted, not the whole token, and no
                        // mask is shown.
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.AnexadoEm.GoldTile > 0)
                            {
                                token.AnexadoEm.SpriteTokenGold.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }
                }

                //Level 7
                if (Main.main.player.SaveData.Level == 7)
                {
                    if (CheckNeedShowHelp(new string[] { "help_chain_1" }, -100, 0, () => {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.PresoPattern == TabObstacle.Chain)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }
                        }
                        HideHelpMask();
                    }))
                    {
                        // Tokens whose PresoPattern is Chain are lifted with all their children;
                        // the callback puts them back and hides the mask.
                        ShowHelpMask(new Vector2(350, -10), new Vector2(450, 350));

                        //chain
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.PresoPattern == TabObstacle.Chain)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }
                        return;
                    }
                }

                //Level 10
                if (Main.main.player.SaveData.Level == 10)
                {
                    //portal
                    if (CheckNeedShowHelp(new string[] { "help_portal" }, 0, 0, () => {
                        HideHelpMask();
                        HideArrowHelp();

                        foreach (BoardTab bt in Board.board.Tabs)
                        {
                            if (bt.PortalIN > 0 || bt.PortalOUT > 0)
                            {
                                bt.PortalINSprite.gameObject.layer = LayerMask.NameToLayer("Board");
                                bt.PortalOUTSprite.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }))
                    {
                        ShowHelpMask(new Vector2(292, 300), new Vector2(300, 100));
                        ShowArrowHelp(new Vector3(-180, -280, 0), new Vector2(0, 50), new Vector3(0, 0, 90));

                        // For every tab with PortalIN or PortalOUT above 0, both portal sprites
                        // are lifted, even if only one of the two values is set.
                        foreach (BoardTab bt in Board.board.Tabs)
                        {
                            if (bt.PortalIN > 0 || bt.PortalOUT > 0)
                            {
                                bt.PortalINSprite.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                bt.PortalOUTSprite.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }
                }

                //Level 12
                if (Main.main.player.SaveData.Level == 12)
                {

                    if (CheckNeedShowHelp(new string[] { "help_chest" }, 0, 150, () =>
                    {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.LevelItem)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }
                        }

                        HideHelpMask();
                    }))
                    {
                        ShowHelpMask(new Vector2(0, -200), new Vector2(250, 250));
                        // LevelItem tokens and their children are lifted beside a 250 by 250 mask;
                        // the callback returns them to Board.
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.LevelItem)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }
                        return;
                    }
                }

                //Level 19
                if (Main.main.player.SaveData.Level == 19)
                {
                    //Stone
                    if (CheckNeedShowHelp(new string[] { "help_stone_1" }, -320, 0, () => {
                        HideHelpMask();

                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.Rock)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }
                        }
                    }))
                    {
                        // A tall 400 by 700 mask is used with every Rock token lifted; the
                        // callback hides the mask and returns the rocks to Board.
                        ShowHelpMask(new Vector2(340, -50), new Vector2(400, 700));

                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.Rock)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }
                        return;
                    }
                }

                //Level 25
                if (Main.main.player.SaveData.Level == 25)
                {
                    //Ice
                    if (CheckNeedShowHelp(new string[] { "help_ice_1" }, 50, -145, () => {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.PresoPattern == TabObstacle.Ice && token.transform.position.y > 0)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }
                        }
                    }))
                    {
                        // Only ice-held tokens whose world y position is above 0 are lifted, and
                        // the callback applies the same filter when returning them.
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.PresoPattern == TabObstacle.Ice && token.transform.position.y > 0)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }
                        return;
                    }
                }

                //Level 32
                if (Main.main.player.SaveData.Level == 32)
                {
                    if (CheckNeedShowHelp(new string[] { "help_grass_1" }, 250, -195, () => {
                        foreach (BoardTab bt in Board.board.Tabs)
                        {
                            if (bt.Grass)
                            {
                                bt.SpriteTokenGoldCover.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }))
                    {
                        // Only the SpriteTokenGoldCover of tabs flagged Grass is lifted, not the
                        // tokens on them.
                        foreach (BoardTab bt in Board.board.Tabs)
                        {
                            if (bt.Grass)
                            {
                                bt.SpriteTokenGoldCover.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }
                }

                //Level 42
                if (Main.main.player.SaveData.Level == 42)
                {
                    //Lava Stone
                    if (CheckNeedShowHelp(new string[] { "help_lavastone_1" }, 50, 150, () => {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.StoneLava)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("Board");
                                }
                            }
                        }
                    }))
                    {
                        foreach (Token token in Board.board.TokenList)
                        {
                            if (token.Info.TipoToken == TipoToken.StoneLava)
                            {
                                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
                                {
                                    ef.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                }
                            }
                        }
                        return;
                    }
                }

                //level 60
                if (Main.main.player.SaveData.Level == 60)
                {
                    //metal
                    if (CheckNeedShowHelp(new string[] { "help_metal_1" }, 0, 175, () => {
                        foreach (BoardTab tab in Board.board.Tabs)
                        {
                            // Tabs are checked for a token first, since not every tab holds one;
                            // only tokenSprite changes layer, not the whole token.
                            if (tab.Token && tab.Token.Info.TipoToken == TipoToken.Metal)
                            {
                                tab.Token.tokenSprite.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }
                    }))
                    {
                        foreach (BoardTab tab in Board.board.Tabs)
                        {
                            // Lifting is limited to Metal tokens at Linha 5 or above, while the
                            // callback returns the sprite of every Metal token to Board.
                            if (tab.Token && tab.Token.Info.TipoToken == TipoToken.Metal && tab.Linha >= 5)
                            {
                                tab.Token.tokenSprite.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                            }
                        }
                        return;
                    }
                }

            }
            // Reached when level hints are turned off or when no level hint fired on this call.
            CheckUnlockedPowerups();
        }
    }

    /// <summary>
    /// Checks Sword, Club, Whirlwind and Lightning in that order, matched to LevelPowerUpList slots
    /// 0 to 3. The first power-up that is unlocked and has a new tag gets its hint and returns
    /// true, so at most one fires per call. The tag is recorded and ShowUnlock runs even with help
    /// off. The grant of at least one charge sits in the callback passed to formHelp.Show, which
    /// CheckNeedShowHelp calls only when ShowHelp is on.
    /// </summary>
    bool CheckUnlockedPowerups()
    {
        // The Unlocked test comes first so a locked power-up does not use up its tag.
        if (Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Unlocked && CheckNeedShowHelp(new string[] { "help_sword" }, 50, 0, () => {
            HideArrowHelp();
            HideHelpMask();
            Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Qtde = Math.Max(Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Qtde, 1);
        }))
        {

            if (Main.main.player.SaveData.ShowHelp)
            {
                // The mask is centred on the slot's transform position at 300 by 300. The arrow is
                // placed at that position after Translate(100, 0, 0), with no rotation beyond the
                // 180-degree flip ShowArrowHelp adds.
                ShowHelpMask(LevelPowerUpBar.instance.LevelPowerUpList[0].transform.position, new Vector2(300, 300));
                ShowArrowHelp(LevelPowerUpBar.instance.LevelPowerUpList[0].transform.position.Translate(100, 0, 0), new Vector2(50, 0), new Vector3(0, 0, 0));
            }

            LevelPowerUpBar.instance.LevelPowerUpList[0].ShowUnlock();
            return true;
        }

        if (Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Unlocked && CheckNeedShowHelp(new string[] { "help_club" }, 50, 0, () => {
            HideArrowHelp();
            HideHelpMask();
            Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Qtde = Math.Max(Main.main.player.GetPowerUpSave(LevelPowerUps.Club).Qtde, 1);
        }))
        {

            if (Main.main.player.SaveData.ShowHelp)
            {
                ShowHelpMask(LevelPowerUpBar.instance.LevelPowerUpList[1].transform.position, new Vector2(300, 300));
                ShowArrowHelp(LevelPowerUpBar.instance.LevelPowerUpList[1].transform.position.Translate(100, 0, 0), new Vector2(50, 0), new Vector3(0, 0, 0));
            }

            LevelPowerUpBar.instance.LevelPowerUpList[1].ShowUnlock();
            return true;
        }

        if (Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlocked && CheckNeedShowHelp(new string[] { "help_whirlwind" }, 50, 0, () => {
            HideArrowHelp();
            HideHelpMask();
            Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Qtde = Math.Max(Main.main.player.GetPowerUpSave(LevelPowerUps.Whirlwind).Qtde, 1);
        }))
        {

            if (Main.main.player.SaveData.ShowHelp)
            {
                ShowHelpMask(LevelPowerUpBar.instance.LevelPowerUpList[2].transform.position, new Vector2(300, 300));
                ShowArrowHelp(LevelPowerUpBar.instance.LevelPowerUpList[2].transform.position.Translate(100, 0, 0), new Vector2(50, 0), new Vector3(0, 0, 0));
            }

            LevelPowerUpBar.instance.LevelPowerUpList[2].ShowUnlock();
            return true;
        }

        if (Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Unlocked && CheckNeedShowHelp(new string[] { "help_lightning" }, 50, 0, () => {
            HideArrowHelp();
            HideHelpMask();
            Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Qtde = Math.Max(Main.main.player.GetPowerUpSave(LevelPowerUps.Lightning).Qtde, 1);
        }))
        {

            if (Main.main.player.SaveData.ShowHelp)
            {
                ShowHelpMask(LevelPowerUpBar.instance.LevelPowerUpList[3].transform.position, new Vector2(300, 300));
                ShowArrowHelp(LevelPowerUpBar.instance.LevelPowerUpList[3].transform.position.Translate(100, 0, 0), new Vector2(50, 0), new Vector3(0, 0, 0));
            }

            LevelPowerUpBar.instance.LevelPowerUpList[3].ShowUnlock();
            return true;
        }

        return false;
    }

    void ShowArrowHelp(Vector3 _Pos, Vector2 _OffSet, Vector3 _Rotation)
    {
        // Adds 180 degrees to the z rotation before passing it on, so a caller's -90 becomes 90
        // and a caller's 0 becomes 180.
        ArrowHelp.Show(_Pos, _OffSet, _Rotation + new Vector3(0, 0, 180));
    }

    void HideArrowHelp()
    {
        // Shrinks the arrow linearly to zero scale over 0.1 seconds and deactivates it only when
        // that tween completes.
        ArrowHelp.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            ArrowHelp.gameObject.SetActive(false);
        });
    }

    void HideHelpMask()
    {
        // The mask is briefly reactivated, moved to y = -2000 and has masking turned off at once,
        // then is deactivated after half a second. The true flag makes that delay ignore
        // Time.timeScale.
        HelpMask.gameObject.SetActive(true);
        HelpMask.transform.position = new Vector3(0,-2000,0);
        HelpMask.GetComponent<ToJ.Mask>().IsMaskingEnabled = false;
        DOVirtual.DelayedCall(0.5f, () => { HelpMask.gameObject.SetActive(false); }, true);
    }

    public void ShowHelpMask(Vector2 _Pos, Vector2 _Size)
    {
        HelpMask.gameObject.SetActive(true);
        // Position and size are set in anchored RectTransform units, not world space, and masking
        // is switched back on.
        HelpMask.anchoredPosition = _Pos;
        HelpMask.sizeDelta = _Size;
        HelpMask.GetComponent<ToJ.Mask>().IsMaskingEnabled = true;
    }

    /// <summary>
    /// Only Tags[0] is tested and recorded, while the whole array goes to formHelp.Show, so an
    /// empty array throws. It returns true the first time a tag is seen, even with help off, so
    /// callers stop looking for hints on that call. Example: the first call with help_chest adds
    /// the tag and returns true; every later call returns false.
    /// </summary>
    public bool CheckNeedShowHelp(string[] Tags, float X, float Y, Action onComplete, bool FirstHelp = false)
    {
        if (!Main.main.player.SaveData.Help.Contains(Tags[0]))
        {
            // The tag is saved before anything is shown, so a hint cannot fire twice even if its
            // dialog never appears.
            Main.main.player.SaveData.Help.Add(Tags[0]);
            if (Main.main.player.SaveData.ShowHelp)
            {
                // FirstHelp swaps formHelp's own Button for its btYesNo buttons.
                formHelp.GetComponent<Button>().enabled = !FirstHelp;
                formHelp.btYesNo.gameObject.SetActive(FirstHelp);
                formHelp.Show(Tags, X, Y, onComplete);
                // Resetting this restarts the two-second gap before another hint can open.
                LastHelpTickCount = 0;
                BoardCamera.instance.AcabaZoom();
            }
            return true;
        }
        return false;
    } 

    /// <summary>
    /// Returns every token and all of its child transforms to the Board layer, covering any token a
    /// hint left on UIGlobal.
    /// </summary>
    public void RemoveAllFromFrontLayer()
    {
        foreach (Token token in Board.board.TokenList)
        {
            token.gameObject.layer = LayerMask.NameToLayer("Board");
            foreach (Transform ef in token.transform.GetComponentsInChildren<Transform>())
            {
                ef.gameObject.layer = LayerMask.NameToLayer("Board");
            }
        }
    }

    public void ShowBook()
    {
        // The page index is reset before Show, so the book always opens on its first page.
        Main.main.player.SaveData.ActiveBookPageIndex = 0;
        Main.main.formBook.Show();
    }

    public void ShakeLabelGold()
    {
        // DOKill(true) completes any running tween on the label first, so a repeated call starts
        // from the finished scale instead of stacking on a half-done shake.
        labelCoin.transform.DOKill(true);
        // Two yoyo loops stretch the label's y scale to 1.2 and back, each leg taking 0.3 seconds.
        labelCoin.transform.DOScale(new Vector3(1,1.2f,1), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBounce);
    }

}
