/*
 * Fades the logo in and out, then loads the main menu scene; a click skips ahead to the fade-out.
 */
using I2.Loc;
using UnityEngine;
using DG.Tweening;

public class Splash : MonoBehaviour {

	public SpriteRenderer Logo;
	public bool Saindo;

	// Use this for initialization
	void Start ()
	{
		Logo.color = new Color(1,1,1,0);

		// Both tweens are created here: the fade-in starts at 0.5 s and the fade-out at 4 s, so
		// the logo is fully shown from 1.5 s to 4 s. The fade-out's start sets Saindo.
		DOTweenModuleSprite.DOColor(Logo, new Color(1, 1, 1, 1), 1).SetDelay(0.5f);
			DOTweenModuleSprite.DOColor(Logo, new Color(1, 1, 1, 0), 1).SetDelay(4f).OnComplete((() =>
		{
			LoadingScreen.LoadLevel("mainmenu");
		} )).OnStart(() => { Saindo = true; });

	}
	
	// Update is called once per frame
	void Update () {

		// Once Saindo is set, a fade-out is already running and clicks are ignored. Before that,
		// killing the Logo tweens drops the scheduled fade-out, so the menu loads only once.
		if (Input.GetMouseButtonDown(0) && !Saindo)
		{
			DOTween.Kill(Logo);
			DOTweenModuleSprite.DOColor(Logo, new Color(1, 1, 1, 0), 1).OnComplete((() =>
			{
				LoadingScreen.LoadLevel("mainmenu");
			})).OnStart(() => { Saindo = true; });
		}
	
	}
}
