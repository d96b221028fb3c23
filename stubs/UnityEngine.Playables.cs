// Stands in for UnityEngine.Playables: a PlayableDirector whose timeline plays for `duration` seconds of game
// time and then stops, raising the timeline's signals as the playhead passes them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	// A marker of the timeline asset and the reaction that the scene's signal receiver wires to it (host side).
	[Serializable]
	public class SignalEmitter
	{
		public double time;
		public UnityEvent reaction = new UnityEvent();
	}

	public class PlayableDirector : MonoBehaviour
	{
		public double time;
		// Read-only in Unity (the length of the timeline asset); set by the host here.
		public double duration;
		public List<SignalEmitter> signals = new List<SignalEmitter>();
		public PlayState state { get; private set; }

		public void Play() => state = PlayState.Playing;

		public void Stop()
		{
			state = PlayState.Paused;
			time = 0;
		}

		void Update()
		{
			if (state != PlayState.Playing)
				return;
			double from = time;
			time = Math.Min(time + Time.deltaTime, duration);
			foreach (var signal in signals)
				if (signal.time > from && signal.time <= time && state == PlayState.Playing)
					signal.reaction.Invoke();
			if (time >= duration)
				Stop();
		}
	}
}
