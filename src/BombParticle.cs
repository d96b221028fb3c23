/*
 * Flies a pooled bomb particle from its origin to a board tab after a delay, then spawns an
 * explosion there. 0.25 seconds later it applies Mata to the tab's token when there is one and
 * PodeSerMorto allows it. The explosion object returns to the pool 3 seconds after that.
 */
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class BombParticle : MonoBehaviour
{
    public BoardTab BoardTab;
    public ParticleSystem ParticleSystem;

    public bool Dead = false;

    // Start is called before the first frame update
    void Start()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    internal void Play(BoardTab _BoardTab, float delay)
    {
        // Reset because pooled instances are reused; Dead becomes true when the explosion spawns.
        Dead = false;

        this.BoardTab = _BoardTab;
        transform.DOMove(BoardTab.transform.position, 0.25f).SetEase(Ease.InSine).SetDelay(delay).OnComplete(() =>
        {
            StartCoroutine(Explode());
        });
    }

    IEnumerator Explode()
    {
        Transform explode = PoolManager.Pools["BoardItems"].Spawn("BombParticleExplode", transform.position, Quaternion.identity);

        Dead = true;

        yield return new WaitForSeconds(0.25f);

        // Checked after the wait, so a tab that was emptied in the meantime is skipped.
        if (BoardTab.Token && BoardTab.Token.PodeSerMorto())
        {
            BoardTab.Token.Mata(1, true, true);
        }

        PoolManager.Pools["BoardItems"].Despawn(explode.transform, 3f);
    }



    public static void Spawn(BoardTab tab, float delay, Vector3 Origem)
    {
        PoolManager.Pools["BoardItems"].Spawn("BombParticle", Origem, Quaternion.identity).GetComponent<BombParticle>().Play(tab, delay);
    }
}
