/*
 * Fills a TextMeshPro label every frame with one of the current player's stats, chosen by Info.
 * The localized "level" text is loaded once in Start and used as the format for the formatted
 * level.
 */
using System;
using TMPro;
using UnityEngine;

public class PlayerLabel : MonoBehaviour
{
    public PlayerLabelInfo Info;
    private TextMeshPro label;
    public string LevelText;

    // Use this for initialization
    void Start()
    {
        label = this.gameObject.GetComponent<TextMeshPro>();
        LevelText = I2.Loc.LocalizationManager.GetTranslation("level");
    }

    // Update is called once per frame
    void Update()
    {
        switch (Info)
        {
            case PlayerLabelInfo.Level:                
                label.text = Main.main.player.SaveData.Level.ToString();                
                break;

            case PlayerLabelInfo.LevelFormatted:
                // TextMeshPro's SetText replaces the {0} placeholder in the localized text with
                // the level number.
                label.SetText(LevelText, Main.main.player.SaveData.Level);
                break;

            case PlayerLabelInfo.Score:
                label.text = Main.main.player.SaveData.Score.ToString();
                break;

            case PlayerLabelInfo.Gold:
                label.text = Main.main.player.SaveData.Gold.ToString();
                break;

            default:
                // Any Info value not listed here throws on every frame.
                throw new ArgumentOutOfRangeException();
        }

    }
}
