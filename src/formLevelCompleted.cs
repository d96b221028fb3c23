/*
 * Shows the results of a finished level and updates saved progress before animating the numbers.
 * OnEnable captures CurrentLevel and the stored ranking for the current mode, starts DoTheMagic
 * and resets the labels. DoTheMagic marks the level done, advances Level, keeps the best moves and
 * time, adds the mode bonus, updates the ranking through CheckNewRanking and saves. After that it
 * counts up score, time, moves and bonuses, then fills up to four objective slots through
 * CheckObjective. Turbo divides the waits and speeds up most counters, and Update raises it to 5
 * while any key is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using I2.TextAnimation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class formLevelCompleted : MonoBehaviour
{
    #region Editor

    [Header("Config")]
    
    public GameObject btContinue;
    public List<RankingPlayer> RankingPlayerList = new List<RankingPlayer>();
    [Header("Editor")]
    public List<RankingPlayer> LevelRankings = new List<RankingPlayer>();

    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelTitle;
    public float Turbo = 1.4f;
    public TextMeshProUGUI lbMovements;
    public TextMeshProUGUI lbRemainingMovements;
    public TextMeshProUGUI lbRemainingTime;
    public TextMeshProUGUI lbRemainingMovementsScoreBonus;
    public TextMeshProUGUI lbRemainingTimeScoreBonus;
    public TextMeshProUGUI lbTime;
    public TextMeshProUGUI labelScoreRanking;
    #endregion

    #region Runtime

    [Header("Runtime")]
    
    public ObjectiveCompleted[] Objectives;

    public float ScoreAnim;
    public int ScoreMovesBonus;
    public int ScoreTimeBonus;
    public LevelRanking LevelRanking;
    public bool CanAnimateRanking;
    public int CurrentLevel;

    #endregion

    #region Mono
    void Start()
    {
        Turbo = 1.4f;
    }

    void OnEnable()
    {
        CurrentLevel = Main.main.player.SaveData.Level;

        LevelRanking = Main.main.SaveData.GetLevelRanking(CurrentLevel , Main.main.player.SaveData.GameMode);

        // Trophy 14 rises only when this level was not yet marked Completed.
        if (!Main.main.player.SaveData.LevelInfo(CurrentLevel).Completed) Main.main.player.SaveData.GetTrophySave(14).Value += 1;
        
        CanAnimateRanking = false;
        StartCoroutine("DoTheMagic", 0.5f);
        // TMP SetText places CurrentLevel into the {0} placeholder of the translated text.
        labelTitle.SetText(LocalizationManager.GetTranslation("levelcompleted"), CurrentLevel);
        lbRemainingMovements.text = "0";
        lbRemainingTime.text = "00:00";
        lbMovements.text = "0";
        lbTime.text = "0:00";
        labelScore.text = "0";

        // Any mode other than these three throws, so each new GameMode value needs a case here.
        switch (Main.main.player.SaveData.GameMode)
        {
            case GameMode.gmRelaxed:
                labelScoreRanking.text = "<color=white>" + LocalizationManager.GetTranslation("scoreranking") + "</color> - " +
                                         LocalizationManager.GetTranslation("relaxed");
                break;
            case GameMode.gmChallenge:
                labelScoreRanking.text = "<color=white>" + LocalizationManager.GetTranslation("scoreranking") + "</color> - " +
                                         LocalizationManager.GetTranslation("challenge");
                break;
            case GameMode.gmTimed:
                labelScoreRanking.text = "<color=white>" + LocalizationManager.GetTranslation("scoreranking") + "</color> - " +
                                         LocalizationManager.GetTranslation("timed");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

     #endregion

    #region Main Methods

    public IEnumerator DoTheMagic()
    {
        MasterAudio.PlaySound("sfx-frame-show");

        // Fetched by CurrentLevel, before Level is incremented below.
        LevelInfo _LevelInfo = Main.main.player.SaveData.LevelInfo(CurrentLevel);
        bool WasCompleted = _LevelInfo.Completed;

        LevelInterface.instance.NeedResetGold = false;
        
        // Save Database
        Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).SetCompleted(Main.main.player.SaveData.Difficulty);
        // Level moves on to the next level, and UnlockedLevel only ever grows to match it.
        Main.main.player.SaveData.Level += 1;
        if (Main.main.player.SaveData.Level > Main.main.player.SaveData.UnlockedLevel)
        {
            Main.main.player.SaveData.UnlockedLevel = Main.main.player.SaveData.Level;
        }

        // Keeps the lowest move count; zero or less means there is no record yet. Stored 25 and
        // now 18 gives 18, while now 30 keeps 25. Time below follows the same rule.
        if (_LevelInfo.Movements <= 0 || _LevelInfo.Movements > Board.board.Statistics.MovementsOnLevelCompleted)
        {
            _LevelInfo.Movements = Board.board.Statistics.MovementsOnLevelCompleted;
        }
        if (_LevelInfo.Time <= 0 || _LevelInfo.Time > Board.board.Statistics.TimeOnLevelCompleted)
        {
            _LevelInfo.Time = Board.board.Statistics.TimeOnLevelCompleted;
        }
        // Score is replaced by this run's score rather than compared with the old one.
        _LevelInfo.Score = Board.board.Statistics.Score;
        // Bonuses apply only when no extra moves or time were bought. Challenge with 7 moves left adds 7 ×
        // 500 = 3500, and Timed with 40 seconds left adds 40 × 50 = 2000. The total is written
        // back to the board statistics so that the ranking and the counters use it.
        if (Board.board.Statistics.BoughtExtraMoves == false && Board.board.Statistics.BoughtExtraTime == false)
        {
            if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge)
            {
                ScoreMovesBonus = Board.board.Statistics.MovementsLeftOnLevelCompleted * 500;
            }
            if (Main.main.player.SaveData.GameMode == GameMode.gmTimed)
            {
                ScoreTimeBonus = Board.board.Statistics.TimeLeftOnLevelCompleted * 50;
            }
            _LevelInfo.Score += ScoreTimeBonus;
            _LevelInfo.Score += ScoreMovesBonus;
            Board.board.Statistics.Score = _LevelInfo.Score;
        }
        // Runs after the bonus is added, so the ranking compares the total score.
        CheckNewRanking();

        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmChallenge);
        lbRemainingTime.transform.parent.gameObject.SetActive(Main.main.player.SaveData.GameMode == GameMode.gmTimed);

        // Button Visibility
        btContinue.GetComponent<CanvasGroup>().alpha = 0f;
        btContinue.GetComponent<Button>().interactable = false;

        // Saving happens before the first wait, so the stored progress never depends on the
        // animations finishing.
        Main.main.Save();
        
        // With Turbo 1.4 this waits about 1.43 s, and with 5 it waits 0.4 s. Each wait reads Turbo
        // when it is reached, so a key press only shortens the later waits.
        yield return new WaitForSeconds(2f / Turbo);

        float ScoreAnim = 0f;

        // Counts from 0 to the score without bonuses over about one second, because this loop does
        // not use Turbo. A score of 12000 with a 3500 bonus counts from 0 to 8500.
        while (ScoreAnim < 1f)
        {
            ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0f, 1f);
            labelScore.text = Mathf.RoundToInt(((Board.board.Statistics.Score - ScoreTimeBonus - ScoreMovesBonus)) * ScoreAnim).ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        yield return new WaitForSeconds(0.3f / Turbo);

        float LevelTime = 0f;
        while (LevelTime < 1f)
        {
            // Runs for about 1/Turbo seconds. The label shows only the Minutes part and two-digit
            // Seconds, so 125.6 s gives "2:05".
            LevelTime = Mathf.Clamp(LevelTime + Time.deltaTime * Turbo, 0f, 1f);
            TimeSpan result = TimeSpan.FromSeconds(Board.board.Statistics.TimePlaying * LevelTime);
            lbTime.text = String.Format("{0}:{1:D2}", result.Minutes, result.Seconds);
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }

        yield return new WaitForSeconds(0.3f / Turbo);

        float Movements = 0f;
        while (Movements < 1f)
        {
            Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0f, 1f);
            // The last frame shows the exact count instead of the rounded product.
            lbMovements.text = Movements < 1f ? Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * Movements).ToString() : Board.board.Statistics.MovementsOnLevelCompleted.ToString();
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return null;
        }


        if (Main.main.player.SaveData.GameMode == GameMode.gmChallenge)
        {
            Movements = 0f;
            while (Movements < 1f)
            {
                Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0f, 1f);
                lbRemainingMovements.text = Movements < 1f ? Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * Movements).ToString() : Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString();
                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }

            // Shows the bonus label, then counts the score from the total minus the bonus up to
            // the total. For example, 12000 with a 3500 bonus counts from 8500 to 12000.
            if (Board.board.Statistics.BoughtExtraMoves == false)
            {
                lbRemainingMovementsScoreBonus.text = "+" + ScoreMovesBonus;
                lbRemainingMovementsScoreBonus.gameObject.SetActive(true);
                lbRemainingMovementsScoreBonus.GetComponent<TextAnimation>().StopAllAnimations();
                lbRemainingMovementsScoreBonus.GetComponent<TextAnimation>().PlayAnim(0);
                MasterAudio.PlaySound("sfx-use-power");
                yield return new WaitForSeconds(1.5f);

                ScoreAnim = 0f;
                while (ScoreAnim < 1f)
                {
                    ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0f, 1f);
                    labelScore.text = Mathf.RoundToInt((Board.board.Statistics.Score - ScoreMovesBonus) + (ScoreMovesBonus * ScoreAnim)).ToString();
                    MasterAudio.PlaySound("sfx-results-number-increase");
                    yield return null;
                }
            }
        }

        if (Main.main.player.SaveData.GameMode == GameMode.gmTimed)
        {

            Movements = 0f;
            while (Movements < 1f)
            {
                Movements = Mathf.Clamp(Movements + Time.deltaTime * Turbo, 0f, 1f);

                // The cast to int truncates the partial seconds on the frames in between.
                lbRemainingTime.text = Movements < 1f ? GameUtils.SecondsToTimeTextWithOutLabels((int)(Board.board.Statistics.TimeLeftOnLevelCompleted * Movements)) : 
                    GameUtils.SecondsToTimeTextWithOutLabels(Board.board.Statistics.TimeLeftOnLevelCompleted);

                MasterAudio.PlaySound("sfx-results-number-increase");
                yield return null;
            }

            // Same reveal as the moves bonus, but it counts in ScoreTimeBonus and is gated on
            // BoughtExtraTime.
            if (Board.board.Statistics.BoughtExtraTime == false)
            {
                lbRemainingTimeScoreBonus.text = "+" + ScoreTimeBonus;
                lbRemainingTimeScoreBonus.gameObject.SetActive(true);
                lbRemainingTimeScoreBonus.GetComponent<TextAnimation>().StopAllAnimations();
                lbRemainingTimeScoreBonus.GetComponent<TextAnimation>().PlayAnim(0);
                MasterAudio.PlaySound("sfx-use-power");
                yield return new WaitForSeconds(1.5f);

                ScoreAnim = 0f;
                while (ScoreAnim < 1f)
                {
                    ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0f, 1f);
                    labelScore.text = Mathf.RoundToInt((Board.board.Statistics.Score - ScoreTimeBonus) + (ScoreTimeBonus * ScoreAnim)).ToString();
                    MasterAudio.PlaySound("sfx-results-number-increase");
                    yield return null;
                }
            }
        }
       
        CanAnimateRanking = true;
        // Bonus labels that are still visible switch from animation 0, played on reveal, to
        // animation 1.
        if (lbRemainingMovementsScoreBonus.gameObject.activeSelf)
        {
            lbRemainingMovementsScoreBonus.GetComponent<TextAnimation>().StopAllAnimations();
            lbRemainingMovementsScoreBonus.GetComponent<TextAnimation>().PlayAnim(1);
        }
        if (lbRemainingTimeScoreBonus.gameObject.activeSelf)
        {
            lbRemainingTimeScoreBonus.GetComponent<TextAnimation>().StopAllAnimations();
            lbRemainingTimeScoreBonus.GetComponent<TextAnimation>().PlayAnim(1);
        }

        // The first objective appears after 0.5/Turbo, and each shown objective adds 0.3/Turbo. At
        // Turbo 1.4 that gives about 0.36, 0.57 and 0.79 s.
        float ObjectiveDelay = 0.5f / Turbo;
        int ObjectiveIndex = 0;
        // A level completed before this clear lists only its chest objective, if it has one;
        // otherwise every level item is checked.
        if (WasCompleted)
        {
            if (LevelObjectives.instance.ChestObjective)
            {
                CheckObjective(ref ObjectiveIndex, ref ObjectiveDelay, LevelObjectives.instance.ChestObjective.ObjectiveItem);
            }
        }
        else
        {
            // Go Objectives
            foreach (BoardLevelItem _levelItem in Board.board.LevelItems.Items)
            {
                CheckObjective(ref ObjectiveIndex , ref ObjectiveDelay , _levelItem);
            }
        }

        // This call order fixes the slot order. Each entry with Qtde above zero takes the next
        // slot.
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.EarthGoldNugget);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.GoldTile);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Token1);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Token2);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Token3);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Token4);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Token5);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Metal);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Rock);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Chain);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Earth);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Box);
        CheckObjective(ref ObjectiveIndex ,ref ObjectiveDelay , Board.board.Objectives.Ice);
        // END Objective

        // End
        btContinue.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        btContinue.GetComponent<Button>().interactable = true;
        // Hides the unused slots from the next index up to 4; nothing is hidden once four slots
        // are filled.
        for(; ObjectiveIndex < 4; ObjectiveIndex++)
        {
            Objectives[ObjectiveIndex].Hide();
        }

        MasterAudio.PlaySound("sfx-levelcompleted-goals");
        // Waits until the last objective's delay plus 1.5/Turbo before the bonus labels are
        // hidden.
        yield return new WaitForSeconds(ObjectiveDelay + (1.5f / Turbo));
        lbRemainingTimeScoreBonus.gameObject.SetActive(false);
        lbRemainingMovementsScoreBonus.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Refreshes the LevelRankings entries, then finds the first row whose score is less than or
    /// equal to the run's score, so a tie ranks above the older entry. The new entry is inserted
    /// there and index 6 is dropped, which assumes six rows. For example, [900,800,700,600,500,400]
    /// with 750 becomes [900,800,750,700,600,500], with i = 2. Rows below the new one animate with
    /// 0 and the new row with 1. Only the first match counts, and a score below every row changes
    /// nothing.
    /// </summary>
    private void CheckNewRanking()
    {
        foreach (RankingPlayer _RankingPlayer in LevelRankings)
        {
            _RankingPlayer.GetInfoFromPlayer();
        }
        for (int i = 0; i < LevelRanking.LevelRankingInfo.Length; i++)
        {
            LevelRankingInfo PosRanking = LevelRanking.LevelRankingInfo[i];
            if (Board.board.Statistics.Score >= PosRanking.Score)
            {
                LevelRankingInfo NewRaking = new LevelRankingInfo();
                NewRaking.Name = Main.main.player.Name;
                NewRaking.Score = Board.board.Statistics.Score;
                NewRaking.PlayerIndex = Main.main.SaveData.ActivePlayerIndex;

                List<LevelRankingInfo> TempList = LevelRanking.LevelRankingInfo.ToList();
                TempList.Insert(i, NewRaking);
                TempList.RemoveRange(6, 1);
                LevelRanking.LevelRankingInfo = TempList.ToArray();
                for (int j = 5; j >= (i + 1); j--)
                {
                    RankingPlayerList[j].Animate(0f);
                }

                Main.main.SaveData.SetLevelRanking(this.LevelRanking, CurrentLevel, Main.main.player.SaveData.GameMode);
                RankingPlayerList[i].Animate(1f);
                Main.main.player.UpdateTopLevels();
                return;
            }
        }
    }
    
    /// <summary>
    /// Fills a slot only when Qtde is above zero. A closed chest is shown with the opened-chest
    /// sprite, and a fixed 100 is passed where the BoardObjective overload passes Gold().
    /// </summary>
    private void CheckObjective(ref int ObjectiveIndex , ref float Delay , BoardLevelItem boardLevelItem)
    {
        if (boardLevelItem.Qtde > 0)
        {
            Objectives[ObjectiveIndex].Show( boardLevelItem.Item == "chest_closed" ? Board.board.getTokenSprite("chest_opened") : Board.board.getTokenSprite(boardLevelItem.Item), Delay, boardLevelItem.Qtde, 100 , boardLevelItem.Item);
            Delay = Delay + 0.3f / Turbo;
            ObjectiveIndex = ObjectiveIndex + 1;
        }
    }
    private void CheckObjective(ref int ObjectiveIndex , ref float Delay , BoardObjective _objective)
    {
        if (_objective.Qtde > 0)
        {
            Objectives[ObjectiveIndex].Show( _objective.LevelObjective.ObjectiveSprite.sprite , Delay, _objective.Qtde, _objective.Gold() , "");
            Delay = Delay + 0.3f / Turbo;
            ObjectiveIndex = ObjectiveIndex + 1;
        }
    }

    /// <summary>
    /// Once a key is held, Turbo stays at 5 for the rest of the animation; Start sets it to 1.4.
    /// </summary>
    private void Update()
    {
        if (Input.anyKey)
        {
            Turbo = 5f;
        }
    }

    #endregion

    #region Extra Methods


    #endregion

}
