/*
 * Offers 30 extra seconds for 20 diamonds, and shows the diamond frame only while the dialog is
 * enabled. A successful Buy deducts the diamonds, starts Plus30Seconds on Main.main so it outlives
 * this closing dialog, closes it and sets BoughtExtraTime. That flag stops formLevelCompleted from
 * showing the time bonus. Without enough diamonds, the coin shrinks, the shortfall message pops in
 * and out, and the button stays disabled until it finishes.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfTime : MonoBehaviour
{
    #region Editor

    public RectTransform btBuy;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;
    public TextMeshProUGUI labelNeedMoreCoins;

    #endregion

    #region Mono

    void Start()
    {
    }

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
            Main.main.StartCoroutine(Plus30Seconds());
            Dialogs.CloseDialog(gameObject);
            Board.board.Statistics.BoughtExtraTime = true;
            Board.board.LastMovementTickCount = -1f;
        }
        else
        {
            GetComponentInChildren<Button>().interactable = false;
            
            Coin.transform.DOScale(new Vector3(0, 0, 1f), .2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            
            // Shows how many diamonds are missing; for example, 5 diamonds shows 15.
            labelNeedMoreCoins.SetText(LocalizationManager.GetTranslation("needmorediamonds"), 20 - Main.main.player.SaveData.Diamonds);
            NeedMoreCoins.transform.localScale = new Vector3(0f, 0f, 1f);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            // Starts after a 1 s delay, so the message stays at full size for about 0.5 s between
            // the two tweens.
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), .5f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                GetComponentInChildren<Button>().interactable = true;
            });
        }
    }
    
    
    /// <summary>
    /// After 0.5 s, play resumes and TimeLimit rises one second at a time every 0.025 s, adding 30
    /// seconds over about 0.75 s.
    /// </summary>
    IEnumerator Plus30Seconds()
    {
        yield return new WaitForSeconds(0.5f);
        LevelInterface.instance.Playing = true;
        for (int i = 1; i <= 30; i++)
        {
            Board.board.Info.TimeLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(.025f);
        }
    }
    #endregion

    #region Extra Methods


    #endregion

}
