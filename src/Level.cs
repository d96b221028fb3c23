/*
 * Starts a level scene: loads the saved level at the chosen difficulty, starts the board, game and
 * objectives, builds the objective widgets, marks the level played and fades in. It then updates
 * the daily streak and the count of distinct levels played in a row, both stored as trophy values
 * in save data. BackToEditor saves and leaves for the editor or village scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Static, so these survive scene reloads within one run; LevelsInARow grows only when the
    /// level differs from the last one, so replaying the same level adds nothing.
    /// </summary>
    public static int LastLevelPlayed = -1;
    public GameObject btBackToEditor;
    public static int LevelsInARow = 0;
    private void Start()
    {
        btBackToEditor.gameObject.SetActive(BoardEditor.Running);
        BoardSaveLoad.Load(Main.main.player.SaveData.Level,Main.main.player.SaveData.Difficulty == Difficulty.Expert);
        Board.board.BoardCamera.enabled = false;
        Board.board.StartBoard();
        Board.board.StartGame();
        Board.board.Objectives.Start();
        // Runs after the board and its objectives are started, since it reads their counts and
        // item tokens.
        LevelObjectives.instance.UpdateObjectives();

        Main.main.player.SaveData.LevelInfo(Main.main.player.SaveData.Level).SetPlayed(Main.main.player.SaveData.Difficulty);
        Main.main.FadeOutBlack();

        // Played exactly one day after the last recorded date: the streak grows, e.g. 3 becomes 4.
        // The same day keeps the count; a larger gap or a count below 1 resets it to 1.
        if (GameDate.DaysBetween(new GameDate(DateTime.Now.Date), Main.main.player.SaveData.LastGameDatePlayed) == 1)
        {
            Main.main.player.SaveData.DaysInARow++;
            Main.main.player.SaveData.LastGameDatePlayed = new GameDate(DateTime.Now.Date);
        }
        else
        {
            if (GameDate.DaysBetween(new GameDate(DateTime.Now.Date), Main.main.player.SaveData.LastGameDatePlayed) > 1 || Main.main.player.SaveData.DaysInARow < 1)
            {
                Main.main.player.SaveData.DaysInARow = 1;
            }

            Main.main.player.SaveData.LastGameDatePlayed = new GameDate(DateTime.Now.Date);
        }

        // The DaysInARow trophy keeps the best streak, while QuickPlayer below is overwritten with
        // the current count.
        if (Main.main.player.SaveData.DaysInARow > Main.main.player.SaveData.GetTrophySave(TrophyIndex.DaysInARow).Value)
        {
            Main.main.player.SaveData.GetTrophySave(TrophyIndex.DaysInARow).Value = Main.main.player.SaveData.DaysInARow;
        }

        if (Main.main.player.SaveData.Level != LastLevelPlayed)
        {
            LastLevelPlayed = Main.main.player.SaveData.Level;
            LevelsInARow++;
        }

        Main.main.player.SaveData.GetTrophySave(TrophyIndex.QuickPlayer).Value = LevelsInARow;
    }

    public void OnDisable()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKeyDown("n"))
            {
                Board.board.Skip();
            }

            if (Input.GetKeyDown("d"))
            {
                btBackToEditor.gameObject.SetActive(!btBackToEditor.gameObject.activeSelf);
                Main.main.BuildVersion.gameObject.SetActive(btBackToEditor.activeSelf);
            }
        }

    }

    public void BackToEditor()
    {
        if (BoardEditor.Running)
        {
            LoadingScreen.LoadLevel("editor");
        }
        else
        {
            Main.main.Save();
            // Both branches save and load the village; the first also sets Ending once the saved
            // level passes 100.
            if (Main.main.player.SaveData.Level > 100 && Main.main.player.SaveData.Ending == false)
            {
                Main.main.player.SaveData.Ending = true;
                Main.main.Save();
                LoadingScreen.LoadLevel("village");
            }
            else
            {
                Main.main.Save();
                LoadingScreen.LoadLevel("village");
            }
        }
    }
}
