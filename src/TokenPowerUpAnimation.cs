/*
 * Starts endless yoyo motion on this object's transform when it is enabled and stops it when it is
 * disabled. The pattern depends on Type. A token pulses its scale and swings 10 degrees back and
 * forth. A chest or key sways between -8 and +8 degrees while slowly shrinking to 0.85 and growing
 * back. The two Tweener fields hold the running tweens so OnDisable can kill them.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class TokenPowerUpAnimation : MonoBehaviour
{
	private void OnEnable()
	{
		switch (this.Type)
		{
		case TokenPowerUpAnimationType.Token:
			// The scale target squashes the width to 0.9 and stretches the height to 1.15. Yoyo
			// plays back to the starting scale, so the pulse repeats every second.
			this.tokenSpriteTween = base.transform.DOScale(new Vector3(0.9f, 1.15f, 1f), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetDelay(UnityEngine.Random.Range(0f, 1f));
			// SetRelative makes the -10 degrees an offset from the current angle, so the swing
			// works from any starting rotation.
			this.tokenSpriteTween2 = base.transform.DOLocalRotate(new Vector3(0f, 0f, -10f), 1f, RotateMode.Fast).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetRelative().SetDelay(UnityEngine.Random.Range(0f, 1f));
			break;
		case TokenPowerUpAnimationType.Chest:
			// The angle is first set to -8 so the absolute 8-degree target gives a full 16-degree
			// sway that is centred on zero.
			base.transform.localEulerAngles = new Vector3(0f, 0f, -8f);
			this.tokenSpriteTween = base.transform.DOLocalRotate(new Vector3(0f, 0f, 8f), 3f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.tokenSpriteTween2 = base.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			break;
		case TokenPowerUpAnimationType.Key:
			base.transform.localEulerAngles = new Vector3(0f, 0f, -8f);
			this.tokenSpriteTween = base.transform.DOLocalRotate(new Vector3(0f, 0f, 8f), 3f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			this.tokenSpriteTween2 = base.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			break;
		}
	}

	private void OnDisable()
	{
		// Kill(false) stops the tween without jumping to its end, so the transform stays wherever
		// it was mid-motion.
		this.tokenSpriteTween.Kill(false);
		this.tokenSpriteTween = null;
		this.tokenSpriteTween2.Kill(false);
		this.tokenSpriteTween2 = null;
	}

	public TokenPowerUpAnimationType Type;

	public Tweener tokenSpriteTween;

	public Tweener tokenSpriteTween2;
}
