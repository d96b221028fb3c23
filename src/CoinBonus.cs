/*
 * Spawns a floating coin reward and flies it to the gold label. Spawn credits the whole-number
 * amount to saved gold and board statistics at once. It also adds the amount to
 * BoardStatistics.CoinsAnimating so the gold counter holds it back. When the flight ends, Some
 * removes the amount so the counter catches up, then plays a sound, shakes the gold label and
 * despawns the coin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using System;

public class CoinBonus : MonoBehaviour
{
    public TMPro.TextMeshPro label;

    public float Coins;
    
    // Start is called before the first frame update
    void Start()
    {    
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnSpawned()
    {
        // Restores full label alpha when a pooled instance is spawned again.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);
    }

    public static void Spawn(float _coin, Vector3 _position, float Delay = 0, GameObject  getPositionFrom = null)
    {
        var coin = PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity).GetComponent<CoinBonus>();

        Main.main.StartCoroutine(coin.Animate(_coin, Delay, getPositionFrom));

        Main.main.player.SaveData.Gold += (int)_coin;
        Board.board.Statistics.Coins += (int)_coin;
        BoardStatistics.CoinsAnimating += (int)_coin;
    }

    IEnumerator Animate(float coins, float Delay = 0, GameObject  getPositionFrom = null)
    {
        transform.localScale = Vector3.one;

        if (getPositionFrom != null)
        {
            transform.position = getPositionFrom.transform.position;
        }

        // Kept at zero scale during the delay so the coin is invisible until it pops.
        transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(Delay);

        // Read again after the delay so the coin starts where the source object is now.
        if (getPositionFrom != null)
        {
            transform.position = getPositionFrom.transform.position;
        }

        transform.localScale = Vector3.one;
        label.color = new Color(label.color.r, label.color.g, label.color.b, 0f);
        
        Coins = coins;
        label.text = coins.ToString();

        transform.DOScale(Vector3.one * 1.1f, 0.25f).SetEase(Ease.OutBounce).OnComplete(MoveToInterface);
    }

    public void MoveToInterface()
    {
        // t, from 2.5 to 3.5, sets every timing. The path lasts t, and the vertical rise of 20 +
        // 50t (170 units at t = 3) runs alongside it. The final shrink starts at t - 0.5 so it
        // ends with the path, for example 2.5 + 0.5 = 3 seconds.
        float t = UnityEngine.Random.Range(2.5f, 3.5f);

        DOTween.ToAlpha(()=>label.color, x=> label.color = x, 1, 0.3f);

        transform.DOLocalMoveY(20 + t * 50, 1f*t).SetRelative();
        transform.DOPath(new[] {   transform.position,

                                    new Vector3(UnityEngine.Random.Range(-300,200), UnityEngine.Random.Range(-150,150),0),
                                    GameUtils.Translate(LevelInterface.instance.labelCoin.transform.position,  UnityEngine.Random.Range(0,250), UnityEngine.Random.Range(-250,-100), 0),
                                    GameUtils.Translate(LevelInterface.instance.labelCoin.transform.position,  -50, 0, 0), 

                                }, t, DG.Tweening.PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine);


        transform.DOScale(Vector3.one * 0.75f, 0.5f * t).SetEase(Ease.OutBack).SetDelay(0.1f * t);
        transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase(Ease.InBack).SetDelay(1f * t - 0.5f).OnComplete(Some);      
    }

    private void OnDisable()
    {
    }

    void Some()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-coins");
        BoardStatistics.CoinsAnimating -= Coins;

        LevelInterface.instance.ShakeLabelGold();

        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
