/*
 * Keeps the list of open modal dialogs and animates them in and out. ShowDialog adds a dialog to
 * Modals, activates it, runs its fade, scale or slide-in and fades in its dark overlays, then
 * fires the dialog's OnShow callbacks once the tween ends. CloseDialog removes it, plays the
 * matching exit and, after the fade or scale exit, gives focus back to the dialog now last in the
 * list. Both paths block UI input for a short time through Main.main, which stops clicks from
 * landing while a tween runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Dialogs
{
    /// <summary>
    /// This list is used as a stack; its last entry is treated as the dialog on top.
    /// </summary>
    public static List<Dialog> Modals = new List<Dialog>();

    public static bool HasModals
    {
        get { return Modals.Count > 0; }
    }

    public static void ShowDialog(GameObject _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }
    public static void ShowDialog(RectTransform _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(Dialog dialog, float delay = 0f, ShowDialogEffect effect = ShowDialogEffect.Fade, Action onShow = null)
    {
        // When the dialog is already open, showing it again only moves it to the front and replays
        // nothing.
        if (!Modals.Contains(dialog))
        {
            Modals.Add(dialog);

            dialog.gameObject.SetActive(true);

            // Scroll views stay frozen during the entry animation and are turned back on by
            // ReEnableScrollRects through OnShow.
            foreach (var ScrollRect in dialog.transform.GetComponentsInChildren<ScrollRect>())
                ScrollRect.enabled = false;

            // These handlers add up on each show; Dialog.OnDisable clears OnShow, so they do not
            // carry over to the next opening.
            dialog.OnShow += dialog.ReEnableScrollRects;
            dialog.OnShow += onShow;

            if (dialog.FocusOnShow != null)
            {
                dialog.FocusOnShow.Select();
            }

            MasterAudio.PlaySound("sfx-frame-show", 1, delay:delay);


            switch (effect)
            {
                case ShowDialogEffect.None:
                // None falls through to Fade, so both play the same entry.
                case ShowDialogEffect.Fade:
                    if (dialog.GetComponent<CanvasGroup>())
                    {
                        dialog.GetComponent<CanvasGroup>().alpha = 0f;

                        dialog.GetComponent<CanvasGroup>()
                          .DOFade(1f, 0.25f)
                          .SetDelay(delay)
                          .OnComplete(() => { if (dialog.OnShow != null) dialog.OnShow.Invoke(); });
                    }
                    else
                    {
                        // Without a CanvasGroup the dialog grows from zero scale to full size
                        // instead of fading in.
                        dialog.transform.localScale = Vector3.zero;
                        dialog.transform.DOScale(Vector3.one, 0.25f).SetDelay(delay).OnComplete(() =>
                        {
                            if (dialog.OnShow != null) dialog.OnShow.Invoke();
                        });
                    }

                    // Recording the effect lets CloseDialog pick the matching exit animation.
                    dialog.ShowEffect = ShowDialogEffect.Fade;
                    break;

                case ShowDialogEffect.Move:
                    dialog.ShowEffect = ShowDialogEffect.Move;
                    // Moves the dialog 1000 units down, then the relative tween raises it 1000
                    // back to where it started.
                    dialog.transform.Translate(0, -1000, 0);
                    dialog.transform.DOMoveY(1000, 0.25f).SetRelative().SetEase(Ease.Linear).OnComplete(() => { if (dialog.OnShow != null) dialog.OnShow.Invoke(); });
                    break;
            }

            if (dialog.Black)
            {
                // The overlay starts fully transparent and reaches BlackAlpha over 0.2 seconds,
                // starting 0.5 seconds after the given delay; with delay 0.3 it starts at 0.8
                // seconds.
                DOTween.ToAlpha(() => dialog.Black.color,
                      (Color x) => dialog.Black.color = x,
                      dialog.BlackAlpha, 0.2f).SetDelay(0.5f + delay);
                dialog.Black.color = new Color(dialog.Black.color.r,
                                                                dialog.Black.color.g,
                                                                dialog.Black.color.b,
                                                                0);
            }

            if (dialog.Black2)
            {
                DOTween.ToAlpha(() => dialog.Black2.color,
                      (Color x) => dialog.Black2.color = x,
                       dialog.BlackAlpha, 0.2f).SetDelay(0.5f + delay);
                dialog.Black2.color = new Color(dialog.Black2.color.r,
                                                               dialog.Black2.color.g,
                                                               dialog.Black2.color.b,
                                                               0);
            }

            // Input stays blocked slightly longer than the entry animation; with delay 0.3 the
            // blocking period passed is 1.0 seconds.
            Main.main.SetBlockedUiTickCount(0.7f + delay);
        }
        else
        {
            dialog.transform.SetAsLastSibling();
        }
    }

    public static void CloseDialog(GameObject _dialog)
    {
        CloseDialog(_dialog.GetComponent<Dialog>());        
    }
    public static void CloseDialog(Dialog _dialog)
    {
        // Closing a dialog that is not in the list still plays its exit animation.
        if (Modals.Contains(_dialog))
        {
            Modals.Remove(_dialog);
        }

        if (_dialog.Black)
            DOTween.ToAlpha(() => _dialog.Black.color,
                (Color x) => _dialog.Black.color = x,
                0f, 0.2f);

        switch (_dialog.ShowEffect)
        {
            case ShowDialogEffect.Fade:
                MasterAudio.PlaySound("sfx-frame-show", 1, delay: 0);
                if (_dialog.GetComponent<CanvasGroup>())
                {
                    // The canvas fades out over 0.5 seconds after a 0.2-second wait, and then the
                    // object is deactivated.
                    _dialog.GetComponent<CanvasGroup>()
                        .DOFade(0f, 0.5f)
                        .SetDelay(0.2f)
                        .OnComplete(() =>
                    {
                        _dialog.gameObject.SetActive(false);
                        // Focus goes back to whichever dialog is now last in Modals, if it has a
                        // focus target.
                        if (Modals.Count > 0 && Modals.Last().FocusOnShow != null)
                        {
                            Modals.Last().FocusOnShow.Select();
                        }
                    });
                }
                else
                {
                    // Dialogs without a CanvasGroup shrink to zero scale instead.
                    _dialog.transform
                        .DOScale(Vector3.zero, 0.25f)
                        .SetDelay(0.2f)
                        .OnComplete(() =>
                    {
                        _dialog.gameObject.SetActive(false);
                        if (Modals.Count > 0 && Modals.Last().FocusOnShow != null)
                        {
                            Modals.Last().FocusOnShow.Select();
                        }
                    });
                }
                break;

            // Every effect other than Fade (in practice Move) leaves by sliding down with an
            // InBack ease.
            default:
                MasterAudio.PlaySound("sfx-frame-show", 1, delay: 0);
                _dialog.transform
                    .DOMoveY(-1000, 0.5f)
                    .SetRelative()
                    .SetEase(Ease.InBack)
                    .SetDelay(0.2f)
                    .OnComplete(() =>
                {
                    // Moves the dialog back up by 1000 after the slide, so the next Move entry
                    // starts from its original place.
                    _dialog.transform.Translate(0, 1000, 0);
                    _dialog.gameObject.SetActive(false);
                });
                break;
        }

        Main.main.SetBlockedUiTickCount(0.7f);
    }

    internal static void CloseModals()
    {
        foreach (Dialog Modal in Modals)
        {
            // The Unity null check skips dialogs that have already been destroyed.
            if (Modal != null)
                Modal.gameObject.SetActive(false);
        }
        Modals.Clear();
    }
}
