/*
 * Dialog for creating a new player profile. NewPlayerOk rejects a blank name or a name that
 * TemPlayer reports as taken, showing a localized error. Otherwise it appends the player, makes it
 * active, closes the player list and this dialog, opens the game-mode dialog, resets the trophy
 * and level-run values, and saves. OnEnable clears the name field and focuses it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


public class interfaceCreatePlayer : MonoBehaviour
{
    public Button btCancel;
    public TMP_InputField edName;

    public int PosYMobile;
    public bool PosicaoMobile;

    // Start is called before the first frame update
    void Start()
    {


    }
    public void NewPlayerOk()
    {
        if (edName.text == "")
        {
            MainMenu.instance.formError.Show(I2.Loc.LocalizationManager.GetTranslation("playernameblank"));
            return;
        }
        // string.Format puts the entered name into the translated "alreadyexists" text.
        if (Main.main.SaveData.TemPlayer(edName.text))
        {
            MainMenu.instance.formError.Show(string.Format(I2.Loc.LocalizationManager.GetTranslation("alreadyexists"), edName.text));
            return;
        }

        Main.main.SaveData.playerList.Add(new Player(edName.text));
        // The new player was appended, so its index is Count - 1.
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;

        // The players form is taken off the modal list before it is deactivated, so the list no
        // longer holds it.
        Dialogs.Modals.Remove(MainMenu.instance.formPlayers.GetComponent<Dialog>());
        MainMenu.instance.formPlayers.gameObject.SetActive(false);

        Dialogs.CloseDialog(GetComponent<Dialog>());

        Dialogs.ShowDialog(Main.main.formGameMode, 0f, ShowDialogEffect.Fade);

        ResetTrophies();

        Main.main.Save();
    }
    static void ResetTrophies()
    {
        // Sets trophy entry 3 to zero, and sets LastLevelPlayed to -1 and LevelsInARow to 0 for
        // the new active player.
        Main.main.player.SaveData.GetTrophySave(TrophyIndex.QuickPlayer).Value = 0;

        Level.LastLevelPlayed = -1;
        Level.LevelsInARow = 0;
    }

    private void OnEnable()
    {
        // Cancel is disabled when no players exist, so a first player must be created.
        btCancel.interactable = Main.main.SaveData.playerList.Count > 0;
        edName.text = "";
        ShowKeyboard();

        if (!Application.isMobilePlatform)
        {
            // On desktop, focus is requested again after 0.5 s. Invoke finds the method by its
            // name string, so that string must match ShowKeyboard.
            Invoke("ShowKeyboard", 0.5f);
        }
    }

    public void ShowKeyboard()
    {
        edName.Select();
        edName.ActivateInputField();
    }

    public void CloseNewPlayer()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void Update()
    {

        PosicaoMobile = false;
        transform.DOLocalMoveY(0.0f, 0.5f);
    }
}
