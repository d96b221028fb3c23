/*
 * Offers 10 extra moves for 20 diamonds, and shows the diamond frame only while the dialog is
 * enabled. When the player can pay, Buy deducts the diamonds, starts Plus10Moves, closes the
 * dialog and marks BoughtExtraMoves. When they can't, the coin shrinks, a shortfall message pops
 * in and out, and the button is disabled until it ends.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfMoves : MonoBehaviour
{
    #region Editor

    public RectTransform btBuy;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;
    public TextMeshProUGUI labelNeedMoreCoins;

    #endregion

    #region Mono

    private void OnEnable()
    {
        Main.main.frameDiamonds.Show();
    }

    private void OnDisable()
    {
        Main.main.frameDiamonds.Hide(1f);
    }

    public void Buy()
    {
        if (Main.main.player.SaveData.Diamonds >= 20)
        {
            Main.main.player.SaveData.Diamonds -= 20;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            // Runs on Main.main because a coroutine stops when its GameObject is deactivated, and
            // this dialog closes on the next line.
            Main.main.StartCoroutine(Plus10Moves());
            Dialogs.CloseDialog(gameObject);
            // This flag makes formLevelCompleted skip the score bonuses.
            Board.board.Statistics.BoughtExtraMoves = true;
        }
        else
        {
            GetComponentInChildren<Button>().interactable = false;
            
            Coin.transform.DOScale(new Vector3(0, 0, 1f), .2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            // Shows how many diamonds are missing; for example, 12 diamonds shows 8.
            labelNeedMoreCoins.SetText(LocalizationManager.GetTranslation("needmorediamonds"), 20 - Main.main.player.SaveData.Diamonds);
            NeedMoreCoins.transform.localScale = new Vector3(0f, 0f, 1f);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            // The second tween has a 1 s delay, so the message pops in over 0.5 s, holds for 0.5 s
            // and shrinks over 0.5 s.
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), .5f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                // Re-enabling only after the message shrinks ignores taps while it is shown.
                GetComponentInChildren<Button>().interactable = true;
            });
        }
    }

    /// <summary>
    /// After 0.5 s, play resumes and MovementsLimit rises by one every 0.1 s, adding 10 moves over
    /// about one second.
    /// </summary>
    IEnumerator Plus10Moves()
    {
        yield return new WaitForSeconds(.5f);
        LevelInterface.instance.Playing = true;
        for (int i = 1; i <= 10; i++)
        {
            Board.board.Info.MovementsLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(.1f);
        }
    }
    #endregion

    #region Extra Methods


    #endregion

}
