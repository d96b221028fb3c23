/*
 * Shows one tier of store groups at a time and moves on to the next. Start loads every group's
 * saved state, hides them all, then shows the first of the first four groups that isn't completed.
 * Groups call NextGroup, which runs a guarded animation that slides the current tier down, raises
 * the next one into place and increments ActiveStoreGroup in the save.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class StoreGroups : MonoBehaviour
{
    public List<StoreGroup> StoreGroupsList;

    public static StoreGroups instance;

    [Header("Runtime")]
    public bool AnimatingChangeGroup;

    private void Awake()
    {
        instance = this;
        for (int i = 0; i < StoreGroupsList.Count; i++)
        {
            StoreGroupsList[i].gameObject.SetActive(Main.main.player.SaveData.ActiveStoreGroup == i);
        }
    }

    private void Start()
    {
        instance = this;

        for (int i = 0; i < StoreGroupsList.Count; i++)
        {
            StoreGroup storeGroup = StoreGroupsList[i];

            storeGroup.LoadSavedState();

            storeGroup.gameObject.SetActive(false);
        }

        // If the first four groups are all completed, none of them stays visible.
        if (!StoreGroupsList[0].Completed())
        {
            StoreGroupsList[0].gameObject.SetActive(true);
        }
        else if (!StoreGroupsList[1].Completed())
        {
            StoreGroupsList[1].gameObject.SetActive(true);
        }
        else if (!StoreGroupsList[2].Completed())
        {
            StoreGroupsList[2].gameObject.SetActive(true);
        }
        else if (!StoreGroupsList[3].Completed())
        {
            StoreGroupsList[3].gameObject.SetActive(true);
        }
        // The saved index follows the tier shown, so the groups do not replay the tier change.
        int shown = StoreGroupsList.FindIndex(0, 4, g => !g.Completed());
        if (shown >= 0) Main.main.player.SaveData.ActiveStoreGroup = shown;
    }

    private void Update()
    {
    }

    private void OnDisable()
    {
        instance = null;
    }

    public void NextGroup()
    {
        if (!AnimatingChangeGroup)
        {
            // With this cap, index 3 is the last tier reached, so StoreGroupsList needs at least
            // four groups.
            if (Main.main.player.SaveData.ActiveStoreGroup < 3)
            {
                AnimatingChangeGroup = true;
                StartCoroutine(AnimateChangeGroup());
            }
        }
    }

    /// <summary>
    /// The current group sinks 200 units over 2 s while the next is shown and moved 200 down. The
    /// old group is then hidden, the saved index goes up by one, and the new group rises 200 over
    /// another 2 s. AnimatingChangeGroup blocks new requests for those 4 s.
    /// </summary>
    public IEnumerator AnimateChangeGroup()
    {
        StoreGroupsList[Main.main.player.SaveData.ActiveStoreGroup].transform.DOLocalMoveY(-200, 2f).SetRelative().SetEase(Ease.InSine);
        StoreGroupsList[Main.main.player.SaveData.ActiveStoreGroup + 1].gameObject.SetActive(true);
        StoreGroupsList[Main.main.player.SaveData.ActiveStoreGroup + 1].transform.localPosition += new Vector3(0, -200, 0);

        yield return new WaitForSeconds(2);
        StoreGroupsList[Main.main.player.SaveData.ActiveStoreGroup].gameObject.SetActive(false);
        Main.main.player.SaveData.ActiveStoreGroup++;
        StoreGroupsList[Main.main.player.SaveData.ActiveStoreGroup].transform.DOLocalMoveY(200, 2f).SetRelative().SetEase(Ease.OutSine);

        yield return new WaitForSeconds(2);
        AnimatingChangeGroup = false;
    }
}
