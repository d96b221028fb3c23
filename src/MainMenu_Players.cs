/*
 * Lists the saved player profiles in up to five toggle slots, lets the user pick one, and opens
 * the dialogs for creating or deleting a profile. UpdatePlayerList runs on every enable and
 * rebuilds the slots from Main.main.SaveData. Toggle callbacks feed SetSelectedIndex, Ok writes
 * the choice back to ActivePlayerIndex, and Delete shows a confirmation naming the selected
 * profile. SelectedIndex is the state that links these steps.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using DarkTonic.MasterAudio;

public class MainMenu_Players : MonoBehaviour
{

    public List<Toggle> PlayersList = new List<Toggle>();
    /// <summary>
    /// -1 means nothing is selected yet; it stays -1 until a profile exists or a slot is switched
    /// on.
    /// </summary>
    public int SelectedIndex = -1;
    public Button btDelete;
    public Button btNew;
    public TextMeshProUGUI deleteplayertext;
    public Dialog dialogDeletePlayer;
    public static MainMenu_Players instance;

    public GameObject Background;
    public ToggleGroup ToggleGroup;

    void Start()
    {
        // Other scripts reach this menu through this static reference, which is only set once
        // Start has run.
        instance = this;
    }

    private void OnEnable()
    {
        UpdatePlayerList();
    }

    public void UpdatePlayerList()
    {
        // Starts from the stored active index, but the name match below overrides it when a
        // current player is set.
        if (Main.main.SaveData.playerList.Count > 0)
            this.SelectedIndex = Main.main.SaveData.ActivePlayerIndex;

        // Switching off is allowed while every toggle is cleared; otherwise the group would force
        // one slot back on.
        ToggleGroup.allowSwitchOff = true;
        foreach (var Toggle in PlayersList)
        {
            Toggle.isOn = false;
        }

        int Count = 1;
        int i = 0;
        foreach (Player Player in Main.main.SaveData.playerList)
        {
            Transform ToogleObj;
            // Profile i always goes into slot i, so the slot index equals the index in playerList.
            ToogleObj = PlayersList[i].transform;

            if (ToogleObj)
            {
                ToogleObj.transform.Find("ButtonLabel").GetComponent<TextMeshProUGUI>().text = " " + Player.Name + " ";
                if (Main.main.player != null)
                {
                    // The slot is matched by name rather than by index, so two profiles with the
                    // same name would both match and the last one would win.
                    if (Player.Name == Main.main.player.Name)
                    {
                        ToogleObj.GetComponent<Toggle>().isOn = true;
                        SelectedIndex = i;
                    }
                    else
                    {
                        ToogleObj.GetComponent<Toggle>().isOn = false;
                    }
                }
                ToogleObj.gameObject.GetComponent<Toggle>().interactable = true;
                ToogleObj.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
                Count++;
            }
            i++;
        }
        
        // Count is one more than the number of filled slots; with 3 profiles it reaches 4, so
        // slots 4 and 5 (indices 3 and 4) are hidden, disabled and cleared.
        for (; Count <= 5; Count++)
        {
            PlayersList[Count - 1].transform.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
            PlayersList[Count - 1].transform.gameObject.GetComponent<Toggle>().interactable = false;
            PlayersList[Count - 1].transform.gameObject.GetComponent<Toggle>().isOn = false;
        }

        UpdateButtonStates();
        // Turning switch-off back off makes the group keep one toggle on from now on.
        ToggleGroup.allowSwitchOff = false;
    }

    private void UpdateButtonStates()
    {
        // Five is the slot limit, so New is only active below five, and Delete needs at least two
        // profiles so one always remains.
        btNew.interactable = Main.main.SaveData.playerList.Count < 5;
        btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
    }
	
	public void New()
    {		
		Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer);
	}

    public void Ok()
    {
        // Only this call commits the choice; closing the dialog by other means leaves
        // ActivePlayerIndex unchanged.
        Main.main.SaveData.ActivePlayerIndex = this.SelectedIndex;
        Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    public void Delete()
    {
        // The localized text is used as a format string, and the selected profile's name fills its
        // {0} slot.
        deleteplayertext.text = string.Format(LocalizationManager.GetTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[this.SelectedIndex].Name);
        dialogDeletePlayer.Show(DeletePlayer);
    }

    // Confirmed: removes the selected profile and keeps the active index on a remaining player.
    void DeletePlayer()
    {
        Main.main.SaveData.playerList.RemoveAt(SelectedIndex);
        if (Main.main.SaveData.ActivePlayerIndex > SelectedIndex || Main.main.SaveData.ActivePlayerIndex == Main.main.SaveData.playerList.Count)
            Main.main.SaveData.ActivePlayerIndex--;
        UpdatePlayerList();
        Main.main.Save();
    }

    void FixedUpdate()
    {
    }

    public void SetSelectedIndex(int index)
    {
        // Toggles fire on both on and off changes, so only the slot being turned on updates the
        // selection.
        if (PlayersList[index].isOn)
        {
            this.SelectedIndex = index;
        }
    }
}
