/*
 * Tracks the level's power-up buttons and, while one is selected, works out which tokens it would
 * hit under the mouse. Update runs every frame. It empties TokensAfetados when no power-up is
 * active, and rebuilds the list only when the hovered token from Board changes, using a rule for
 * each power-up kind. Other scripts reach the buttons through the static instance set in Awake.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LevelPowerUpBar : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it always points at the most recently awakened bar; PowerUpUnlocked.Show
    /// reads it to find button positions.
    /// </summary>
    public static LevelPowerUpBar instance;
    public LevelPowerUp ActivePowerUp;
    public Token TokenEmFoco;
    public CanvasGroup Help;
    public TextMeshProUGUI HelpDescription;
    /// <summary>
    /// The tokens the active power-up would affect on the hovered token. It is rebuilt from empty
    /// on each hover change.
    /// </summary>
    public List<Token> TokensAfetados = new List<Token>();
    public List<LevelPowerUp> LevelPowerUpList = new List<LevelPowerUp>();

    /// <summary>
    /// Linear scan that returns the first entry whose PowerUp matches, or null when none does.
    /// </summary>
    public LevelPowerUp getLevelPowerUp(LevelPowerUps _PowerUp) {
        foreach (LevelPowerUp item in LevelPowerUpList) {
            if (item.PowerUp == _PowerUp) {
                return item;
            }
        }
        return null;
    }

    private void Awake() {
        instance = this;
    }

    void Start() {

    }

    void Update() {
        // With nothing selected, the list is emptied every frame, so a deselected power-up leaves
        // no affected tokens behind.
        if (!ActivePowerUp) {
            TokensAfetados.Clear();
        }

        // With cheats enabled, pressing U marks every listed power-up's save entry as unlocked and
        // shows its button.
        if (Main.main.IsCheatEnabled() && Input.GetKeyDown(KeyCode.U)) {
            foreach (LevelPowerUp powerUp in LevelPowerUpList) {
                powerUp.PowerUpSave.Unlocked = true;
                powerUp.gameObject.SetActive(true);
            }
        }

        // Recomputes only when the hovered token differs from the last one seen. TokenEmFoco is
        // updated only while a power-up is active.
        if (Board.board.TokenMouseOver != TokenEmFoco && ActivePowerUp) {
            TokensAfetados.Clear();
            TokenEmFoco = Board.board.TokenMouseOver;
            if (TokenEmFoco) {
                switch (ActivePowerUp.PowerUp) {
                    case LevelPowerUps.Sword:
                        // Sword hits just the hovered token, and only when it is a plain Token
                        // type with PresoPattern 0.
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None) {
                            TokensAfetados.Add(TokenEmFoco);
                        }
                        break;
                    case LevelPowerUps.Club:
                        // Club leaves the hit rule to the token itself.
                        if (TokenEmFoco.AfetadoPeloClub()) {
                            TokensAfetados.Add(TokenEmFoco);
                        }
                        break;
                    case LevelPowerUps.Lightning:
                        if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None) {
                            // Lightning gathers every plain token with the same TokenID on tabs
                            // that are neither invisible nor locked. The seed is whole seconds of
                            // Time.time, so hovers within the same second get the same order. The
                            // hovered token is appended only if the scan did not already add it.
                            foreach (BoardTab tab in Board.board.Tabs) {
                                if (!tab.IsInvisibleOrLocked() && tab.Token != null && tab.Token.TokenID == TokenEmFoco.TokenID && tab.Token.Info.TipoToken == TipoToken.Token) {
                                    TokensAfetados.Add(tab.Token);
                                }
                            }
                            GameUtils.Shuffle(TokensAfetados, new System.Random((int)Time.time));
                            if (!TokensAfetados.Contains(TokenEmFoco)) {
                                TokensAfetados.Add(TokenEmFoco);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same first-match scan as getLevelPowerUp; returns null when the power-up has no button in
    /// the list.
    /// </summary>
    public LevelPowerUp GetPowerUp(LevelPowerUps powerup) {
        foreach (LevelPowerUp candidate in LevelPowerUpList) {
            if (candidate.PowerUp == powerup) {
                return candidate;
            }
        }
        return null;
    }
}

/// <summary>
/// One leaderboard row; LevelRanking in Save.cs holds six of these per level and mode.
/// </summary>
[System.Serializable]
public class LevelRankingInfo {
    public string Name;
    public int Score;
    public int PlayerIndex = -1;
}
