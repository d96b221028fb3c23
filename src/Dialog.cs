/*
 * Holds the settings of one modal window, such as its dark overlays, buttons, focus target and
 * exit effect, for the Dialogs class. It also carries the callbacks that run when the window has
 * finished appearing and when OK is pressed. Both callbacks are cleared when the window is
 * disabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    public float BlackAlpha = 0.7f;
    [Header("Editor")] public Image Black;
    public Image Black2;
    public Button EscapeButton;
    public Button OkButton;
    public Selectable FocusOnShow;

    [Header("Runtime")] public Action OnShow;
    public Action OnClickEvent { get; private set; }
    public Action OkClickEvent;
    public ShowDialogEffect ShowEffect;

    /// <summary>
    /// Stores the OK callback before showing, so OkClick invokes the handler passed to the latest
    /// Show.
    /// </summary>
    public void Show(Action action = null)
    {
        OkClickEvent = action;
        Dialogs.ShowDialog(gameObject);
    }

    public void OkClick()
    {
        OkClickEvent?.Invoke();
    }

    public void OnDisable()
    {
        // Dropping both callbacks here keeps handlers from an earlier showing from firing the next
        // time.
        this.OnShow = null;
        this.OkClickEvent = null;
    }

    public void CloseDialog()
    {
        Dialogs.CloseDialog(this);
    }

    internal void ReEnableScrollRects()
    {
        foreach (var ScrollRect in this.transform.GetComponentsInChildren<ScrollRect>())
            ScrollRect.enabled = true;        
    }
}
