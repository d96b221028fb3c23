// In-level help dialog: the tags' localized texts at a given place, closed by its own button or,
// for the first help, by its yes/no buttons; onComplete runs when it closes.
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;

public class formHelp : MonoBehaviour
{
    public TextMeshProUGUI labelMessage;
    public RectTransform Panel;
    public RectTransform btYesNo;

    /// <summary>Tokens lifted to UIGlobal for the help shown; its onComplete puts them back.</summary>
    public List<Token> HelpTokens = new List<Token>();

    private Action OnComplete;

    public void Show(string[] tags, float x, float y, Action onComplete)
    {
        OnComplete = onComplete;
        labelMessage.text = string.Join("\n", tags.Select(tag => LocalizationManager.GetTermTranslation(tag)));
        Panel.anchoredPosition = new Vector2(x, y);
        Dialogs.ShowDialog(gameObject);
    }

    public void Close()
    {
        Dialogs.CloseDialog(gameObject);
        var onComplete = OnComplete;
        OnComplete = null;
        onComplete?.Invoke();
    }

    /// <summary>"No" to the first help turns the help off.</summary>
    public void No()
    {
        Main.main.player.SaveData.ShowHelp = false;
        Close();
    }
}
