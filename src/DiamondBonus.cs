/*
 * Grants diamonds at once and animates a "+N" diamond that bounces in on the front canvas, flies
 * to a diamond counter and disappears. The three Spawn methods differ only in where the object
 * comes from (board pool, village pool or a fresh instance) and which counter it flies to.
 * Completed uses the stored place to despawn into the matching pool or destroy the object.
 * DiamondsAnimating is a shared running total of diamonds that are already saved but still in
 * flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;
using PathologicalGames;
using DG.Tweening;

public enum DiamondBonusPlace { Normal, Village, Book}

public class DiamondBonus : MonoBehaviour
{

    public int DiamondValue;
    public TextMeshProUGUI labelValue;
    public DiamondBonusPlace DiamondBonusPlace;

    /// <summary>
    /// Shared by all instances; e.g. two bonuses of 10 in flight give 20, and it drops back to 0
    /// once both have completed.
    /// </summary>
    public static float DiamondsAnimating;

    static public void SpawnLevel(Vector3 position, int diamondValue = 10)
    {
        PoolManager.Pools["BoardItems"].Spawn("DiamondBonus", position, Quaternion.identity, Main.main.CanvasFront.transform).GetComponent<DiamondBonus>().Animate(position, diamondValue, DiamondBonusPlace.Normal);
    }

    static public void SpawnVillage(Vector3 position, int diamondValue = 10)
    {
        PoolManager.Pools["Village"].Spawn("DiamondBonus", position, Quaternion.identity, Main.main.CanvasFront.transform).GetComponent<DiamondBonus>().Animate(position, diamondValue, DiamondBonusPlace.Village);
    }

    static public void SpawnBook(Vector3 position, int diamondValue = 10)
    {
        UnityEngine.Object.Instantiate(Main.main.DiamondBonus, Main.main.CanvasFront.transform).GetComponent<DiamondBonus>().Animate(position, diamondValue, DiamondBonusPlace.Book);
    }

    void Animate(Vector3 position, int diamondValue, DiamondBonusPlace diamondBonusPlace)
    {
        // The save gets the diamonds here, at spawn, not when the diamond arrives at the counter.
        Main.main.player.SaveData.Diamonds += diamondValue;
        DiamondsAnimating += diamondValue;
        DiamondBonusPlace = diamondBonusPlace;
        labelValue.text = "+"+diamondValue;
        DiamondValue = diamondValue;
        transform.position = position;
        MasterAudio.PlaySound("sfx_get_diamonds");
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce);
        // The coroutine runs on Main.main rather than on this object. The 1.5 s wait lets the 1 s
        // bounce finish before the flight starts.
        Main.main.StartCoroutine(AnimateNow(1.5f));
    }

    IEnumerator AnimateNow(float Delay)
    {
        yield return new WaitForSeconds(Delay);
        float LerpAtual = 0;
        Vector3 StartPosition = transform.position;
        while (LerpAtual < 1)
        {
            // Progress grows by half the frame time, so the flight takes about 2 seconds. The
            // target is read again every frame, so the diamond follows a counter that moves.
            LerpAtual += Time.deltaTime/2f;
            switch (DiamondBonusPlace)
            {
                case DiamondBonusPlace.Village:
                    // If the village or its label is missing, the null-conditional chain falls
                    // back to the diamond's own current position instead of throwing.
                    transform.position = Vector3.Lerp(StartPosition, Village.instance?.labelDiamond?.transform.parent.position ?? transform.position, LerpAtual);
                    break;
                case DiamondBonusPlace.Book:
                    // Book and Normal both fly to the frameDiamonds label.
                    transform.position = Vector3.Lerp(StartPosition, frameDiamonds.instance?.labelDiamonds?.transform.parent.position ?? transform.position, LerpAtual);
                    break;
                default:
                    transform.position = Vector3.Lerp(StartPosition, frameDiamonds.instance?.labelDiamonds?.transform.parent.position ?? transform.position, LerpAtual);
                    break;
            }
            yield return new WaitForEndOfFrame();
        }
        // The wait matches the 0.5 s shrink, so Completed runs once the diamond is invisible.
        this.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        yield return new WaitForSeconds(0.5f);
        Completed();
    }

    void Completed()
    {
        MasterAudio.PlaySound("sfx_add_diamonds");
        // Subtracts the stored DiamondValue, so the total drops by exactly what Animate added.
        DiamondsAnimating -= DiamondValue;
        switch (DiamondBonusPlace)
        {
            case DiamondBonusPlace.Normal:
                PoolManager.Pools["BoardItems"].Despawn(transform);
                break;

            case DiamondBonusPlace.Village:
                PoolManager.Pools["Village"].Despawn(transform);
                break;

            case DiamondBonusPlace.Book:
                // Book instances come from Instantiate, not a pool, so they are destroyed.
                Destroy(this.gameObject);
                break;

        }
        
    }
}
