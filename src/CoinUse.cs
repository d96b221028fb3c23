/*
 * Shows a floating "-N" coin number that rises, pops in and shrinks away, then returns itself to a
 * pool. Spawn and SpawnVillage take the effect from the board or village pool, start the animation
 * and record which pool it came from. The last scale tween's callback, Some, finishes any tweens
 * on the level coin label for non-village effects and then despawns.
 */
using System;
using TMPro;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class CoinUse : MonoBehaviour
{

    public TextMeshPro label;
    public float Coins;
    public bool Village;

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
        // Resets label alpha to full, so a reused instance always starts opaque.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1f);
    }

    static public void Spawn(float _coin, Vector3 _position)
    {
        Transform effect = PoolManager.Pools["BoardItems"].Spawn("CoinUse", _position, Quaternion.identity);
        CoinUse CoinUse = effect.GetComponent<CoinUse>();
        CoinUse.Animate(_coin);
        // Village is set after Animate returns; it is read only in the completion callback, which
        // runs about a second later.
        CoinUse.Village = false;
    }

    static public void SpawnVillage(float _coin, Vector3 _position)
    {
        Transform effect = PoolManager.Pools["Village"].Spawn("CoinUse", _position, Quaternion.identity);
        CoinUse CoinUse = effect.GetComponent<CoinUse>();
        CoinUse.Animate(_coin);
        CoinUse.Village = true;
    }

    void Animate(float coins)
    {
        // fator in [1, 1.5) scales distance and every timing together; e.g. 1.2 gives an 80-unit
        // rise over 1.2 s, and the 0.24 s shrink starts at 1.2 s.
        float fator = UnityEngine.Random.Range(1f, 1.5f);
        Coins = coins;
        this.label.text = "-" + coins.ToString();
        this.transform.DOLocalMoveY(20f+(fator*50), 1*fator).SetRelative();
        this.transform.DOScale(Vector3.one*0.75f, 0.5f*fator).SetEase(Ease.OutBack).SetDelay(0.1f*fator);
        this.transform.DOScale(new Vector3(0f,0f,1f), 0.2f * fator).SetEase(Ease.InBack).SetDelay(1f * fator).OnComplete(() => Some());
    }

    void Some()
    {
        if (!Village)
        {
            // DOKill(true) completes the label's running tweens at once instead of leaving them
            // partway.
            LevelInterface.instance.labelCoin.transform.DOKill(true);
        }
        PoolManager.Pools[Village ? "Village" : "BoardItems"].Despawn(this.transform);
    }
}
