/*
 * Shows a help dialog with a localized hint and one of two character images, and can lift a target
 * element out of its parent and pop another element in while the hint is up. Show records the
 * target's original parent, the element to pop in and the completion callback, and CloseHelp later
 * undoes each of them. Show must run before CloseHelp, because CloseHelp relies on the parent and
 * elements that Show stored.
 */
using System;
using I2.Loc;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class formHelpMap : MonoBehaviour
{
    #region Editor

    [Header("Editor")]
    
    public RectTransform Char2;
    public RectTransform Char3;
    public TextMeshProUGUI labelHelp;

    #endregion

    #region Runtime

    [Header("Runtime")] 
    
    public Transform OldObjectToBringToFrontParent;
    public RectTransform ObjectToBringToFront;
    public RectTransform ObjectToActivate;
    public Action OnComplete;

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

    public void Show(int Char, string Tag, RectTransform _ObjectToBringToFront = null, RectTransform _ObjectToActivate = null, Action _OnComplete = null)
    {
        OnComplete = _OnComplete;
        Char2.gameObject.SetActive(false);
        Char3.gameObject.SetActive(false);
        ObjectToBringToFront = _ObjectToBringToFront;
        ObjectToActivate = _ObjectToActivate;
        if (ObjectToBringToFront != null)
        {
            // The original parent is kept so CloseHelp can put the element back; SetParent makes
            // it the last child of the dialog's parent, so it draws on top of the dialog's
            // siblings.
            OldObjectToBringToFrontParent = ObjectToBringToFront.transform.parent;
            ObjectToBringToFront.transform.SetParent(transform.parent);
        }
        
        if (ObjectToActivate != null)
        {
            ObjectToActivate.gameObject.SetActive(true);
            // Starting from zero X and Y scale lets the OutBack tween pop the element in with a
            // slight overshoot.
            ObjectToActivate.transform.localScale = new Vector3(0f, 0f, 1f);
            ObjectToActivate.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }

        // Only 2 and 3 show a character; any other value leaves both hidden.
        switch (Char)
        {
            case 2: Char2.gameObject.SetActive(true);
                break;
            case 3: Char3.gameObject.SetActive(true);
                break;
        }

        labelHelp.text = LocalizationManager.GetTranslation(Tag);
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }

    public void CloseHelp()
    {
        if (ObjectToBringToFront != null)
        {
            ObjectToBringToFront.transform.SetParent(OldObjectToBringToFrontParent);
        }

        if (ObjectToActivate)
        {
            // Only the deactivation waits for the shrink tween; the callback and the dialog close
            // below run at once.
            ObjectToActivate.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                ObjectToActivate.gameObject.SetActive(false);
            });
        }
        
        if(OnComplete != null) OnComplete();

        Dialogs.CloseDialog(this.gameObject);
    }

    #endregion

    #region Extra Methods


    #endregion

}
