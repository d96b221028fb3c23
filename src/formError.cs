// Error popup of the main menu (a blank or taken player name).
using TMPro;
using UnityEngine;

public class formError : MonoBehaviour
{
    public TextMeshProUGUI labelMessage;

    public void Show(string message)
    {
        labelMessage.text = message;
        Dialogs.ShowDialog(gameObject);
    }

    public void Close()
    {
        Dialogs.CloseDialog(gameObject);
    }
}
