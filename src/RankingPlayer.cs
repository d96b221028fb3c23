/*
 * Shows one row of a level's ranking table, with a name and a score driven by text animations.
 * RankingNumber picks the row, starting at 1, from the ranking of the finished level for the
 * player's game mode. Animate waits until the level-completed form allows it, hides the row,
 * waits, reloads the row data and plays the reveal. A Delay of exactly 1 marks the row as a new
 * entry.
 */
using System.Collections;
using I2.TextAnimation;
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;

public class RankingPlayer : MonoBehaviour
{
    [Header("Editor")] public TextMeshProUGUI labelName;
    public TextMeshProUGUI labelScore;
    public RectTransform RankingBase;
    public TextAnimation Name;
    public TextAnimation Score;

    [Header("Runtime")] public LevelRankingInfo LevelRankingInfo;
    /// <summary>
    /// Starts at 1, so the list index used below is RankingNumber - 1.
    /// </summary>
    public int RankingNumber = 1;

    public void Hide()
    {
        Name.StopAllAnimations(true);
        Name.PlayAnim(0);

        Score.StopAllAnimations(true);
        Score.PlayAnim(0);
    }

    public void Show(bool NewRanking = false)
    {
        Name.StopAllAnimations(true);
        // Animation 2 is used for a new ranking entry and animation 1 for an existing one; Hide
        // plays animation 0.
        Name.PlayAnim(NewRanking ? 2 : 1);
        
        Score.StopAllAnimations(true);
        Score.PlayAnim(NewRanking ? 2 : 1);
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnEnable()
    {
        // The base stays hidden until Animate reveals a new entry.
        RankingBase.gameObject.SetActive(false);
        UpdateInfo();
    }

    public void GetInfoFromPlayer()
    {
        this.LevelRankingInfo =
               Main.main.SaveData.GetLevelRanking(LevelInterface.instance.formLevelCompleted.CurrentLevel, Main.main.player.SaveData.GameMode).LevelRankingInfo[RankingNumber - 1];
    }

    void UpdateInfo()
    {
        this.labelName.text = this.LevelRankingInfo.Name;
        this.labelScore.text = this.LevelRankingInfo.Score.ToString();

        // A score of 0 marks an empty slot, so no number is shown.
        if (this.LevelRankingInfo.Score == 0)
            this.labelScore.text = "";
    }

    public void Animate(float Delay = 0f)
    {
        StartCoroutine(AnimateNow(Delay));
    }

    IEnumerator AnimateNow(float Delay = 0f)
    {
        // Polls every 0.1 seconds until the level-completed form allows the ranking to animate.
        while (!LevelInterface.instance.formLevelCompleted.CanAnimateRanking)
        {
            yield return new WaitForSeconds(0.1f);
        }

        Hide();

        // With Delay 1 the row appears 2.5 seconds after hiding; with Delay 0.5 it appears after
        // 2.0 seconds.
        yield return new WaitForSeconds(1.5f + Delay);

        if (Delay == 1f)
        {
            RankingBase.gameObject.SetActive(true);
        }

        // The data is read again at this point, so a ranking saved while waiting is shown.
        this.LevelRankingInfo =
            Main.main.SaveData.GetLevelRanking(LevelInterface.instance.formLevelCompleted.CurrentLevel, Main.main.player.SaveData.GameMode).LevelRankingInfo[RankingNumber - 1];

        UpdateInfo();
        // Only a Delay of exactly 1 shows the base, plays the highlight animation and the reveal
        // sound.
        Show(Delay == 1f);
        if (Delay == 1f)
            MasterAudio.PlaySound("sfx_reveal");
    }
}
