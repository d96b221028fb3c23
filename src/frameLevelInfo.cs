/*
 * Shows a popup with one level's stats and fades it in near a given position. Show compares the
 * level number with the player's unlocked level to pick one of three frames, then fills the level,
 * time, moves, score and ranking labels from the LevelInfo it stores. Hide only deactivates the
 * object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class frameLevelInfo : MonoBehaviour
{

    [Header("Editor")]

    public RectTransform framePlay;
    public RectTransform frameLocked;
    public RectTransform frameReplay;

    public TextMeshProUGUI labelLevel1;
    public TextMeshProUGUI labelLevel2;
    public TextMeshProUGUI labelLevel3;

    public TextMeshProUGUI labelTime;
    public TextMeshProUGUI labelMoves;
    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelRanking;


    [Header("Runtime")]
    public LevelInfo LevelInfo;

    void Start()
    {

    }

    void Update()
    {

    }
    public void Show(LevelInfo _LevelInfo, Vector3 _position)
    {
        LevelInfo = _LevelInfo;

        // With UnlockedLevel 5, level 5 shows the play frame, level 3 the replay frame and level 7
        // the locked frame, so exactly one of the three is active.
        framePlay.gameObject.SetActive(_LevelInfo.Level == Main.main.player.SaveData.UnlockedLevel);
        frameReplay.gameObject.SetActive(_LevelInfo.Level < Main.main.player.SaveData.UnlockedLevel);
        frameLocked.gameObject.SetActive(_LevelInfo.Level > Main.main.player.SaveData.UnlockedLevel);

        // The translated "level" term is used as the SetText format string, with the level number
        // as its argument.
        labelLevel1.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level"), LevelInfo.Level);
        labelLevel2.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level"), LevelInfo.Level);
        labelLevel3.SetText(I2.Loc.LocalizationManager.GetTermTranslation("level"), LevelInfo.Level);

        labelTime.text = GameUtils.SecondsToTimeTextWithOutLabels(_LevelInfo.Time);
        labelMoves.text = _LevelInfo.Movements.ToString();
        labelScore.text = _LevelInfo.Score.ToString();
        labelRanking.text = _LevelInfo.CurrentPlayerRanking(LevelInfo.Level);

        gameObject.SetActive(true);

        // Alpha is reset to zero first so that every Show fades in from transparent, even if the
        // popup was already visible.
        GetComponent<CanvasGroup>().alpha = 0;
        GetComponent<CanvasGroup>().DOFade(1, 0.25f);

        transform.position = GameUtils.Translate(_position, 0, 0, -30);

    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

}
