/*
 * Flies a spawned power-up from just beside a board token onto it, then turns that token into the
 * chosen power-up type, refreshes its sprite, unblocks it and returns this object to the
 * BoardItems pool.
 */
using DG.Tweening;
using UnityEngine;

public class BonusPowerUp : MonoBehaviour
{
    public Token TokenToTurn;
    public TipoToken SpawnWhat;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Animate(Token _token, TipoToken spawn)
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_generate_powerup");
        TokenToTurn = _token;
        SpawnWhat = spawn;
        transform.Translate(30,0,0);
        transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutSine);
        // Scale-up takes 0.4 s and the move 0.5 s, so the object is full size before it lands; the
        // token changes only once the move completes.
        transform.DOMove(TokenToTurn.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(()=>
        {
            TokenToTurn.Info.Configure(SpawnWhat);


            TokenToTurn.tokenSprite.sprite = Board.board.getTokenSprite(TokenToTurn.Info.TokenSprite);
            TokenToTurn.Blocked = false;
            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);
        }) ;
    }

}
