/*
 * Holds one tier of store buttons. While the UI is unblocked, each physics step asks StoreGroups
 * to advance unless this is the active tier and it still has an unbought button. An enabled group
 * that is not the active tier always asks to advance.
 */
using I2.Loc;

using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class StoreGroup : MonoBehaviour
{
    public List<StoreButton> StoreButtonList;

    public int GroupIndex;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        if (Main.main.BlockedUITickCount <= 0)
        {
            if (Main.main.player.SaveData.ActiveStoreGroup == GroupIndex)
            {
                foreach (StoreButton item in StoreButtonList)
                {
                    if (!item.Bought)
                    {
                        return;
                    }
                }
            }
            StoreGroups.instance.NextGroup();
        }
    }

    /// <summary>
    /// An empty button list counts as completed.
    /// </summary>
    public bool Completed()
    {
        foreach (StoreButton item in StoreButtonList)
        {
            if (!item.Bought) return false;
        }
        return true;
    }

    public void LoadSavedState()
    {
        foreach (StoreButton item in StoreButtonList)
        {
            item.LoadSavedState();
        }
    }
}
