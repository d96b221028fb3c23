/*
 * Runs the daily reward dialog. A static instance lets the chests reach it, and each enable
 * shuffles the configured bonus list and gives one entry to each chest in order. Once a chest
 * finishes opening, OpenAll reveals the rest, swaps the claim labels, hides the village button,
 * stores the current date as the last claim and closes the dialog six seconds later.
 */
using I2.Loc;

using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusList : MonoBehaviour
{
    [Header("Config")]
    public List<DailyBonusBonus> DailyBonusBonusList;

    [Header("Editor")]
    public List<DailyBonus> DailyBonusChests;

    public TextMeshProUGUI labelClaim;
    public TextMeshProUGUI labelClaimBackTomorrow;

    public static DailyBonusList instance;

    [Header("Runtime")]
    public DailyBonus ClickedChest;

    private void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
        Main.main.Save();
    }

    private void OnEnable()
    {
        instance = this;

        if (Village.instance.frameMessage.gameObject.activeSelf)
        {
            Village.instance.frameMessage.Close();
        }
        Village.instance.ArrowDailyBonus.Hide();
        GameUtils.DelayedEvent(this, 1.0f, () =>
        {
            labelClaim.gameObject.SetActive(true);
        }
        );

        GameUtils.Shuffle(DailyBonusBonusList);

        // DailyBonusBonusList needs at least as many entries as there are chests; extra entries
        // left after the shuffle are not used.
        for (int i = 0; i < DailyBonusChests.Count; i++)
        {
            DailyBonusChests[i].Bonus = DailyBonusBonusList[i];
        }

        if (Village.instance.StoreButtonArrow.transform.parent.gameObject.activeSelf)
        {
            Village.instance.StoreButtonArrow.SetTrigger("Hide");
        }
    }

    public void DisableClick()
    {
        foreach (var item in DailyBonusChests)
        {
            item.GetComponent<Button>().interactable = false;
        }
    }

    public void OpenAll()
    {
        foreach (var item in DailyBonusChests)
        {
            // The clicked chest keeps its own open animation; every other chest plays the
            // not-clicked variant.
            if (ClickedChest != item)
            {
                item.Animator.SetTrigger("OpenNotClicked");
            }
        }

        MasterAudio.PlaySound("sfx_chest_open");
        labelClaim.gameObject.SetActive(false);
        labelClaimBackTomorrow.gameObject.SetActive(true);

        GameUtils.DelayedEvent(this, 6f, () =>
        {
            Dialogs.CloseDialog(gameObject);
        });
        Village.instance.btDailyBonus.SetTrigger("Hide");
        // The claim date is taken from the local clock through DateTime.Now.
        Main.main.player.SaveData.LastDailyBonusReference = new GameDate(DateTime.Now);
        Main.main.Save();
    }

    private void Update()
    {
    }
}
