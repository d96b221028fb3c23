/*
 * Moves a wand particle to a token, shrinks the token to nothing and then calls Mata on it. The
 * token is blocked for the whole sequence, and the block is lifted again when Mata returns false.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class WandParticle : MonoBehaviour
{

    public Token tokenToKill;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Mata(Token _tokenToKill)
    {
        tokenToKill = _tokenToKill;
        tokenToKill.SetBlocked("Wand");
        this.transform.DOMove(tokenToKill.transform.position, 0.5f).OnComplete(()=> {
            tokenToKill.transform.DOScale(new Vector3(0, 0, 1),0.4f).SetEase(Ease.InBack).OnComplete(() => {
                if(!tokenToKill.Mata(1,true,true))
                {
                    tokenToKill.Blocked = false;
                }
            });
            // The particle stops emitting on arrival, and the 2 s despawn delay lets its remaining
            // particles fade out.
            this.GetComponent<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(this.transform, 2f);
        });
    }

}
