/*
 * Flies a rocket off the board in one of four directions and destroys the tokens its trigger
 * touches. Spawn takes a rocket from the board pool at a tab's position and calls Fly. Fly resets
 * the per-flight state, turns the sprite, tweens it to a world coordinate of ±1000 and despawns it
 * 2 s after it arrives. OnTriggerEnter uses UltimoMatou to skip a second hit on the same tab while
 * the rocket has not hit another tab.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class PowerUp3 : MonoBehaviour
{

    /// <summary>
    /// Holds the tab of the last token hit; it is cleared in Fly so that a pooled rocket does not
    /// carry it into its next flight.
    /// </summary>
    public BoardTab UltimoMatou = null;
    public int MatouQuanto = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        Token Token = other.GetComponent<Token>();
        // Dying tokens and level items are ignored completely.
        if (!Token.Morrendo && Token.Info.TipoToken != TipoToken.LevelItem)
        {
            if (Token.AnexadoEm != UltimoMatou)
            {
                if (!Token.Blocked && Token.PodeSerMorto())
                {
                    UltimoMatou = Token.AnexadoEm;
                    // Plain tokens not held by a pattern are blocked and fade to zero alpha over 1
                    // s before Extermina. Other tokens go through QuebraSeTiverAlgo(0), and Mata
                    // runs only if that call returns false.
                    if (Token.Info.TipoToken == TipoToken.Token && Token.PresoPattern == TabObstacle.None)
                    {
                        Token.SetBlocked("PowerUp3");
                        DOTween.To(() => { return Token.Alpha; }, (x) => { Token.Alpha = x; }, 0, 1).OnComplete(() => Token.Extermina(true));
                    }
                    else
                    {
                        if (!Token.AnexadoEm.QuebraSeTiverAlgo(0))
                            Token.Mata(1, true, true);
                    }
                    // The explosion and the sound play for every accepted hit, whichever branch
                    // was taken.
                    PoolManager.Pools["BoardItems"].Spawn("BombExplosion", Token.transform.position, Quaternion.identity);
                    MasterAudio.PlaySound("sfx_rocket_explode");
                } 
            }
        }
    }

    public void Fly(RockectDirection _direction)
    {
        UltimoMatou = null;
        MatouQuanto = 0;
        GetComponent<SpriteRenderer>().color = Color.white;
        switch (_direction)
        {
            case RockectDirection.Left:
                // The angles for the other directions are relative to this Left case, which uses
                // no rotation.
                transform.localEulerAngles = Vector3.zero;
                // DOMoveX takes an absolute x of -1000, not an offset. InSine speeds the rocket
                // up, and Despawn's 2 s delay follows the move.
                transform.DOMoveX(-1000, 2).SetEase(Ease.InSine).OnComplete(()=> PoolManager.Pools["BoardItems"].Despawn(transform, 2));
                break;
            case RockectDirection.Right:
                transform.localEulerAngles = new Vector3(0, 0, 180);
                transform.DOMoveX(1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2));
                break;
            case RockectDirection.Up:
                transform.localEulerAngles = new Vector3(0, 0, 270);
                transform.DOMoveY(1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2));
                break;
            case RockectDirection.Down:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOMoveY(-1000, 2).SetEase(Ease.InSine).OnComplete(() => PoolManager.Pools["BoardItems"].Despawn(transform, 2));
                break;
        }
    }

    public static void Spawn(RockectDirection _direction, BoardTab tab)
    {
        PowerUp3 _rocket = PoolManager.Pools["BoardItems"].Spawn("Rocket", tab.transform.position, Quaternion.identity).GetComponent<PowerUp3>();
        _rocket.Fly(_direction);
    }

}
