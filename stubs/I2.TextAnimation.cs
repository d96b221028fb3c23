// Stands in for I2 Text Animation (I2.TextAnimation): an animation plays for a second of game time
// while its object is active, then raises OnAnimationFinished, which a scene wires to its listener.
using System;
using UnityEngine;

namespace I2.TextAnimation
{
	public class SE_Animation { }

	public class TextAnimation : MonoBehaviour
	{
		public Action<SE_Animation> OnAnimationFinished;
		SE_Animation playing;
		float left;

		public void PlayAnim(int animIndex = 0)
		{
			playing = new SE_Animation();
			left = 1f;
		}

		public void StopAllAnimations(bool executeCallbacks = false)
		{
			var anim = playing;
			playing = null;
			if (executeCallbacks && anim != null)
				OnAnimationFinished?.Invoke(anim);
		}

		void Update()
		{
			if (playing == null)
				return;
			left -= Time.deltaTime;
			if (left <= 0)
				StopAllAnimations(true);
		}
	}
}
