/*
 * Shows the purchase dialog for one store button and completes the purchase. Show fills the name,
 * description, image and price from the button's VillageItem and picks which bonus rows are
 * visible. Buy compares saved gold with the price. When gold is short, it briefly swaps the price
 * for a message with the missing amount. Otherwise it deducts the gold, marks the item bought
 * through StoreButton.BuyNow, plays the coin effect and closes the dialog.
 */
using I2.Loc;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formBuy : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI labelName;

    public TextMeshProUGUI labelDesc;

    public Image ItemImage;

    public CanvasGroup btBuyPrice;

    public CanvasGroup NeedMoreCoins;

    public Button btBuy;

    public TextMeshProUGUI Bonus1;
    public TextMeshProUGUI Bonus2;
    public RectTransform Bonus3;

    [Header("Runtime")]
    public StoreButton StoreButton;

    public void Show(StoreButton _StoreButton)
    {
        StoreButton = _StoreButton;

        labelName.text = LocalizationManager.GetTermTranslation(StoreButton.VillageItem.ItemName);
        labelDesc.text = LocalizationManager.GetTermTranslation(StoreButton.VillageItem.ItemName + "_desc");
        // BuySprite wins; when it is null, the sprite of the item's first child is used, so that
        // child needs an Image component.
        ItemImage.sprite = StoreButton.VillageItem.BuySprite ?? StoreButton.VillageItem.transform.GetChild(0).GetComponent<Image>().sprite;
        btBuyPrice.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = StoreButton.VillageItem.Price.ToString();

        Dialogs.ShowDialog(gameObject);
        // An item already bought opens the same dialog for viewing only, with the buy button
        // hidden.
        btBuy.gameObject.SetActive(!StoreButton.Bought);

        Bonus1.transform.parent.gameObject.SetActive(true);
        Bonus2.transform.parent.gameObject.SetActive(StoreButton.VillageItem.BoughtBonus != BoughtBonus.None);
        Bonus3.transform.parent.gameObject.SetActive(false);

        // The diamond row is always shown, with DiamondBonusValue filled into the translated term
        // through TextMeshPro SetText placeholders.
        Bonus1.SetText(LocalizationManager.GetTermTranslation("diamondbonus"), StoreButton.VillageItem.DiamondBonusValue);

        switch (StoreButton.VillageItem.BoughtBonus)
        {
            case BoughtBonus.PowerupSword:
                Bonus2.text = LocalizationManager.GetTermTranslation("powerup1bonus");
                break;

            case BoughtBonus.PowerupClub:
                Bonus2.text = LocalizationManager.GetTermTranslation("powerup2bonus");
                break;

            case BoughtBonus.PowerupWhirlwind:
                Bonus2.text = LocalizationManager.GetTermTranslation("powerup3bonus");
                break;

            case BoughtBonus.PowerupLightning:
                Bonus2.text = LocalizationManager.GetTermTranslation("powerup4bonus");
                break;

            // A daily-bonus item swaps the power-up row for the Bonus3 row while keeping the
            // diamond row.
            case BoughtBonus.DailyBonus:
                Bonus1.transform.parent.gameObject.SetActive(true);
                Bonus2.transform.parent.gameObject.SetActive(false);
                Bonus3.transform.parent.gameObject.SetActive(true);
                break;
        }

        if (Village.instance.StoreButtonArrow.transform.parent.gameObject.activeSelf)
        {
            Village.instance.StoreButtonArrow.SetTrigger("Hide");
        }
    }

    public void Buy()
    {
        if (Main.main.player.SaveData.Gold < StoreButton.VillageItem.Price)
        {
            // Shortfall example: a price of 500 with 320 gold shows 180.
            NeedMoreCoins.GetComponent<TextMeshProUGUI>().SetText(
                LocalizationManager.GetTermTranslation("needmorecoins"),
                StoreButton.VillageItem.Price - Main.main.player.SaveData.Gold);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.alpha = 0;
            // Timeline: the price fades out as the message fades in over 0.5 s. The message stays
            // fully visible until 2 s, then both fade back, so the price returns by 2.5 s.
            btBuyPrice.DOFade(0, 0.5f);
            NeedMoreCoins.DOFade(1, 0.5f);
            NeedMoreCoins.DOFade(0, 0.5f).SetDelay(2);
            btBuyPrice.DOFade(1, 0.5f).SetDelay(2);

            MasterAudio.PlaySound("sfx-needmorecoins");
            return;
        }
        // Gold is deducted before BuyNow records the item in BoughtItems; nothing in this method
        // saves.
        Main.main.player.SaveData.Gold -= StoreButton.VillageItem.Price;
        StoreButton.BuyNow();
        MasterAudio.PlaySound("sfx-coins");
        CoinUse.SpawnVillage(StoreButton.VillageItem.Price, transform.position);
        Dialogs.CloseDialog(gameObject);
        MasterAudio.PlaySound("sfx-construction-animation");
    }
}
