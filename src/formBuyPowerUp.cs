// Buys 1, 3 or 6 charges of a level power-up for its diamond prices (LevelPowerUp.BuyMore), and
// shows the diamond frame only while enabled. Too few diamonds shows the shortfall, as formOutOfMoves.
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formBuyPowerUp : MonoBehaviour
{
    public Image ItemSprite;
    public TextMeshProUGUI labelPrice1;
    public TextMeshProUGUI labelPrice3;
    public TextMeshProUGUI labelPrice6;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;
    public TextMeshProUGUI labelNeedMoreCoins;

    public LevelPowerUp PowerUp;

    private void OnEnable()
    {
        Main.main.frameDiamonds.Show();
    }

    private void OnDisable()
    {
        Main.main.frameDiamonds.Hide(1f);
    }

    public void Show(LevelPowerUp p)
    {
        // Buy reads this stored power-up, so Show has to run before any Buy.
        PowerUp = p;
        ItemSprite.sprite = p.Sprite;
        labelPrice1.text = p.DiamondPrice.ToString();
        labelPrice3.text = p.DiamondPrice3.ToString();
        labelPrice6.text = p.DiamondPrice6.ToString();
        Dialogs.ShowDialog(gameObject);
    }

    /// <summary>Button handler; charges is 1, 3 or 6.</summary>
    public void Buy(int charges)
    {
        // Any count other than 6 or 3 pays the single price, so only 3 and 6 reach the pack
        // prices; for example, 3 charges cost DiamondPrice3.
        int price = charges == 6 ? PowerUp.DiamondPrice6 : charges == 3 ? PowerUp.DiamondPrice3 : PowerUp.DiamondPrice;
        // An exact balance is enough: 30 diamonds buy a 30-diamond pack and leave 0.
        if (Main.main.player.SaveData.Diamonds >= price)
        {
            Main.main.player.SaveData.Diamonds -= price;
            PowerUp.PowerUpSave.Qtde += charges;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            Dialogs.CloseDialog(gameObject);
        }
        else
        {
            // The buttons stay locked until the last tween's OnComplete below, so no second
            // purchase can start while the notice is showing.
            foreach (var button in GetComponentsInChildren<Button>()) button.interactable = false;

            Coin.transform.DOScale(new Vector3(0, 0, 1f), .2f);
            MasterAudio.PlaySound("sfx-needmorecoins");
            // The shortfall fills the translated text's number: a price of 30 with 12 diamonds
            // shows 18.
            labelNeedMoreCoins.SetText(LocalizationManager.GetTranslation("needmorediamonds"), price - Main.main.player.SaveData.Diamonds);
            NeedMoreCoins.transform.localScale = new Vector3(0f, 0f, 1f);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            // With a delay of 1 second from now, this shrink begins after the 0.5-second grow and
            // a 0.5-second hold, and it ends 1.5 seconds in; its completion hides the notice,
            // brings the coin back and unlocks the buttons.
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), .5f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                foreach (var button in GetComponentsInChildren<Button>()) button.interactable = true;
            });
        }
    }

    public void Close()
    {
        Dialogs.CloseDialog(gameObject);
    }
}
