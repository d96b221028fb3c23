/*
 * Shows a localized tutorial message as a dialog, with an optional highlight mask and pointer
 * arrows. Show stores the callbacks and runs ShowMessage on Main.main, so the coroutine does not
 * depend on this object being active. ShowMessage waits until the village allows dialogs, then
 * opens this dialog and calls OnShow. Every disable fires OnClose and saves. With AutoClose set,
 * enabling hides the dark backdrop and closes the dialog after 2 seconds.
 */
using System;
using System.Collections;
using DG.Tweening;
using ToJ;
using TMPro;
using UnityEngine;

public class frameMessage : MonoBehaviour
{
    public TextMeshProUGUI labelMessage;
    public ArrowHelp ArrowBook;
    public ArrowHelp ArrowPlay;
    public ArrowHelp ArrowFirstBuilding;

    public Action OnClose;
    public Action OnShow;
    public RectTransform HelpMask;
    public bool AutoClose;

    /// <summary>
    /// Moves the mask far off-screen with masking turned off before deactivating it half a second
    /// later.
    /// </summary>
    private void HideHelpMask()
    {
        HelpMask.gameObject.SetActive(true);
        HelpMask.transform.position = new Vector3(0, -2000, 0);
        HelpMask.GetComponent<ToJ.Mask>().IsMaskingEnabled = false;
        DOVirtual.DelayedCall(.5f, () =>
        {
            HelpMask.gameObject.SetActive(false);
        });

    }
    /// <summary>
    /// The position and size are in anchored coordinates of the mask's parent.
    /// </summary>
    public void ShowHelpMask(Vector2 _Pos, Vector2 _Size)
    {
        HelpMask.gameObject.SetActive(true);
        HelpMask.anchoredPosition = _Pos;
        HelpMask.sizeDelta = _Size;
        HelpMask.GetComponent<ToJ.Mask>().IsMaskingEnabled = true;
    }

    void Awake()
    {
        ArrowBook.gameObject.SetActive(false);
        ArrowPlay.gameObject.SetActive(false);
        ArrowFirstBuilding.gameObject.SetActive(false);
    }

    public void Close()
    {
        HideHelpMask();
        ArrowBook.Hide();
        ArrowPlay.Hide();
        ArrowFirstBuilding.Hide();
        GetComponent<Dialog>().CloseDialog();
    }

    void OnEnable()
    {
        // An auto-closing message shows without its overlay and closes itself after 2 seconds.
        if (AutoClose)
        {
            GetComponent<Dialog>().Black.gameObject.SetActive(false);
            DOVirtual.DelayedCall(2f, () =>
            {
                Close();
            });
        }
    }

    private void OnDisable()
    {
        // This runs whenever the dialog is disabled, so OnClose and the save happen however the
        // dialog was closed.
        OnClose?.Invoke();
        Main.main.Save();
    }

    public void Show(string texttag, Action onClose, bool autoClose = false, Action onShow = null)
    {
        OnClose = onClose;
        OnShow = onShow;
        labelMessage.text = I2.Loc.LocalizationManager.GetTermTranslation(texttag);
        AutoClose = autoClose;
        Main.main.StartCoroutine(ShowMessage());
    }

    IEnumerator ShowMessage()
    {
        // With no Village instance, the null-conditional call gives null, which is not equal to
        // false, so the loop does not wait. Otherwise it checks again every 0.5 s.
        while (Village.instance?.CanShowDialog() == false)
        {
            yield return new WaitForSeconds(0.5f);
        }
        Dialogs.ShowDialog(this.gameObject);
        OnShow?.Invoke();
    }

}
