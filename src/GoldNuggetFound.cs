/*
 * Flies a gold nugget from a board tab along a curved path to the level coin label, adds its gold
 * to the save on arrival and returns it to the pool. Delay shifts every tween by the same amount,
 * so several nuggets can be staggered.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using PathologicalGames;

public class GoldNuggetFound : MonoBehaviour
{
    public int GoldValue;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    static public void Spawn(BoardTab Origem, int goldValue = 50, float Delay = 0f)
    {
        PoolManager.Pools["BoardItems"].Spawn("GoldNuggetFound", Origem.transform.position, Quaternion.identity).GetComponent<GoldNuggetFound>().Animate(Origem, goldValue, Delay);
    }

    

    void Animate(BoardTab origem, int goldValue = 50, float Delay = 0f)
    {
        GoldValue = goldValue;
        MasterAudio.PlaySound("sfx_gold");
        transform.localScale = Vector3.zero;        
        transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBounce).SetDelay(Delay);
        transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(2+Delay);
        // The CatmullRom curve passes through the start, a random middle point and two points
        // taken from the coin label's position. The path runs from 0.5+Delay to 2.5+Delay, which
        // is the moment the shrink that starts at 2+Delay finishes.
        transform.DOPath(new Vector3[] {transform.position, new Vector3(UnityEngine.Random.Range(-300, 200),UnityEngine.Random.Range(-150, 150),0), LevelInterface.instance.labelCoin.transform.position.Translate(UnityEngine.Random.Range(0, 250),UnityEngine.Random.Range(-250, -100),0), LevelInterface.instance.labelCoin.transform.position.Translate(-50,0,0) }, 2f, PathType.CatmullRom).SetDelay(0.5f + Delay).SetEase(Ease.InOutSine).OnComplete(()=> {
            // Replays give a tenth using integer division: 50 gives 5, and 55 also gives 5. The
            // gold is added only when the path completes.
            Main.main.player.SaveData.Gold += GoldValue/(Board.board.IsReplayingLevel()?10:1);
            Completed();
            MasterAudio.PlaySound("sfx-coins");
        });
    }

    void Completed()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
