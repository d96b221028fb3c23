/*
 * Drives one trophy card with three tiers. On enable it loads the saved state for
 * Config.TrophyNumber, sets the localized title and description, and calls UpdateTrophies to pick
 * the active tier and draw its progress, reward and claim button. A tier can be claimed once its
 * LevelNShowedDialog counter is above zero and it is not yet claimed. Claim takes the lowest such
 * tier, spawns diamonds and runs AnimateTrophy, whose completion callback redraws the card. While
 * this card is the book's first trophy, Update keeps the tutorial dialog and arrow placed relative
 * to the claim button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.TextAnimation;

public class Trophy : MonoBehaviour
{
    [Header("Editor")]
    public Image TrophyLeft;
    public Image TrophyCenter;
    public Image TrophyRight;
    public TextMeshProUGUI labelTrophyTitle;
    public TextMeshProUGUI labelTrophyDesciption;
    public TextMeshProUGUI labelProgress;
    public TextMeshProUGUI labelRewardValue;
    public TextMeshProUGUI labelCompleted;
    public Image ProgressBar;
    public Button btClaim;
    public CanvasGroup CanvasGroupRewardValue;
    public CanvasGroup CanvasGroupProgress;
    [Header("Config")]
    public TrophyConfig Config;
    [Header("Runtime")]
    public TrophySave TrophySave;
    /// <summary>
    /// Static countdown shared by all cards. Only the first-trophy card decrements it, and when it
    /// drops to zero or below, that card fades in the claim arrow and the info dialog.
    /// </summary>
    public static float FirstTrophyDialogTickCount;

    private void Awake()
    {
        // The canvas groups are taken from the parents of the reward label and the progress bar,
        // replacing any inspector value, so those parents must carry a CanvasGroup.
        CanvasGroupRewardValue = labelRewardValue.transform.parent.GetComponent<CanvasGroup>();
        CanvasGroupProgress = ProgressBar.transform.parent.GetComponent<CanvasGroup>();
        btClaim.onClick.AddListener(Claim);
        ProgressBar.fillAmount = 0;
    }
    public void OnEnable()
    {
        // The save entry is fetched again on every enable, so a reopened card reflects claims made
        // since it was last shown.
        TrophySave = Main.main.player.SaveData.GetTrophySave(Config.TrophyNumber);
        labelTrophyTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(string.Concat("trophy",Config.TrophyNumber));
        // Trophy 4 uses a separate first-time description term until its first tier is claimed.
        labelTrophyDesciption.text = (Config.TrophyNumber == 4 && !TrophySave.Level1Claimed) ? I2.Loc.LocalizationManager.GetTermTranslation("trophy4description_first") : I2.Loc.LocalizationManager.GetTermTranslation(string.Concat("trophy",Config.TrophyNumber,"description"));
        // An earlier Claim may have faded these out or disabled the button, so they are restored
        // here; a fully claimed trophy hides its reward and progress instead.
        btClaim.GetComponent<CanvasGroup>().alpha = 1;
        btClaim.interactable = true;
        CanvasGroupRewardValue.alpha = 1;
        CanvasGroupProgress.alpha = 1;
        if (TrophySave.Level3Claimed)
        {
            CanvasGroupRewardValue.alpha = 0;
            CanvasGroupProgress.alpha = 0;
        }
        // Hidden first; UpdateTrophies decides whether any tier is claimable and shows it.
        btClaim.gameObject.SetActive(false);
        UpdateTrophies();
        labelCompleted.gameObject.SetActive(TrophySave.Level3Claimed);
    }
    void Update()
    {
        if (Main.main.Book.FirstTrophy == this)
        {
            // Positions are recomputed from the claim button every frame, so the tutorial pieces
            // move with the card.
            Main.main.Book.FirstTrophyDialogBlack.transform.position = GameUtils.Translate(btClaim.transform.position, 120, 50, 0);
            Main.main.Book.FirstTrophyDialogInfo.transform.position = GameUtils.Translate(btClaim.transform.position, 220, -170, 0);
            Main.main.Book.btClainArrow.transform.position = GameUtils.Translate(btClaim.transform.position, 170, 0, 0);
            // When the info dialog sits at or below -340 anchored y, it is moved to y 150 and
            // keeps its x; for example, -340.4 rounds to -340 and triggers the move.
            if (Mathf.RoundToInt(Main.main.Book.FirstTrophyDialogInfo.GetComponent<RectTransform>().anchoredPosition.y) <= -340)
            {
                Main.main.Book.FirstTrophyDialogInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(Main.main.Book.FirstTrophyDialogInfo.GetComponent<RectTransform>().anchoredPosition.x, 150);
            }
            if (FirstTrophyDialogTickCount > 0)
            {
                FirstTrophyDialogTickCount -= Time.deltaTime;
                if (FirstTrophyDialogTickCount <= 0)
                {
                    ShowClainArrow();
                }
            }
        }
    }
    void ShowClainArrow()
    {
        Main.main.Book.btClainArrow.gameObject.SetActive(true);
        Main.main.Book.btClainArrow.DOFade(1, 1);
        Main.main.Book.FirstTrophyDialogInfo.GetComponent<CanvasGroup>().DOFade(1, 1);
    }
    void UpdateTrophies()
    {
        // When progress may not be shown, the saved value is reset to 0 for any tier that is below
        // its target and has not had its dialog. This writes to the save itself: for example,
        // Progress1 5, value 3 and no level-1 dialog gives 0.
        if (!Config.CanShowProgress)
        {
            if (TrophySave.Value < Config.Progress1 && TrophySave.Level1ShowedDialog == 0)
            {
                TrophySave.Value = 0;
            }
            if (TrophySave.Value < Config.Progress2 && TrophySave.Level2ShowedDialog == 0)
            {
                TrophySave.Value = 0;
            }
            if (TrophySave.Value < Config.Progress3 && TrophySave.Level3ShowedDialog == 0)
            {
                TrophySave.Value = 0;
            }
        }
        // Each tier condition reduces to "not claimed", so the first unclaimed tier in order 1, 2,
        // 3 drives the bar, and tier 3 stays selected once all are claimed. A tier whose dialog
        // was shown fills completely; otherwise the bar shows value over target, so Progress2 20
        // with value 5 gives 0.25.
        if (TrophySave.Value <= 0 && !ShowedAnyLevelDialog())
        {
            ProgressBar.fillAmount = 0;
        } else if (TrophySave.Value < Config.Progress1 && !TrophySave.Level1Claimed || !TrophySave.Level1Claimed)
        {
            if (TrophySave.Level1ShowedDialog > 0)
            {
                ProgressBar.fillAmount = 1;
            } else
            {
                ProgressBar.fillAmount = ((float)TrophySave.Value) / ((float)Config.Progress1);
            }
        }
        else if (TrophySave.Value < Config.Progress2 && !TrophySave.Level2Claimed || !TrophySave.Level2Claimed)
        {
            if (TrophySave.Level2ShowedDialog > 0)
            {
                ProgressBar.fillAmount = 1;
            }
            else
            {
                ProgressBar.fillAmount = ((float)TrophySave.Value) / ((float)Config.Progress2);
            }
        } else
        {
            if(TrophySave.Level3ShowedDialog > 0)
            {
                ProgressBar.fillAmount = 1;
            } else
            {
                ProgressBar.fillAmount = ((float)TrophySave.Value) / ((float)Config.Progress3);
            }
        }
        // The same active tier sets the text. The count is the value capped at the target, or the
        // full target once that tier's dialog was shown, so value 27 against 20 reads 20/20. The
        // localized description is used as a format string that receives the target.
        if (TrophySave.Value < Config.Progress1 && !TrophySave.Level1Claimed || !TrophySave.Level1Claimed)
        {
            labelProgress.SetText("{0}/{1}", (float)Mathf.Min(Config.Progress1 , (TrophySave.Level1ShowedDialog > 0 ? Config.Progress1 : TrophySave.Value)), (float)Config.Progress1);
            labelTrophyDesciption.SetText(Config.TrophyNumber == 4 ? I2.Loc.LocalizationManager.GetTermTranslation("trophy4description_first") : I2.Loc.LocalizationManager.GetTermTranslation(string.Concat("trophy",Config.TrophyNumber,"description")) , (float)Config.Progress1);
        }
        else if (TrophySave.Value < Config.Progress2 && !TrophySave.Level2Claimed || !TrophySave.Level2Claimed)
        {
            labelProgress.SetText("{0}/{1}", (float)Mathf.Min(Config.Progress2, (TrophySave.Level2ShowedDialog > 0 ? Config.Progress2 : TrophySave.Value)), (float)Config.Progress2);
            labelTrophyDesciption.SetText(I2.Loc.LocalizationManager.GetTermTranslation(string.Concat("trophy",Config.TrophyNumber,"description")) , (float)Config.Progress2);
        }
        else 
        {
            labelProgress.SetText("{0}/{1}", (float)Mathf.Min(Config.Progress3, (TrophySave.Level3ShowedDialog > 0 ? Config.Progress3 : TrophySave.Value)), (float)Config.Progress3);
            labelTrophyDesciption.SetText(I2.Loc.LocalizationManager.GetTermTranslation(string.Concat("trophy",Config.TrophyNumber,"description")) , (float)Config.Progress3);
        }
        // Shows the diamonds of the first unclaimed tier, or tier 3's once all are claimed;
        // <sprite=1> adds a TextMesh Pro sprite after the number.
        if (!TrophySave.Level1Claimed)
        {
            labelRewardValue.text = "+" + Config.Reward1 + "<sprite=1>";
        }else
        if (!TrophySave.Level2Claimed)
        {
            labelRewardValue.text = "+" + Config.Reward2 + "<sprite=1>";
        }else
        {
            labelRewardValue.text = "+" + Config.Reward3 + "<sprite=1>";
        }
        // Shown when any tier has had its dialog but is not yet claimed, which is the same rule
        // Claim uses to pick a tier.
        btClaim.gameObject.SetActive((TrophySave.Level1ShowedDialog > 0 && !TrophySave.Level1Claimed) || (TrophySave.Level2ShowedDialog > 0 && !TrophySave.Level2Claimed) || ( TrophySave.Level3ShowedDialog > 0 && !TrophySave.Level3Claimed));
        // Each claimed tier reveals its own image: tier 1 on the left, tier 2 on the right, tier 3
        // in the center.
        TrophyLeft.gameObject.SetActive(TrophySave.Level1Claimed);
        TrophyRight.gameObject.SetActive(TrophySave.Level2Claimed);
        TrophyCenter.gameObject.SetActive(TrophySave.Level3Claimed);
    }
    bool ShowedAnyLevelDialog()
    {
        // A counter above zero is treated as that tier's dialog having been shown.
        return TrophySave.Level1ShowedDialog > 0 || TrophySave.Level2ShowedDialog > 0 || TrophySave.Level3ShowedDialog > 0;
    }
    public void Claim()
    {
        Main.main.Book.HideClainArrow();
        // The button is disabled at once, so no second click reaches Claim while the animation
        // runs.
        btClaim.interactable = false;
        frameDiamonds.instance.Show();

        labelTrophyDesciption.GetComponent<TextAnimation>().PlayAnim(1);
        if (CanvasGroupProgress.gameObject.activeSelf)
        {
            CanvasGroupProgress.DOFade(0, 1);
        }

        // Only the lowest claimable tier is claimed per call, and the flag is set before the
        // animation so the redraw at its end sees the new state.
        if(TrophySave.Level1ShowedDialog > 0 && !TrophySave.Level1Claimed)
        {
            TrophySave.Level1Claimed = true;
            DiamondBonus.SpawnBook(CanvasGroupRewardValue.transform.position, Config.Reward1);
            AnimateTrophy(TrophyLeft);
        } else if (TrophySave.Level2ShowedDialog > 0 && !TrophySave.Level2Claimed)
        {
            TrophySave.Level2Claimed = true;
            DiamondBonus.SpawnBook(CanvasGroupRewardValue.transform.position, Config.Reward2);
            AnimateTrophy(TrophyRight);
        } else if (TrophySave.Level3ShowedDialog > 0 && !TrophySave.Level3Claimed)
        {
            TrophySave.Level3Claimed = true;
            DiamondBonus.SpawnBook(CanvasGroupRewardValue.transform.position, Config.Reward3);
            AnimateTrophy(TrophyCenter);
        }
        // The button and reward vanish at once. If tiers remain, the reward bounces back in after
        // a 4-second delay, and the diamond frame is kept for 6 seconds, which is that delay plus
        // 2.
        btClaim.GetComponent<CanvasGroup>().DOFade(0, 0.25f);
        CanvasGroupRewardValue.alpha = 0;
        if (!TrophySave.Level3Claimed)
        {
            frameDiamonds.instance.HideTickCount = 4 + 2;
            CanvasGroupRewardValue.DOFade(1, 1).SetDelay(4).SetEase(Ease.OutBounce);
            if (CanvasGroupProgress.gameObject.activeSelf)
            {
                CanvasGroupProgress.DOFade(1, 2).SetDelay(4);
            }
        }
        // The button returns only if a later tier is claimable by the rule UpdateTrophies shows it
        // by: its dialog was shown and it is not claimed. For example, tier 2's dialog shown and
        // tier 1 just claimed make it fade back in and become clickable after 4 seconds.
        if (TrophySave.Level2ShowedDialog > 0 && !TrophySave.Level2Claimed || TrophySave.Level3ShowedDialog > 0 && !TrophySave.Level3Claimed)
        {
            btClaim.GetComponent<CanvasGroup>().DOFade(1, 1).OnComplete(() => { btClaim.interactable = true;} ).SetDelay(4);
        }
        
        
    }
    void AnimateTrophy(Image trophy)
    {
        trophy.gameObject.SetActive(true);
        // The trophy jumps 1000 units outward on its own side (left when x is below 0). It then
        // tweens back to its original spot over 2 seconds while spinning four full turns;
        // FastBeyond360 lets the rotation pass 360 degrees.
        trophy.transform.Translate(((trophy.transform.position.x < 0) ? -1000 : 1000), 0, 0);
        trophy.transform.DOMove(GameUtils.Translate(trophy.transform.position, (trophy.transform.position.x < 0) ? 1000 : -1000, 0, 0) , 2).SetEase(Ease.OutSine);
        trophy.transform.DOLocalRotate(new Vector3(0, 0, ((trophy.transform.position.x < 0) ? 360 * 4 : -360 * 4)), 2, RotateMode.FastBeyond360)
                .OnComplete(() => 
                {
                    // When the spin ends: the sound plays, the card is redrawn for the new claim
                    // state and the description animation restarts. After the third tier, the
                    // completed label appears.
                    MasterAudio.PlaySound("sfx_get_trophy");
                    UpdateTrophies();
                    labelTrophyDesciption.GetComponent<TextAnimation>().StopAllAnimations();
                    labelTrophyDesciption.GetComponent<TextAnimation>().PlayAnim(0);
                    if (TrophySave.Level3Claimed)
                    {
                        labelCompleted.gameObject.SetActive(true);
                        labelCompleted.GetComponent<TextAnimation>().StopAllAnimations();
                        labelCompleted.GetComponent<TextAnimation>().PlayAnim(0);
                    }
                }); 
    }

    
}
