/*
 * Holds the saved settings and player list, plus a snapshot that is never serialized. Backup
 * copies the screen, audio, cursor and language settings, and the current player's game mode and
 * difficulty, into the snapshot. Restore copies them back and applies them through Main.main, so it needs a
 * Backup first or it restores default values. Both need Main.main; the player's part is skipped when no
 * player is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

[Serializable]
public class BaseSaveData
{
    /// <summary>
    /// NonSerialized keeps this snapshot out of the saved data.
    /// </summary>
    [NonSerialized] private bool _CustomCursor;
    [NonSerialized] private bool _FullScreen;
    [NonSerialized] private float _SfxVolume;
    [NonSerialized] private float _MusicVolume;
    [NonSerialized] private string _GameLanguage;
    [NonSerialized] private GameMode _GameMode;
    [NonSerialized] private Difficulty _Difficulty;

    public bool CustomCursor = true;
    public bool FullScreen = true;
    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;
    public int ActivePlayerIndex = -1;
    public string GameLanguage = "";
    public bool UnlockedGame = true;
    public List<Player> playerList = new List<Player>();

    public virtual void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
        _GameLanguage = GameLanguage;
        if (Main.main.player == null) return;
        _GameMode = Main.main.player.SaveData.GameMode;
        _Difficulty = Main.main.player.SaveData.Difficulty;
    }

    public virtual bool ChangedGameMode()
    {
        return Main.main.player != null && (_GameMode != Main.main.player.SaveData.GameMode || _Difficulty != Main.main.player.SaveData.Difficulty);
    }

    public virtual void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;
        // The language is applied only when another one comes back, so an external translation
        // in use stays.
        if (GameLanguage != _GameLanguage) I2.Loc.LocalizationManager.CurrentLanguage = _GameLanguage;
        GameLanguage = _GameLanguage;
        if (Main.main.player != null)
        {
            Main.main.player.SaveData.GameMode = _GameMode;
            Main.main.player.SaveData.Difficulty = _Difficulty;
        }
        // The restored values are applied at once as well as stored, so screen, audio and cursor
        // match the settings again.
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    public bool TemPlayer(string text)
    {
        // True when any player's name equals text exactly, with case counted.
        return playerList.Any(p => p.Name == text);
    }
}
