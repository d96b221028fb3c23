/*
 * Drives one page of a tabbed spellbook, chosen by BookPageType, showing one spread at a time from
 * a fixed set of page objects. StartPage refreshes goal data and then redraws the visible spread.
 * NextPage and PriorPage only move the active index and redraw, and leave the bounds to the button
 * states that UpdateVisiblePages sets. Each type keeps its own page counter starting at 1: goals
 * have two spreads, trophies and levels three, and the tutorial four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public enum BookPageType
{
    Goal, 
    Tutorial, 
    Trophies, 
    Levels
}

public class BookPage : MonoBehaviour
{
    public Book Book;
    public BookTab BookTab;
    [Header("Config")]
    public BookPageType BookPageType;

    [Header("Goals")]
    public List<Goal> Goals;    
    public RectTransform GoalsPage1;
    public RectTransform GoalsPage2;
    public Button btGoalsPrior;
    public Button btGoalsNext;
    public TMPro.TextMeshProUGUI labelGoalsPageNumberLeft;
    public TMPro.TextMeshProUGUI labelGoalsPageNumberRight;
    /// <summary>
    /// Current goal spread, 1 or 2. Spread 1 is labelled pages 1 and 2, and spread 2 is labelled
    /// pages 3 and 4.
    /// </summary>
    public int GoalActivePage = 1;
    /// <summary>
    /// Count of goals whose Active() returned true on the last refresh; it gates the next button on
    /// the goal spreads.
    /// </summary>
    public int TotalActiveGoals = 0;

    [Header("Tropies")]
    public Button btTropiesPrior;
    public Button btTropiesNext;
    public TMPro.TextMeshProUGUI labelTropiesPageNumberLeft;
    public TMPro.TextMeshProUGUI labelTropiesPageNumberRight;
    public RectTransform Tropies1;
    public RectTransform Tropies2;
    public RectTransform Tropies3;
    public int TropiesActivePage = 1;

    [Header("Tutorial")]
    public Button btTutorialPrior;
    public Button btTutorialNext;
    public RectTransform TutorialPage1;
    public RectTransform TutorialPage2;
    public RectTransform TutorialPage3;
    public RectTransform TutorialPage4;
    public int TutorialActivePage = 1;

    [Header("Levels")]
    public Button btLevelsPrior;
    public Button btLevelsNext;
    public RectTransform LevelsPage1;
    public RectTransform LevelsPage2;
    public RectTransform LevelsPage3;
    public int LevelsActivePage = 1;

    void OnEnable()
    {
    }

    /// <summary>
    /// Order matters here: UpdatePagesInfo can redraw mid-loop while TotalActiveGoals is only
    /// partly counted, so the final UpdateVisiblePages uses the complete count.
    /// </summary>
    public void StartPage()
    {
        UpdatePagesInfo();
        UpdateVisiblePages();
    }

    private void UpdatePagesInfo()
    {
        switch (BookPageType)
        {
            case BookPageType.Goal:               
                // Reset on each refresh so repeated StartPage calls do not add to the count. Goals
                // that are not active are not hidden here; they keep their current active state.
                TotalActiveGoals = 0;
                foreach (var Goal in Goals)
                {
                    Goal.GetValueAndUpdate();
                    if (Goal.Active())
                    {
                        Goal.gameObject.SetActive(true);
                        TotalActiveGoals++;
                    }

                    // A goal waiting to unlock switches the book to the spread that holds it and
                    // redraws before UnlockNow runs. Tags goal1 to goal9 sit on spread 1, and any
                    // other tag, such as goal10, selects spread 2. If several goals need
                    // unlocking, the last one in the list decides the spread.
                    if (Goal.GoalSave.NeedUnlockNow)
                    {     
                        string[] GoalByLeftPage = new string [] { "goal1", "goal2", "goal3", "goal4", "goal5", "goal6", "goal7", "goal8", "goal9" };
                        GoalActivePage = GoalByLeftPage.Contains(Goal.GoalSave.Tag) ? 1 : 2;
                        UpdateVisiblePages();
                        Goal.UnlockNow();
                    }
                }
                break;

            case BookPageType.Tutorial:
                break;
        
            case BookPageType.Trophies:
                break;

            default:
                break;
        }
    }

    // Update is called once per frame
    public void Update()
    {
    }

    public void UpdateVisiblePages()
    {
        switch (BookPageType)
        {
            case BookPageType.Goal:
                // Prior works only on spread 2. Next needs spread 1 and at least 8 active goals:
                // with 7 active goals it stays disabled, and with 8 it is enabled.
                btGoalsPrior.interactable = GoalActivePage == 2;
                btGoalsNext.interactable = GoalActivePage == 1 && !(TotalActiveGoals < 8);
                if (GoalActivePage == 1)
                {
                    labelGoalsPageNumberLeft.text = "1";
                    labelGoalsPageNumberRight.text = "2";
                }
                else
                {
                    labelGoalsPageNumberLeft.text = "3";
                    labelGoalsPageNumberRight.text = "4";
                }

                GoalsPage1.gameObject.SetActive(GoalActivePage == 1);
                GoalsPage2.gameObject.SetActive(GoalActivePage == 2);
                break;

            case BookPageType.Tutorial:
                // The tutorial has four single pages with no number labels; its buttons disable at
                // page 1 and page 4.
                btTutorialPrior.interactable = TutorialActivePage > 1;
                btTutorialNext.interactable = TutorialActivePage < 4;

                TutorialPage1.gameObject.SetActive(TutorialActivePage == 1);
                TutorialPage2.gameObject.SetActive(TutorialActivePage == 2);
                TutorialPage3.gameObject.SetActive(TutorialActivePage == 3);
                TutorialPage4.gameObject.SetActive(TutorialActivePage == 4);
                break;

            case BookPageType.Trophies:
                btTropiesPrior.interactable = TropiesActivePage > 1;
                btTropiesNext.interactable = TropiesActivePage < 3;
                // Any index other than 1 or 2 falls through to the last spread's labels, 5 and 6.
                switch (TropiesActivePage)
                {
                    case 1:
                        labelTropiesPageNumberLeft.text = "1";
                        labelTropiesPageNumberRight.text = "2";
                        break;
                    case 2:
                        labelTropiesPageNumberLeft.text = "3";
                        labelTropiesPageNumberRight.text = "4";
                        break;
                    default:
                        labelTropiesPageNumberLeft.text = "5";
                        labelTropiesPageNumberRight.text = "6";
                        break;
                }

                Tropies1.gameObject.SetActive(TropiesActivePage == 1);
                Tropies2.gameObject.SetActive(TropiesActivePage == 2);
                Tropies3.gameObject.SetActive(TropiesActivePage == 3);
                break;

            case BookPageType.Levels:
                btLevelsPrior.interactable = LevelsActivePage > 1;
                btLevelsNext.interactable = LevelsActivePage < 3;

                LevelsPage1.gameObject.SetActive(LevelsActivePage == 1);
                LevelsPage2.gameObject.SetActive(LevelsActivePage == 2);
                LevelsPage3.gameObject.SetActive(LevelsActivePage == 3);
                break;


            default:
                break;
        }
    }

    /// <summary>
    /// Increments without a bound check, so staying in range depends on the next button being
    /// non-interactable on the last page. An index past the last page leaves every page object of
    /// that type inactive.
    /// </summary>
    public void NextPage()
    {
        switch (BookPageType)
        {
            case BookPageType.Tutorial:
                TutorialActivePage++;
                break;
            case BookPageType.Goal:
                GoalActivePage++;
                break;
            case BookPageType.Trophies:
                TropiesActivePage++;
                break;
            case BookPageType.Levels:
                LevelsActivePage++;
                break;
            default:
                break;
        }
        UpdateVisiblePages();
    }
    /// <summary>
    /// Works like NextPage in reverse; going below 1 would likewise hide every page of that type.
    /// </summary>
    public void PriorPage()
    {
        switch (BookPageType)
        {
            case BookPageType.Tutorial:
                TutorialActivePage--;
                break;
            case BookPageType.Goal:
                GoalActivePage--;
                break;
            case BookPageType.Trophies:
                TropiesActivePage--;
                break;
            case BookPageType.Levels:
                LevelsActivePage--;
                break;
            default:
                break;
        }

        UpdateVisiblePages();
    }

}
