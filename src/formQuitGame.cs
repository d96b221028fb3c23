/*
 * Quit confirmation dialog: QuitGame ends the application through Application.Quit, which Unity
 * ignores in the Editor, and CloseQuitGame closes the dialog.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

public class formQuitGame : MonoBehaviour
{
    #region Editor

    #endregion

    #region Runtime

    #endregion

    #region Mono

    void Start()
    {
    }

    void Update()
    {
    }

    #endregion

    #region Main Methods

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CloseQuitGame()
    {
        Dialogs.CloseDialog(this.GetComponent<Dialog>());
    }

    #endregion

    #region Extra Methods


    #endregion

}
