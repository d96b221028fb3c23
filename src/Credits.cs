/*
 * The credits screen, reached from the village at the end of the game. Back leaves it for the
 * scene that sent the player here, which the sender stores in LoadingScreen.NeedBackTo.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public void Back()
    {
        LoadingScreen.LoadLevel(LoadingScreen.NeedBackTo);
    }
}
