/*
 * A singleton game controller built on MainBase. Load reads the saved JSON into SaveData and
 * applies screen and volume settings. Save writes the JSON back out. LoadPrefabs creates the
 * dialog windows hidden under the canvas, plus the cursor. Each frame it handles cheat keys and
 * checks for new trophies.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Main : MainBase
{
    public static Main main;

    #region "Editor"

    [Header("Editor")]
    public frameNewTrophy frameNewTrophy;
    public frameDiamonds frameDiamonds;
    public Book formBook;
    public Dialog formOptions;
    public Dialog formQuitGame;
    public Dialog formExtras;
    public Dialog formGameMode;
    public Dialog formDifficulty;
    public Dialog formMoreGamesBigFish;

    public Book Book;

    #endregion


    #region "Prefab"

    [Header("Prefab")] public GameObject DiamondBonus;

    #endregion

    #region "Runtime"

    [Header("SaveData")] public SaveData SaveData;

    [Header("Runtime")] public Stopwatch Stopwatch = new Stopwatch();

    #endregion

    #region "MonoBehaviour"

    public override void Awake()
    {
        // Only the first instance forces full screen, becomes main and runs the base setup; any
        // later copy destroys its own GameObject.
        if (main == null)
        {
            Screen.fullScreen = true;
            main = this;
            base.Awake();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override void Update()
    {
        base.Update();
        if (IsCheatEnabled())
        {
            // Each key press adds 1000 to the active player's gold or diamonds, and only while
            // IsCheatEnabled returns true.
            if (Input.GetKeyDown(KeyCode.G))
                main.player.SaveData.Gold += 1000;
            if (Input.GetKeyDown(KeyCode.D))
                main.player.SaveData.Diamonds += 1000;
        }

        if (frameNewTrophy != null)
            frameNewTrophy.CheckNewTrophiesIfNeeded();
    }

    #endregion

    public const int ScorePorToken = 10;

    public override void Load()
    {
        Debug.Log("Loading Game...");
        var JsonFileContent = "";

        var JsonFileName = System.IO.Path.Combine(SaveFolder, "save.sav");
        // The save file wins; the "GameSave" PlayerPrefs key is read only when no file exists.
        if (System.IO.File.Exists(JsonFileName))
        {
            var bytestream = System.IO.File.ReadAllBytes(JsonFileName);
            JsonFileContent = Encoding.UTF8.GetString(bytestream, 0, bytestream.Length);
        }
        else
        {
            JsonFileContent = PlayerPrefs.GetString("GameSave", "");
        }

        // Empty content counts as no save at all, so the language is set up fresh.
        if (JsonFileContent != "")
        {
            // FromJsonOverwrite keeps the current value of any field the JSON leaves out, so
            // fields added later keep their defaults.
            JsonUtility.FromJsonOverwrite(JsonFileContent, SaveData);
            SetFullScreen(this.SaveData.FullScreen);
            SetMusicVolume(this.SaveData.MusicVolume);
            SetSFXVolume(this.SaveData.SfxVolume);
            // A save whose ActivePlayerIndex points at no player has no player to reset; the menu
            // picks one later.
            if (player != null)
                player.SaveData.GetTrophySave(TrophyIndex.QuickPlayer).Value = 0;
        }
        else
        {
            StartUnlockedInfo();
            ConfiguraGameLanguage();
            Debug.Log("No Previous Game Found...");
        }

        // With Config.FullGame set, the game is unlocked whatever the save held.
        if (Config.FullGame)
        {
            this.SaveData.UnlockedGame = true;
        }

        // The language is set up again unless CheckExternalTranslation returns true. With no save
        // and no external translation, ConfiguraGameLanguage runs twice.
        if (!CheckExternalTranslation())
        {
            ConfiguraGameLanguage();
        }
    }


    public override void Save()
    {
        // With no players nothing is written, so an empty profile list never replaces the file.
        if (this.SaveData.playerList.Count <= 0)
            return;
        Stopwatch.Reset();
        Stopwatch.Start();
        var saveString = JsonUtility.ToJson(main.SaveData);
        var JsonFileName = System.IO.Path.Combine(SaveFolder, "save.sav");
        var bytes = Encoding.UTF8.GetBytes(saveString);
        // Any failure to write the file sends the same JSON to the "GameSave" PlayerPrefs key
        // instead.
        try
        {
            System.IO.File.WriteAllBytes(JsonFileName, bytes);
        }
        catch
        {
            PlayerPrefs.SetString("GameSave", saveString);
        }

        Stopwatch.Stop();
        Debug.Log("Time taken Save Dat: " + Stopwatch.Elapsed);
    }

    /// <summary>
    /// Puts a new instance of the Resources prefab, taken as a Dialog, into the field passed by
    /// ref. It goes under Canvas, centred and inactive, and the time it took is logged.
    /// </summary>
    private void LoadPrefab(ref Dialog dialog, string prefab = "")
    {
        Stopwatch.Reset();
        Stopwatch.Start();
        dialog = ((GameObject)Instantiate(Resources.Load(prefab), Canvas.transform)).GetComponent<Dialog>();
        dialog.transform.localPosition = Vector3.zero;
        dialog.gameObject.SetActive(false);
        Stopwatch.Stop();
        Debug.Log(string.Format("Prefab {0} loaded in {1}", prefab, Stopwatch.Elapsed));
    }

    public override void LoadPrefabs()
    {
        base.LoadPrefabs();
        Debug.Log("Loading Prefabs....");
        LoadPrefab(ref formOptions, "Prefabs/formOptions");
        LoadPrefab(ref formQuitGame, "Prefabs/formQuitGame");
        LoadPrefab(ref formGameMode, "Prefabs/formGameMode");
        LoadPrefab(ref formDifficulty, "Prefabs/formDifficulty");
        LoadPrefab(ref formExtras, "Prefabs/formExtras");
        // The extra games dialog is loaded only when the configured publisher is BigFish.
        if (Config.Publisher==Publisher.BigFish)
            LoadPrefab(ref formMoreGamesBigFish, "Prefabs/formMoreGamesBigFish");
        Debug.Log("Starting Game Cursor...");
        // The cursor goes under CanvasCursor, and moving it to the last sibling draws it above
        // everything else in that canvas.
        this.GameCursor = ((GameObject) Instantiate(Resources.Load("Prefabs/Cursor"), CanvasCursor.transform))
            .GetComponent<GameCursor>();
        GameCursor.transform.position = Vector3.zero;
        SetCustomCursor(SaveData.CustomCursor);
        GameCursor.transform.SetAsLastSibling();
    }
}
