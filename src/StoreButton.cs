/*
 * Represents one buyable building in the store. LoadSavedState restores from the saved list
 * whether its VillageItem was bought, then shows or hides the building. BuyNow records the
 * purchase and lets the item build itself. While no modal is open and the UI is not blocked,
 * Update also decides each frame whether the shared store arrow points here. It does so only for
 * the cheapest unbought item once it is affordable and not yet flagged, and the arrow then follows
 * this button.
 */
using I2.Loc;

using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class StoreButton : MonoBehaviour
{
    public bool CanShowArrow = true;

    [Header("Editor")]
    public Button Button;

    public Image Check;
    public Image ItemImage;
    public Image ItemImageGlow;

    [Header("Config")]
    public VillageItem VillageItem;

    [Header("Runtime")]
    public bool Bought;

    public void LoadSavedState()
    {
        Bought = Main.main.player.SaveData.BoughtItems.Contains(VillageItem.ItemName);
        Check.gameObject.SetActive(Bought);

        if (Bought)
        {
            VillageItem.IsBoughtThenShow();
        }
        else
        {
            VillageItem.gameObject.SetActive(false);
        }
        // Bought items are drawn at half opacity so they stand apart from the ones still for sale.
        ItemImage.color = Bought ? new Color(1.0f, 1.0f, 1.0f, 0.5f) : Color.white;
        ItemImageGlow.sprite = ItemImage.sprite;
    }

    public void Buy()
    {
        Village.instance.formBuy.Show(this);
    }

    public void BuyNow()
    {
        // The guard makes repeat calls do nothing, so an item name is never added twice to
        // BoughtItems.
        if (!Bought)
        {
            Main.main.player.SaveData.BoughtItems.Add(VillageItem.ItemName);
            VillageItem.Buy(this);
            Check.gameObject.SetActive(true);
            Bought = true;
            ItemImage.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        }
    }

    public void Update()
    {
        if (VillageItem && !Dialogs.HasModals && !Main.main.IsUiBlocked)
        {
            name = "SB_" + VillageItem.ItemName;
            VillageItem.name = VillageItem.ItemName;

            if (//must activate the arrow only if...
                Village.instance.StoreButtonCurrentArrow == null && //current arrow is empty
                CanShowArrow && //and this store button can show arrow
                !Bought && //and this item is not bought yet
                Main.main.player.SaveData.Gold >= VillageItem.Price && //and there is coins to buy the item
                !Main.main.player.SaveData.ReadyToBuyItems.Contains(VillageItem.ItemName) && //and this item is not yet in ReadyToBuyItems
                !ContainsReadyToBuyWithLowerPrice(VillageItem.Price)//and there is no other unbought item with lower Price
                )
            {
                // Once the name is in ReadyToBuyItems, this item can't claim the arrow again while
                // the name stays in that list.
                Main.main.player.SaveData.ReadyToBuyItems.Add(VillageItem.ItemName);

                Village.instance.StoreButtonArrow.transform.parent.gameObject.SetActive(true);
                Village.instance.StoreButtonCurrentArrow = this;
                MasterAudio.PlaySound("sfx_building_available");
            }

            if (Village.instance.StoreButtonCurrentArrow == this)
            {
                Village.instance.StoreButtonArrow.transform.parent.transform.position = transform.position;
            }
        }
    }

    /// <summary>
    /// Returns true when any other unbought button in any store group is cheaper, including groups
    /// not yet shown. Equal prices don't count, so two 100-coin items can each qualify.
    /// </summary>
    private bool ContainsReadyToBuyWithLowerPrice(int villageItemPrice)
    {
        foreach (var storeGroup in StoreGroups.instance.StoreGroupsList)
        {
            foreach (var storeButton in storeGroup.StoreButtonList)
            {
                if (storeButton != this)
                {
                    if (!storeButton.Bought)
                    {
                        if (storeButton.VillageItem.Price < villageItemPrice)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
