/*
 * Menu dialog whose only behaviour, Options, opens Main.main.formOptions through the shared
 * Dialogs helper.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formMenu : MonoBehaviour
{
    #region Editor

    #endregion

    #region Runtime

    #endregion

    #region Mono

    void Start()
    {
    }

    private void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    void Update()
    {
    }

    #endregion

    #region Main Methods

    #endregion

    #region Extra Methods


    #endregion

}
